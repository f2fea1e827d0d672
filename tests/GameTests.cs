using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using Xunit;

public class MenuAndMoving : Play
{
    [Fact]
    public void Quit_logs_Quit_and_ends_and_play_loads_the_farm()
    {
        // quit sets game.over and logs Quit, and a later play still loads build index 1 with a
        // player in it.
        Do("quit");
        Assert.True(game.over);
        Assert.Contains("Quit", Output);
        Do("play");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(Player);
    }

    [Fact]
    public void The_axes_move_the_player_who_faces_the_mouse_and_the_camera_follows()
    {
        Farm();
        // Axis (1, 0) gives velocity (5, 0), so after one second the player stands near (5, 0).
        Do("move 1 0 1");
        Assert.Equal(new Vector2(5, 0), Player.GetComponent<Rigidbody2D>().linearVelocity);
        // Only the aim's direction counts here: aim 0 5 turns transform.up to (0, 1), and aim -3 0
        // turns it to (-1, 0), whatever the length.
        Do("aim 0 5");
        Near(5, 0, Player.transform.position);
        Near(0, 1, Player.transform.up);
        Near(5, 0, Camera.main.transform.position);
        // The camera takes the player's x and y but keeps z at -10.
        Assert.Equal(-10, Camera.main.transform.position.z);
        Do("aim -3 0");
        Near(-1, 0, Player.transform.up);
    }

    [Fact]
    public void The_ui_shows_money_and_day_as_they_change()
    {
        Farm();
        UiManager ui = Find<UiManager>();
        Assert.Equal((" : 20", "Day: 0"), (ui.moneyText.text, ui.dayText.text));
        // Buy(1.5f) reaches stand index 2, so this price is what the purchase below should cost.
        int price = Find<Shop>().stands[2].GetChild(0).GetComponent<ShopItem>().price;
        Buy(1.5f);
        EndDay();
        Assert.Equal((" : " + (20 - price), "Day: 1"), (ui.moneyText.text, ui.dayText.text));
    }
}

public class HungerAndFood : Play
{
    [Fact]
    public void Hunger_falls_each_second_the_bar_follows_and_the_growl_plays_once_below_20()
    {
        Farm();
        CharacterBehaviour p = Player;
        float before = p.currentHunger;
        Do("wait 10");
        // A fall of 5 ± 0.05 over ten seconds means hunger drops about 0.5 per second at the start
        // of the game.
        Assert.InRange(before - p.currentHunger, 4.95f, 5.05f);
        Assert.Equal(p.currentHunger, p.hungerBar.slider.value);
        Assert.Equal(p.hungerBar.gradient.Evaluate(p.currentHunger / 100), p.hungerBar.fill.color);
        // At 0.5 per second, 20.5 crosses 20 after about one second, so three seconds must still
        // give exactly one growl.
        p.currentHunger = 20.5f;
        Do("wait 3");
        Assert.Equal(1, Count("[sound] growl"));
        // Raising hunger above 20 and then dropping it below 20 again must give a second growl.
        // Staying under 20 alone gives only one.
        p.currentHunger = 30;
        Do("wait 0.1");
        p.currentHunger = 20.1f;
        Do("wait 1");
        Assert.Equal(2, Count("[sound] growl"));
    }

    [Fact]
    public void Eating_restores_hunger_up_to_the_max_and_uses_the_food_up()
    {
        // With only Food stocked, all four stands carry Food after the restock.
        Farm("Food");
        Buy(1.5f);
        Player.currentHunger = 50;
        Do("rclick");
        // From 50 the test expects close to 70, so one Food adds 20. The 0.1 margin covers hunger
        // lost during that step.
        Assert.InRange(Player.currentHunger, 69.9f, 70);
        Assert.Null(Held);
        // One of the four Food copies has been eaten, so three remain.
        Assert.Equal(3, Named("Food(Clone)").Length);
        Assert.Contains("[sound] eat", Output);
        Assert.Contains("Essen gegessen!", Output);
        // Moving 1.5 units right to x = 3 and pressing E buys a second Food. Eating it at 95 must
        // stop at exactly 100.
        Do("move 1 0 0.3", "key E");
        Player.currentHunger = 95;
        Do("rclick");
        Assert.Equal(100, Player.currentHunger);
    }

    [Fact]
    public void Nothing_is_eaten_while_the_hoe_is_held()
    {
        Farm("Food");
        Buy(1.5f);
        // With the hoe flag set, a right click must leave the food in hand and log no eating
        // message.
        Player._isHoldingHoe = true;
        Do("rclick");
        Assert.Equal("Food(Clone)", Held);
        Assert.DoesNotContain("Essen gegessen!", Output);
    }

    [Fact]
    public void Once_the_devil_fruit_is_eaten_the_wheel_stretches_the_arms_and_moves_the_held_item()
    {
        Farm("DevilFruit");
        Buy(-3);
        CharacterBehaviour p = Player;
        // Before the fruit is eaten, the wheel leaves the arm scale at 1.
        Do("scroll 1");
        Assert.Equal(new Vector3(1, 1, 1), p.l_Pivot.transform.localScale);
        // After eating, the route picks up the hoe: right 5 to (2, -3), up 3 to (2, 0), then E.
        // One wheel step up stretches both pivots to a y scale of 3.5.
        Do("rclick", "move 1 0 1", "move 0 1 0.6", "key E", "scroll 1");
        Transform hoe = Named("Hoe")[0].transform;
        Assert.Equal((new Vector3(1, 3.5f, 1), new Vector3(1, 3.5f, 1)), (p.l_Pivot.transform.localScale, p.r_Pivot.transform.localScale));
        // The held hoe follows the arms, moving to extendedPos when they stretch and back to
        // normalPos when they shrink.
        Near(p.extendedPos.transform.position.x, p.extendedPos.transform.position.y, hoe.position);
        Do("scroll -1");
        Assert.Equal((new Vector3(1, 1, 1), new Vector3(1, 1, 1)), (p.l_Pivot.transform.localScale, p.r_Pivot.transform.localScale));
        Near(p.normalPos.transform.position.x, p.normalPos.transform.position.y, hoe.position);
    }

    [Fact]
    public void After_the_beer_the_bar_flashes_rainbow_colours_for_ten_seconds()
    {
        Farm("Beer");
        Buy(1.5f);
        Do("rclick");
        HungerBar bar = Player.hungerBar;
        Color[] rainbow = { Color.red, Color.yellow, Color.green, Color.cyan, Color.blue, Color.magenta };
        // 25 samples at 0.02 s cover half a second, and every sampled fill colour must be one of
        // the six rainbow colours.
        for (int i = 0; i < 25; i++)
        {
            Do("wait 0.02");
            Assert.Contains(bar.fill.color, rainbow);
        }
        // Ten seconds later the fill is back on the gradient at the slider's normalised value.
        Do("wait 10");
        Assert.Equal(bar.gradient.Evaluate(bar.slider.normalizedValue), bar.fill.color);
    }

    [Fact]
    public void Starving_stops_time_shows_the_death_frames_and_the_days_and_menu_starts_over()
    {
        Farm();
        EndDay();
        CharacterBehaviour p = Player;
        // 0.1 hunger runs out within the one second. The menu command typed during the death
        // frames must be refused.
        p.currentHunger = 0.1f;
        Do("wait 1", "menu");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal((true, false), (p.Death0.activeSelf, p.Death1.activeSelf));
        Assert.Contains("Unknown command here: menu", Output);
        // The later frames appear even though timeScale is 0, and all five are shown 2.5 seconds
        // on.
        Do("wait 2.5");
        Assert.All(new[] { p.Death1, p.Death2, p.Death3, p.Death4, p.Death5 }, d => Assert.True(d.activeSelf));
        // EndDay ran once before starving, so one day counts as survived.
        Assert.Equal("Days Survived: 1", Find<UiManager>().deathText.text);
        Do("menu");
        // menu returns to build index 0 and restores timeScale to 1, and play starts again near
        // full hunger.
        Assert.Equal((0, 1f), (SceneManager.GetActiveScene().buildIndex, Time.timeScale));
        Do("play");
        Assert.InRange(Player.currentHunger, 99, 100);
    }
}

public class DaysCarryingAndTheShop : Play
{
    [Fact]
    public void A_day_ends_with_Space_after_30_seconds_or_by_itself_and_everything_follows()
    {
        Farm();
        Shop shop = Find<Shop>();
        GameObject[] stocked = shop.stands.Select(s => s.GetChild(0).gameObject).ToArray();
        GameObject drop = Spawn(Wheat, -4, -4);
        // At 29 seconds Space does not end the day. Two more seconds, 31 in all, let it end.
        Do("move 1 0 0.4", "key E", "wait 29", "key Space");
        Assert.Equal("Day: 0", Find<UiManager>().dayText.text);
        Do("wait 2", "key Space");
        Assert.Equal("Day: 1", Find<UiManager>().dayText.text);
        // Checked to 4 decimal places, since 0.6 is not exact in float.
        Assert.Equal(0.6f, Player.hungerScaling, 4);
        // Each old stand item is destroyed, and each stand holds exactly one new child.
        Assert.All(stocked, item => Assert.True(item == null));
        Assert.All(shop.stands, s => Assert.Equal(1, s.childCount));
        // Loose items such as the wheat at (-4, -4) are gone, as is the starter crop. The silo
        // then has a key set.
        Assert.True(drop == null);
        Assert.Null(Find<StarterCrop>());
        Assert.NotNull(Find<SiloS>()._key);
        Do("key E");
        Assert.Null(Held);
        // Without Space, a day still ends after 120 seconds, giving Day 2.
        Do("wait 120.1");
        Assert.Equal("Day: 2", Find<UiManager>().dayText.text);
    }

    [Fact]
    public void E_picks_up_the_hoe_it_moves_along_and_E_drops_it()
    {
        Farm();
        Transform hoe = Named("Hoe")[0].transform;
        // The hoe lies one unit in front of (2, 0), is picked up there, and moves with the player
        // to (2, 2.9), 0.9 above.
        Do("move 1 0 0.4", "key E", "move 0 1 0.4");
        Assert.Same(Player.transform, hoe.parent);
        Near(2, 2.9f, hoe.position);
        Do("key E");
        Assert.Null(hoe.parent);
        // Dropping unparents the hoe where it is.
        Near(2, 2.9f, hoe.position);
    }

    [Fact]
    public void Nothing_is_dropped_against_the_wall()
    {
        Farm();
        // Two more units right to (4, 2) puts the drop point against the wall. The drop is refused
        // and the hoe stays in hand.
        Do("move 1 0 0.4", "key E", "move 0 1 0.4", "move 1 0 0.4", "key E");
        Assert.Contains("Kann hier nicht droppen", Output);
        Assert.Equal("Hoe", Held);
    }

    [Fact]
    public void The_stands_show_their_prices_and_E_buys_with_enough_money()
    {
        Farm();
        Shop shop = Find<Shop>();
        ShopUiSctipt labels = Find<ShopUiSctipt>();
        ShopItem[] items = shop.stands.Select(s => s.GetChild(0).GetComponent<ShopItem>()).ToArray();
        Assert.All(items, i => Assert.Contains(shop.possibleShopItems, p => p.name + "(Clone)" == i.gameObject.name));
        // Each label reads the stand's price after a fixed prefix, in stand order.
        Assert.Equal(items.Select(i => "     : " + i.price), new[] { labels.shopUI1.text, labels.shopUI2.text, labels.shopUI3.text, labels.shopUI4.text });
        Buy(1.5f);
        Assert.Equal(20 - items[2].price, Find<UiManager>().moneyCount);
        // The bought item is held and tagged Item.
        Assert.Equal((items[2].gameObject.name, "Item"), (Held, items[2].gameObject.tag));
    }

    [Fact]
    public void Without_the_money_nothing_is_bought()
    {
        Farm();
        Find<UiManager>().moneyCount = 0;
        Buy(1.5f);
        Assert.Contains("Nicht genug Geld!", Output);
        Assert.Null(Held);
        // A failed purchase leaves the item on stand 2.
        Assert.Equal(1, Find<Shop>().stands[2].childCount);
    }

    [Fact]
    public void A_stand_walked_away_from_sells_nothing()
    {
        Farm();
        // The route ends at (1.5, -1), one unit above the buying spot, so E buys nothing and the
        // money stays at 20.
        Do("move 0 -1 0.6", "move 1 0 0.3", "move 0 1 0.4", "key E");
        Assert.Null(Held);
        Assert.Equal(20, Find<UiManager>().moneyCount);
    }

    [Fact]
    public void A_unique_item_stands_once_and_once_bought_never_comes_back()
    {
        Farm("DevilFruit");
        // Only one copy of a unique item is stocked, and the shop logs that it has no more valid
        // items.
        Assert.Single(Named("DevilFruit(Clone)"));
        Assert.Contains("Keine gültigen ShopItems mehr!", Output);
        Buy(-3);
        EndDay();
        // After the day ends the fruit is still held and no new copy is stocked.
        Assert.Equal("DevilFruit(Clone)", Held);
        Assert.Single(Named("DevilFruit(Clone)"));
    }

    [Fact]
    public void A_sellable_item_dropped_in_the_selling_zone_is_sold_and_an_unsellable_one_stays()
    {
        Farm("Food");
        GameObject wheat = Spawn(Wheat, 0, 1);
        // Wheat picked up at (0, 1) is carried to (5, -1.5) and dropped there, selling for 5: 20
        // becomes 25.
        Do("key E", "move 1 0 1", "move 0 -1 0.3", "key E");
        Assert.True(wheat == null);
        Assert.Equal(25, Find<UiManager>().moneyCount);
        Assert.Contains("[sound] sell", Output);
        // Food bought at x = 3 for 5 brings money to 20. Dropped at (5, -3), it stays unparented
        // and unsold.
        Do("move -1 0 0.4", "move 0 -1 0.3", "key E", "move 1 0 0.4", "key E");
        Assert.Null(Held);
        Assert.Equal(20, Find<UiManager>().moneyCount);
        Assert.Contains(Named("Food(Clone)"), f => f.transform.parent == null);
        Spawn(Wheat, 5, 0.5f);
        // Wheat carried from (5, 0.5) and dropped at (5, -3) sells, so the earlier Food stayed
        // because of what it is, not where it was dropped.
        Do("move 0 1 0.5", "key E", "move 0 -1 0.5", "key E");
        Assert.Equal(25, Find<UiManager>().moneyCount);
    }
}

public class Farming : Play
{
    /// <summary>
    /// The first active Seed that has been planted, or null if there is none.
    /// </summary>
    static Seed Planted => Host.Active().Select(g => g.GetComponent<Seed>()).FirstOrDefault(s => s != null && s._wasPlanted);

    [Fact]
    public void Dig_plant_grow_and_harvest_a_seed()
    {
        Farm("Seed");
        // The route ends at (1.5, 2.5). The click there must dig the tile at cell (1, 2).
        Do("move -1 0 0.4", "key E", "move 1 0 0.7", "move 0 1 0.5", "click");
        Assert.True(Find<Tilemap>().HasTile(new Vector3Int(1, 2, 0)));
        // The seed is bought at stand 2, dropped at (1.5, 1.5), and planted on the dug tile at
        // (1.5, 2.5).
        Do("key E", "move 0 -1 1.1", "key E", "move 0 1 0.9", "key E", "wait 0.1");
        Seed seed = Planted;
        Near(1.5f, 2.5f, seed.transform.position);
        Assert.Equal(1, Count("[sound] plant"));
        Assert.Equal("Seed1", seed._sr.sprite.name);
        // 10.5 seconds take the seed from sprite Seed1 to Seed3 and tag it Harvest.
        Do("wait 10.5");
        Assert.Equal(("Seed3", "Harvest"), (seed._sr.sprite.name, seed.gameObject.tag));
        Do("move 0 -1 0.3", "key E", "move 0 1 0.3", "click");
        Assert.True(seed == null);
        Assert.Contains("[sound] harvest", Output);
        // The harvest destroys the seed and leaves one Wheat where it grew.
        Near(1.5f, 2.5f, Named("Wheat(Clone)").Single().transform.position);
    }

    [Fact]
    public void A_starter_crop_begins_grown_and_is_harvested_with_the_hoe()
    {
        Farm();
        StarterCrop crop = Find<StarterCrop>();
        Assert.Equal(("Wheat3", "Harvest"), (crop._sr.sprite.name, crop.gameObject.tag));
        // With the hoe, the click at (0.5, 2.5) harvests the crop one unit up. One wheat appears
        // at (0.5, 3.5), and the crop object itself stays.
        Do("move 1 0 0.4", "key E", "move -1 0 0.3", "move 0 1 0.5", "click");
        Assert.Single(Named("StarterCrop"));
        Assert.Contains("[sound] harvest", Output);
        Near(0.5f, 3.5f, Named("Wheat(Clone)").Single().transform.position);
    }

    [Fact]
    public void A_seed_on_ground_not_dug_is_not_planted()
    {
        Farm("Seed");
        Buy(1.5f);
        // Dropped at (1.5, 2.5) without digging, the seed stays a plain item in state 0 even after
        // six seconds.
        Do("move 0 1 1.1", "key E", "wait 6");
        Assert.Null(Planted);
        Assert.Contains(Named("Seed(Clone)"), s => s.transform.parent == null && s.tag == "Item" && s.GetComponent<Seed>()._currentState == 0);
    }

    [Fact]
    public void A_crop_gone_bad_gives_nothing_and_is_removed_at_the_days_end()
    {
        Farm("Seed");
        Buy(1.5f);
        // Dropped from (-0.5, 2.5), the seed is planted and left for 21 seconds, after which it is
        // Seed4 and bad.
        Do("move -1 0 0.4", "move 0 1 1.1", "key E", "wait 21");
        Seed seed = Planted;
        Assert.Equal(("Seed4", true), (seed._sr.sprite.name, seed._isBad));
        EndDay();
        // The day's end removes the bad crop without giving any wheat.
        Assert.True(seed == null);
        Assert.Empty(Named("Wheat(Clone)"));
    }
}

public class MillAndSilo : Play
{
    [Fact]
    public void The_key_unlocks_the_mill_and_wheat_carried_in_becomes_flour()
    {
        // Unlock ends at (-3, 4), just below the mill at (-3, 5). The key is used up, the mill
        // turns white and its one child goes away.
        Unlock("MillKey", -3);
        Converters mill = Find<Converters>();
        Assert.Equal((Color.white, 0), (mill._spriteRenderer.color, mill.transform.childCount));
        Assert.Empty(Named("MillKey(Clone)"));
        Assert.Contains("[sound] unlock", Output);
        // The wheat is taken in at once, and after five seconds one flour appears at (-1, 5).
        CarryWheat(-3);
        Assert.Empty(Named("Wheat(Clone)"));
        Do("wait 5");
        Near(-1, 5, Named("Flour(Clone)").Single().transform.position);
    }

    [Fact]
    public void The_locked_mill_takes_nothing()
    {
        Farm();
        Spawn(Wheat, 0, 1);
        Do("key E", "move -1 0 0.6", "move 0 1 0.8", "wait 6");
        Assert.Equal("Wheat(Clone)", Held);
        // A locked mill stays grey with its child, the wheat stays in hand, and no flour appears.
        Assert.Equal((Color.grey, 1), (Find<Converters>()._spriteRenderer.color, Find<Converters>().transform.childCount));
        Assert.Empty(Named("Flour(Clone)"));
    }

    [Fact]
    public void One_wheat_gives_one_flour()
    {
        Unlock("MillKey", -3);
        CarryWheat(-3);
        // Flour picked up from (-1, 4) is held. A second wheat placed at the mill then makes no
        // more flour.
        Do("wait 5", "move 1 0 0.4", "key E");
        Spawn(Wheat, -2.5f, 4.5f);
        Do("wait 6");
        Assert.Equal("Flour(Clone)", Held);
        Assert.Single(Named("Flour(Clone)"));
        Assert.True(Player._isHoldingItem);
    }

    [Fact]
    public void The_key_unlocks_the_silo_which_stores_wheat_and_gives_it_back_with_Q()
    {
        Unlock("SiloKey", 3);
        SiloS silo = Find<SiloS>();
        Assert.Equal((Color.white, 0), (silo._spriteRenderer.color, silo.transform.childCount));
        Assert.Contains("[sound] unlock", Output);
        CarryWheat(3);
        Assert.Empty(Named("Wheat(Clone)"));
        // Two units below the silo, Q gives nothing back.
        Do("move 0 -1 0.4", "key Q");
        Assert.Empty(Named("Wheat(Clone)"));
        // Back in front, two presses of Q give back only the one stored wheat, at (5, 5).
        Do("move 0 1 0.4", "key Q", "key Q");
        Near(5, 5, Named("Wheat(Clone)").Single().transform.position);
        Do("move 1 0 0.4", "key E");
        Spawn(Wheat, 2.5f, 4.5f);
        // The test expects E at (5, 4) to leave the hands empty.
        Do("key E");
        Assert.Null(Held);
    }

    [Fact]
    public void A_full_silo_leaves_the_wheat_in_hand()
    {
        Unlock("SiloKey", 3);
        // With storage for 1, the second wheat cannot go in and stays held.
        Find<SiloS>()._storageSize = 1;
        CarryWheat(3);
        CarryWheat(3);
        Assert.Equal("Wheat(Clone)", Held);
    }
}
