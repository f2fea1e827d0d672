using UnityEngine;

public class CameraBehaviour : MonoBehaviour
{
    GameObject _player;

    void Start()
    {
        // Looked up once; the first CharacterBehaviour found is followed for the whole scene.
        _player = FindFirstObjectByType<CharacterBehaviour>().gameObject;
    }

    void Update()
    {
        // Die Kamera folgt nur der Position des Spielers, mit festem Z-Wert
        transform.position = new Vector3(_player.transform.position.x, _player.transform.position.y, -10);
    }
}
