// A stand-in for the Unity engine, not Unity: the UI, TextMesh Pro, Tilemaps and SceneManagement parts,
// written from what the game's scripts call, plus the host's list of the build's scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Color color = Color.white;
    }

    public class Slider : Component
    {
        public float minValue, maxValue = 1;
        float current;
        public float value { get => current; set => current = Math.Clamp(value, minValue, maxValue); }
        public float normalizedValue => maxValue > minValue ? (current - minValue) / (maxValue - minValue) : 0;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text;
    }
}

namespace UnityEngine.Tilemaps
{
    public class TileBase : Object { }

    // 1-unit cells from the world's origin
    public class Tilemap : Component
    {
        internal readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();
        public Vector3Int WorldToCell(Vector3 p) => new Vector3Int((int)MathF.Floor(p.x), (int)MathF.Floor(p.y), 0);
        public Vector3 GetCellCenterWorld(Vector3Int cell) => new Vector3(cell.x + 0.5f, cell.y + 0.5f);
        public bool HasTile(Vector3Int cell) => tiles.ContainsKey(cell);

        public void SetTile(Vector3Int cell, TileBase tile)
        {
            if (tile == null)
            {
                tiles.Remove(cell);
            }
            else
            {
                tiles[cell] = tile;
            }
        }
    }

    // covers exactly the cells that hold a tile
    public class TilemapCollider2D : Collider2D
    {
        internal override IEnumerable<Bounds> Boxes()
        {
            Tilemap map = GetComponent<Tilemap>();
            return map.tiles.Keys.Select(c => new Bounds(map.GetCellCenterWorld(c), new Vector3(1, 1)));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        // set by the host: the build's scenes, by index
        public static Action[] buildScenes = { };
        internal static List<GameObject> objects = new List<GameObject>();
        static int loaded = -1;

        public static Scene GetActiveScene() => new Scene { buildIndex = loaded };

        /// <summary>
        /// Loads at once within the call, whereas Unity finishes a LoadScene in the next frame; no
        /// OnDestroy is sent to the old scene's objects.
        /// </summary>
        public static void LoadScene(int index)
        {
            foreach (GameObject g in Host.Active().ToArray())
            {
                Host.Send(g, "OnDisable");
            }
            objects = new List<GameObject>();
            Object.doomed.Clear();
            Physics2D.contacts.Clear();
            loaded = index;
            buildScenes[index]();
            foreach (GameObject g in objects.ToArray())
            {
                Host.Wake(g);
            }
        }
    }
}
