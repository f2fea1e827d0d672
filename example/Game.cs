// The host's part, not the game's: builds the game's two scenes in code (0: main menu, 1: the farm),
// as an inspector would set them, and plays them from typed commands that stand in for keyboard and mouse.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Holds only the flag that stops Main's loop; every scene and all of the input go through the
/// stub's static SceneManager and Input.
/// </summary>
public class Game
{
    /// <summary>
    /// Set by the Application.quitting handler or by the "quit" command outside the menu; Main
    /// checks it before reading each line.
    /// </summary>
    public bool over;

    public Game()
    {
        // Fixes number format for the whole run, so float.Parse in Do reads "0.5" with a dot and
        // At prints dots on any machine locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Index 0 builds the menu and 1 the farm; this must be set before LoadScene, which calls
        // the builder at the given index.
        SceneManager.buildScenes = new Action[] { Menu, Farm };
        // Application.Quit raises quitting, so this is what makes a quit from game code end Main's
        // loop.
        Application.quitting += () => over = true;
        SceneManager.LoadScene(0);
    }

    static void Main()
    {
        Game game = new Game();
        Console.WriteLine("Main menu: play | quit");
        string line;
        // Stops either once over is set or when input ends and ReadLine returns null.
        while (!game.over && (line = Console.ReadLine()) != null)
        {
            game.Do(line);
        }
    }

    static void Menu()
    {
        new GameObject("Main Menu").AddComponent<MainMenu>();
    }

    static void Farm()
    {
        Make("GameManager", 0, 0).AddComponent<GameManager>()._dayEndsAfter = 120;
        // Tagged MainCamera so Camera.main, which looks the camera up by tag, finds it.
        GameObject camera = Make("Main Camera", 0, 0, "MainCamera");
        // The stub's ScreenToWorldPoint adds this position to the aim point, so "aim 1 2" maps to
        // world (1, 2) with z -10.
        camera.transform.localPosition = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraBehaviour>();

        Tilemap farm = Make("Farm", 0, 0, "Farm").AddComponent<Tilemap>();
        farm.gameObject.AddComponent<TilemapCollider2D>();
        // One tile instance serves both as the pre-dug cells and as the tile the player places.
        TileBase dug = new TileBase { name = "Dug" };
        // Digs cells (-2,3), (-1,3) and (0,3), whose centres are (-1.5,3.5), (-0.5,3.5) and
        // (0.5,3.5); the two starter crops below sit on the first and last of these.
        for (int x = -2; x <= 0; x++)
        {
            farm.SetTile(new Vector3Int(x, 3, 0), dug);
        }

        GameObject body = Make("Player", 0, 0, "Player", size: 0.8f);
        body.layer = 2;
        body.AddComponent<Rigidbody2D>();
        body.AddComponent<AudioSource>().clip = Clip("plant");
        CharacterBehaviour player = body.AddComponent<CharacterBehaviour>();
        player._moveSpeed = 5;
        player.tilemap = farm;
        player.newTile = dug;
        // 1 << 6 is 64, a mask holding only layer 6, which is the Wall's layer.
        player.obstructorLayer = 1 << 6;
        (player._eatSound, player._growling, player._seedDestroy) = (Clip("eat"), Clip("growl"), Clip("harvest"));
        // These four points are children of the player, so their local offsets, from ±0.4 sideways
        // to 3 ahead, move and turn with it.
        player.l_Pivot = Make("LeftArm", -0.4f, 0, parent: body);
        player.r_Pivot = Make("RightArm", 0.4f, 0, parent: body);
        player.normalPos = Make("Hand", 0, 0.8f, parent: body);
        player.extendedPos = Make("ExtendedHand", 0, 3, parent: body);
        // The PickUpZone tag is what keeps this collider child out of Held's list of what the
        // player carries.
        GameObject zone = Make("PickUpZone", 0, 1, "PickUpZone", body, 1);
        zone.layer = 2;
        zone.AddComponent<PickupTrigger>().player = player;

        GameObject canvas = Make("Canvas", 0, 0);
        UiManager ui = canvas.AddComponent<UiManager>();
        ui.moneyCount = 20;
        ui.moneyText = Make("Money", 0, 0, parent: canvas).AddComponent<Text>();
        ui.dayText = Make("Day", 0, 0, parent: canvas).AddComponent<Text>();
        HungerBar bar = Make("HungerBar", 0, 0, parent: canvas).AddComponent<HungerBar>();
        bar.slider = Make("Slider", 0, 0, parent: bar.gameObject).AddComponent<Slider>();
        bar.fill = Make("Fill", 0, 0, parent: bar.gameObject).AddComponent<Image>();
        // Keys run red at 0, yellow at 0.5 and green at 1; in the stub, Evaluate(0.25) falls
        // between red (1,0,0) and yellow (1,1,0) with f 0.5, giving (1, 0.5, 0).
        bar.gradient = new Gradient { colorKeys = new[] { new GradientColorKey(Color.red, 0), new GradientColorKey(Color.yellow, 0.5f), new GradientColorKey(Color.green, 1) } };
        ShopUiSctipt labels = Make("ShopUI", 0, 0, parent: canvas).AddComponent<ShopUiSctipt>();
        // Makes Price1 to Price4 under ShopUI; Screen prints their text with spaces and colons
        // trimmed from the ends.
        TextMeshProUGUI[] label = Enumerable.Range(1, 4).Select(i => Make("Price" + i, 0, 0, parent: labels.gameObject).AddComponent<TextMeshProUGUI>()).ToArray();
        (labels.shopUI1, labels.shopUI2, labels.shopUI3, labels.shopUI4) = (label[0], label[1], label[2], label[3]);
        // The death text hangs under Death5, so it is active in the hierarchy only while Death5
        // is, and the "menu" command is accepted only then.
        GameObject[] death = Enumerable.Range(0, 6).Select(i => Make("Death" + i, 0, 0, parent: canvas)).ToArray();
        ui.deathText = Make("DeathText", 0, 0, parent: death[5]).AddComponent<TextMeshProUGUI>();
        // All six frames start hidden; Screen lists by name those later switched on.
        foreach (GameObject frame in death)
        {
            frame.AddComponent<Image>();
            frame.SetActive(false);
        }
        player.hungerBar = bar;
        (player.Death0, player.Death1, player.Death2, player.Death3, player.Death4, player.Death5) = (death[0], death[1], death[2], death[3], death[4], death[5]);

        // A drop is priced 0 in the shop but sellable, here Wheat for 5 and Flour for 15, and is
        // tagged Item rather than ShopItem.
        GameObject wheat = Drop("Wheat", 5);
        GameObject flour = Drop("Flour", 15);
        foreach (float x in new[] { -1.5f, 0.5f })
        {
            // Two wheat crops on dug cells, each given five Wheat sprites, growth time 30 and the
            // wheat prefab as drop.
            StarterCrop crop = Make("StarterCrop", x, 3.5f, size: 0.5f).AddComponent<StarterCrop>();
            crop.gameObject.AddComponent<SpriteRenderer>();
            (crop._name, crop._states, crop._growthTime, crop._drop) = ("Wheat", Sprites("Wheat"), 30, wheat);
        }
        Make("Hoe", 2, 1, "Hoe", size: 0.5f);
        Make("Shovel", -2, 1, "Shovel", size: 0.5f);
        // Layer 6 puts the wall inside the player's obstructor mask.
        Make("Wall", 4, 3, size: 1).layer = 6;

        GameObject food = Item("Food", 5);
        food.AddComponent<FoodItem>();
        // Passing an id makes the item unique; MillKey and SiloKey below use this too.
        GameObject fruit = Item("DevilFruit", 15, "DevilFruit");
        fruit.AddComponent<FoodItem>()._isDevilFruit = true;
        GameObject beer = Item("Beer", 5);
        beer.AddComponent<FoodItem>()._isAlk = true;
        // A seed grows the same wheat as the starter crops but with growth time 5 and Seed
        // sprites.
        Seed seed = Item("Seed", 3).AddComponent<Seed>();
        (seed._name, seed._states, seed._growthTime, seed._drop) = ("Wheat", Sprites("Seed"), 5, wheat);
        Shop shop = Make("Shop", 0, -2).AddComponent<Shop>();
        // Stand1 to Stand4 sit at x -3, -1.5, 1.5 and 3 under the shop, so at world y -2.
        shop.stands = new[] { -3, -1.5f, 1.5f, 3 }.Select((x, i) => Make("Stand" + (i + 1), x, 0, parent: shop.gameObject).transform).ToArray();
        // The two key ids match the mill's and silo's needed ids.
        shop.possibleShopItems = new[] { food, fruit, beer, seed.gameObject, Item("MillKey", 10, "MillKey"), Item("SiloKey", 10, "SiloKey") };

        GameObject selling = Make("SellingZone", 5, -1, size: 2);
        selling.layer = 2;
        selling.AddComponent<AudioSource>().clip = Clip("sell");
        selling.AddComponent<Selling>();
        // The mill takes Wheat and yields flour, with time 5, once MillKey is held; the silo
        // stores up to 3 wheat and needs SiloKey.
        Converters mill = Building("Mill", -3).AddComponent<Converters>();
        (mill._takesIn, mill._timeItWillTake, mill._drop, mill._neededId) = ("Wheat", 5, flour, "MillKey");
        SiloS silo = Building("Silo", 3).AddComponent<SiloS>();
        (silo._takesIn, silo._storageSize, silo._takenCrop, silo._neededId) = ("Wheat", 3, wheat, "SiloKey");
    }

    /// <summary>
    /// The GameObject constructor already adds the object to the loaded scene; only Item takes it
    /// out again, through MakePrefab.
    /// </summary>
    static GameObject Make(string name, float x, float y, string tag = "Untagged", GameObject parent = null, float size = 0)
    {
        GameObject g = new GameObject(name) { tag = tag };
        // Parenting comes before the position so that (x, y) is read relative to the parent; with
        // no parent it is the world position.
        g.transform.SetParent(parent?.transform);
        g.transform.localPosition = new Vector3(x, y);
        // A size of 0 means no collider, which keeps cameras, UI and anchor points out of physics.
        if (size > 0)
        {
            g.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        }
        return g;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// Five sprites named name0 to name4, e.g. Seed0 to Seed4.
    /// </summary>
    static Sprite[] Sprites(string name) => Enumerable.Range(0, 5).Select(i => new Sprite { name = name + i }).ToArray();

    // a prefab that the shop stocks, or a drop when it sells
    static GameObject Item(string name, int price, string uniqueID = null, int sellPrice = 0, string tag = "ShopItem")
    {
        // Taken out of the scene, so it gets no messages and no Find sees it; only copies made by
        // Instantiate join play.
        GameObject g = Host.MakePrefab(Make(name, 0, 0, tag, size: 0.5f));
        g.AddComponent<SpriteRenderer>();
        // isUnique is true exactly when an id is given, and _isSellable when sellPrice is above 0;
        // Item("Food", 5) is priced 5, not unique and not sellable.
        ShopItem item = g.AddComponent<ShopItem>();
        (item.price, item.isUnique, item.uniqueID, item._isSellable, item.sellPrice) = (price, uniqueID != null, uniqueID, sellPrice > 0, sellPrice);
        return g;
    }

    static GameObject Drop(string name, int sellPrice)
    {
        GameObject g = Item(name, 0, null, sellPrice, "Item");
        g.AddComponent<Drops>()._name = name;
        return g;
    }

    // grey and locked, with the lock as its first child
    static GameObject Building(string name, float x)
    {
        GameObject g = Make(name, x, 5, size: 1);
        g.AddComponent<SpriteRenderer>().color = Color.grey;
        g.AddComponent<AudioSource>().clip = Clip("unlock");
        Make("Lock", 0, 0, parent: g);
        return g;
    }

    /// <summary>
    /// Runs one command, then steps the engine and prints the screen line; "quit" in the menu,
    /// "show" and unknown commands return before that.
    /// </summary>
    public void Do(string line)
    {
        // An empty line leaves no words, so the switch sees null, throws FormatException and is
        // reported before word[0] is read.
        string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Looked up on every call, since loading a scene replaces every object, and the menu
        // exists only in scene 0.
        MainMenu menu = Object.FindAnyObjectByType<MainMenu>();
        UiManager ui = Object.FindAnyObjectByType<UiManager>();
        try
        {
            switch (word.FirstOrDefault())
            {
                // Outside the menu "play" fails its guard and falls to default as an unknown
                // command.
                case "play" when menu != null:
                    menu.PlayGame();
                    break;
                case "quit" when menu != null:
                    menu.QuitGame();
                    return;
                case "quit":
                    over = true;
                    return;
                // Allowed only while the death text shows; otherwise it is an unknown command.
                case "menu" when ui != null && ui.deathText.gameObject.activeInHierarchy:
                    ui.ReloadMenu();
                    break;
                case "move":
                    // "move 1 0 0.5" holds Horizontal 1 and Vertical 0 for Round(0.5 / 0.02) = 25
                    // frames, then clears the axes so the player stops.
                    Vector3 move = new Vector3(float.Parse(word[1]), float.Parse(word[2]), float.Parse(word[3]));
                    (Input.axes["Horizontal"], Input.axes["Vertical"]) = (move.x, move.y);
                    Wait(move.z);
                    Input.axes.Clear();
                    break;
                case "aim":
                    Input.mousePosition = new Vector3(float.Parse(word[1]), float.Parse(word[2]));
                    break;
                case "key":
                    // The name is matched without case, so "key e" gives KeyCode.E; an unknown
                    // name throws ArgumentException and is reported.
                    Input.pressed.Add(Enum.Parse<KeyCode>(word[1], true));
                    break;
                case "click":
                    Input.pressed.Add(KeyCode.Mouse0);
                    break;
                case "rclick":
                    Input.pressed.Add(KeyCode.Mouse1);
                    break;
                case "scroll":
                    Input.mouseScrollDelta = new Vector2(0, float.Parse(word[1]));
                    break;
                case "wait":
                    Wait(float.Parse(word[1]));
                    break;
                case "show":
                    // Lists every object active in the hierarchy with its tag and world position,
                    // then returns without running a frame.
                    foreach (GameObject g in Host.Active())
                    {
                        Console.WriteLine($"  {g.name} [{g.tag}] {At(g.transform.position)}");
                    }
                    return;
                default:
                    throw new FormatException();
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            // Exceptions of these three kinds, from a bad number, a missing word or an unknown
            // key, print this and run no frame; any other type propagates.
            Console.WriteLine("Unknown command here: " + line);
            return;
        }
        // move and wait have already run their frames; any other command gets one frame so its
        // press is seen before Input clears it.
        if (word[0] != "move" && word[0] != "wait")
        {
            Host.Frame();
        }
        Console.WriteLine(Screen());
    }

    static void Wait(float seconds)
    {
        // Rounds seconds to whole 0.02 s frames but runs at least one: 1 s gives 50 frames, 0.005
        // s gives Round(0.25) = 0, raised to 1.
        for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / Host.Step)); i++)
        {
            Host.Frame();
        }
    }

    static string At(Vector3 v) => $"({v.x:0.00}, {v.y:0.00})";

    // what hangs on the player: its children with a collider, but for the pick-up zone
    public static IEnumerable<string> Held(CharacterBehaviour p) => Enumerable.Range(0, p.transform.childCount).Select(p.transform.GetChild)
        .Where(t => t.GetComponent<Collider2D>() != null && !t.CompareTag("PickUpZone")).Select(t => t.gameObject.name);

    // one line of what the screen shows
    static string Screen()
    {
        // Only the farm scene has a player, so none found means the menu is showing.
        CharacterBehaviour p = Object.FindAnyObjectByType<CharacterBehaviour>();
        if (p == null)
        {
            return "Main menu: play | quit";
        }
        UiManager ui = Object.FindAnyObjectByType<UiManager>();
        ShopUiSctipt s = Object.FindAnyObjectByType<ShopUiSctipt>();
        Color c = p.hungerBar.fill.color;
        string held = string.Join(", ", Held(p));
        // The money text follows "money" with no space between.
        string line = $"{ui.dayText.text} | money{ui.moneyText.text} | hunger {p.currentHunger:0.0} bar ({c.r:0.00}, {c.g:0.00}, {c.b:0.00}) | at {At(p.transform.position)} facing {At(p.transform.up)}"
            + $" | holding {(held == "" ? "nothing" : held)} | prices " + string.Join(" ", new[] { s.shopUI1, s.shopUI2, s.shopUI3, s.shopUI4 }.Select(t => t.text.Trim(' ', ':')));
        // A left-arm y scale above 1 is read as the arms being stretched.
        if (p.l_Pivot.transform.localScale.y > 1)
        {
            line += " | arms stretched";
        }
        GameObject[] death = { p.Death0, p.Death1, p.Death2, p.Death3, p.Death4, p.Death5 };
        if (death.Any(d => d.activeSelf))
        {
            line += " | death frames " + string.Join(",", death.Where(d => d.activeSelf).Select(d => d.name));
        }
        // When the death text shows, "menu" is added as the command the player can now give.
        if (ui.deathText.gameObject.activeInHierarchy)
        {
            line += " | " + ui.deathText.text + " | menu";
        }
        return line;
    }
}
