using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game as the console player does: the scenes that example/ builds, driven by its typed commands.
// On the farm the player starts at (0, 0) facing up, the pick-up zone one unit in front.
public abstract class Play
{
    readonly StringWriter output = new StringWriter();
    protected readonly Game game;

    protected Play()
    {
        // Each test gets its own writer and Game, but Console and Input are static, which is why
        // tests run one at a time; log and "[sound]" lines are read back from here.
        Console.SetOut(output);
        // A mouse position left over from an earlier test would turn the player at the first step.
        Input.mousePosition = default;
        game = new Game();
    }

    protected string Output => output.ToString();

    /// <summary>
    /// n occurrences split the text into n + 1 pieces: "a-a" on "a" gives three pieces, so 2.
    /// </summary>
    protected int Count(string text) => Output.Split(text).Length - 1;

    protected void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            game.Do(command);
        }
    }

    protected static T Find<T>() where T : Object => Object.FindAnyObjectByType<T>();

    protected static CharacterBehaviour Player => Find<CharacterBehaviour>();

    protected static GameObject[] Named(string name) => Host.Active().Where(g => g.name == name).ToArray();

    protected static string Held => Game.Held(Player).FirstOrDefault();

    protected static void Near(float x, float y, Vector3 v) =>
        Assert.True(Math.Abs(v.x - x) < 0.15f && Math.Abs(v.y - y) < 0.15f, $"{v} is not near ({x}, {y})");

    // the farm, with the shop restocked from the one item named
    protected void Farm(string stock = null)
    {
        Do("play");
        if (stock != null)
        {
            Shop shop = Find<Shop>();
            // Stands stock only from this list, so ending the day restocks every stand from the
            // one item; an unknown name leaves the list empty.
            shop.possibleShopItems = shop.possibleShopItems.Where(p => p.name == stock).ToArray();
            EndDay();
        }
    }

    protected void EndDay()
    {
        // Space only ends a day after 30 seconds, so the clock is set there first.
        Find<GameManager>()._currentDayTime = 30;
        Do("key Space");
    }

    // from the start to the stand at x (the stands stand at y = -2), and E there
    protected void Buy(float x) => Do("move 0 -1 0.6", $"move {Math.Sign(x)} 0 {Math.Abs(x) / 5}", "key E");

    protected static GameObject Spawn(GameObject prefab, float x, float y) => Object.Instantiate(prefab, new Vector3(x, y), Quaternion.identity);

    protected static GameObject Wheat => Find<SiloS>()._takenCrop;

    // buys a building's key at stand 1 and carries it into the building at (x, 5)
    protected void Unlock(string key, float x)
    {
        Farm(key);
        Buy(-3);
        // From the stand at (-3, -3) this walks x + 3 units right, then 7 up to (x, 4), one unit
        // below the building.
        Do($"move 1 0 {(x + 3) / 5}", "move 0 1 1.4");
    }

    // from in front of a building at (x, 5): a wheat is picked up two units below and carried in
    protected void CarryWheat(float x)
    {
        // Down 2 to (x, 2), so the wheat at (x, 3) is in the pick-up zone, then back up to (x, 4).
        Do("move 0 -1 0.4");
        Spawn(Wheat, x, 3);
        Do("key E", "move 0 1 0.4");
    }
}
