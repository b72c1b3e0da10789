/*
 * Drives whole matches through the same text commands that taps and clicks become (TestScene.Do),
 * then checks what those commands change in the scene: the campaign list and its stars, the lobby
 * and each player's setup, the HUD, and the hand, deck, discard pile and reserves. Most tests
 * begin with StartLevel, which boots and launches the selected campaign level, and take their own
 * player from the PlayerManager found in the scene. The small helpers turn a card name or a hex
 * into the command string the host expects, so each test reads as the sequence of taps it
 * performs. Logged wraps commands to capture the console, so tests can assert on printed messages
 * as well as on state.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using HoneyFramework;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Network;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Starting a match from the lobby (a campaign level, a hosted match) and playing it by taps on the HUD.</summary>
public class MatchTests
{
    /// <summary>
    /// Looked up on every access rather than stored, so each test reaches the PlayerManager of the
    /// match it has just started.
    /// </summary>
    static PlayerManager List { get { return Object.FindObjectOfType<PlayerManager>(); } }

    /// <summary>
    /// GameObject.Find only sees active objects and returns null otherwise, so a hidden or missing
    /// path fails the test here with a NullReferenceException.
    /// </summary>
    static T Find<T>(string path) where T : Component
    {
        return GameObject.Find(path).GetComponent<T>();
    }

    /// <summary>The console output of the commands and the second after them.</summary>
    static string Logged(params string[] commands)
    {
        // Returns everything printed by the commands and by the following second of engine time as
        // one string; tests split it on newlines to count lines such as "World generated" or "Game
        // loaded".
        return TestScene.Logged(() =>
        {
            Array.ForEach(commands, TestScene.Do);
            // Running the engine inside the capture means that messages from frames after the
            // commands also end up in the result.
            Engine.Run(1f);
        });
    }

    /// <summary>Boots, and starts the selected campaign level as the Start button does, on a free port.</summary>
    static Player StartLevel(string store = null)
    {
        TestScene.StartLevel(store);
        // ActivePlayer is read only after the level has started, and tests treat it as their own
        // player (me).
        return List.ActivePlayer;
    }

    static void TapCard(Player me, string name)
    {
        // The host's tap card command counts hand positions from 1, so the sibling index gets one
        // added. FindChild returns null for a card that is not in the hand, which makes this throw
        // rather than tap some other card.
        TestScene.Do("tap card " + (me.Hand.transform.FindChild(name).GetSiblingIndex() + 1));
    }

    static void TapHex(Vector3i hex)
    {
        // Cube coordinates are sent as three space-separated integers in x, y, z order.
        TestScene.Do("tap hex " + hex.x + " " + hex.y + " " + hex.z);
    }

    /// <summary>Taps the Capital card and then the best city site; returns the site.</summary>
    static Vector3i FoundCapital(Player me)
    {
        // The last CityValues entry is taken as the best site, the same end of the collection that
        // Match.Site searches first after Reverse.
        Vector3i site = World.GetInstance().CityValues.Last().Value.position;
        TapCard(me, "Capital");
        TapHex(site);
        return site;
    }

    static int Hand(Player me)
    {
        // Counts every child of the hand transform, active or not.
        return me.Hand.transform.childCount;
    }

    [Fact]
    public void TheCampaignListsItsLevelsWithTheirStarsAndStartsTheChosenOneAgainstItsAIs()
    {
        TestScene.Boot();
        TestScene.Do("click Campaign Campaign.LoadCampaign");
        Transform levels = GameObject.Find("Campaign").transform;
        // With no saved progress, the list holds only the first level and one locked entry.
        Assert.Equal(new[] { "Level1", "LevelLocked" }, Enumerable.Range(0, levels.childCount).Select(i => levels.GetChild(i).name));
        Assert.True(GameObject.Find("Level1/Stars/Active"));
        Assert.False(GameObject.Find("Level1/Stars/StarClear"));

        // Saves campaign progress through the backend event: progress 3 on level 1 and progress 1
        // on level 2. Reloading then shows three levels, with stars that follow progress: full
        // clear plus both extra stars for 3, the clear star alone for 1, and Active for the
        // unplayed third level.
        new GameSparks.Api.Requests.LogEventRequest().SetEventKey("SAVE_CAMPAIGN")
            .SetEventAttribute("CAMPAIGN_LEVELS", "{\"1\":{\"progress\":3},\"2\":{\"progress\":1}}").Send(null);
        TestScene.Do("click Campaign Campaign.LoadCampaign");
        string[] stars = { "Active", "StarClear", "StarExtra1", "StarExtra2" };
        Assert.Equal(new[] { "StarClear StarExtra1 StarExtra2", "StarClear", "Active" },
            new[] { 1, 2, 3 }.Select(n => string.Join(" ", stars.Where(s => GameObject.Find("Level" + n + "/Stars/" + s)))));
        Assert.Equal("LevelLocked", levels.GetChild(levels.childCount - 1).name);

        // Port 0 lets the operating system choose a free port, so the lobby cannot collide with
        // another listener.
        Object.FindObjectOfType<LobbyManager>().networkPort = 0;
        // A lapsed session: the backend refuses to register the match start, and the match starts all the same.
        GameSparks.Core.GameServer.StorePath = GameSparks.Core.GameServer.StorePath;
        TestScene.Do("click Campaign Campaign.StartLevel");
        Engine.Run(1f);
        Globals globals = Object.FindObjectOfType<Globals>();
        Assert.True(globals.GameRunning);
        // The started level is number 2 with world seed 4000, against three AIs whose
        // DifficultyMod is 1.02 cubed, about 1.0612.
        Assert.Equal(2, globals.CampaignLevelNum);
        Assert.Equal(4000, World.GetInstance().WorldSeed);
        Assert.Equal(new[] { false, true, true, true }, List.Players.Select(p => p.IsAI));
        Assert.All(List.Players.Skip(1), p => Assert.Equal(Mathf.Pow(1.02f, 3), p.DifficultyMod));
        Assert.False(GameObject.Find("CampaignWindow"));
        Assert.False(GameObject.Find("LobbyWindow"));
    }

    [Fact]
    public void AHostedMatchHasThreeAIsAndOneMapAndASecondRunJoinsIt()
    {
        TestScene.Boot();
        // Starting the master server and the game inside one capture lets the test check that
        // exactly one "World generated" line appears, so the map is made once.
        string log = Logged("click NetworkGameManager NetworkGameManager.StartMasterServer", "click NetworkGameManager NetworkGameManager.StartGame");
        Assert.Equal(new[] { false, true, true, true }, List.Players.Select(p => p.IsAI));
        Assert.True(Object.FindObjectOfType<Globals>().GameRunning);
        Assert.Single(log.Split('\n'), l => l.StartsWith("World generated"));
        Assert.Equal(Object.FindObjectOfType<ApplicationControl>().Seed, World.GetInstance().WorldSeed);

        // The second run works in its own new temporary directory, so its saved files stay apart
        // from this process's files.
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "join-" + Path.GetRandomFileName())).FullName;
        // Both streams of the Host program beside the test binaries are redirected, so the test
        // can write commands one per line and then read all the output.
        var start = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "Host")) { WorkingDirectory = dir, RedirectStandardInput = true, RedirectStandardOutput = true };
        using (Process second = Process.Start(start))
        {
            second.StandardInput.WriteLine("click NetworkGameManager NetworkGameManager.JoinMasterServer");
            second.StandardInput.WriteLine("quit");
            // ReadToEnd waits until the second process closes its output after the quit command;
            // its log must show a connection to this run's server on the loopback address at port
            // 7777.
            Assert.Contains("Client connected to 127.0.0.1:7777", second.StandardOutput.ReadToEnd());
        }
    }

    [Fact]
    public void AMatchStartsWithTheMenusHiddenAndEachPlayerSetUpWithItsNationDeckAndHand()
    {
        string store = TestScene.Boot();
        // Screen-space ambient occlusion on the world camera is off in the menus and must be on
        // once the match runs.
        Assert.False(Find<UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusion>("WorldCamera").enabled);
        Player me = StartLevel(store);
        ApplicationControl control = Object.FindObjectOfType<ApplicationControl>();
        Assert.Equal(7, control.StartPhase);
        Assert.True(Object.FindObjectOfType<Globals>().GameRunning);
        // Starting the match counts one game played in the saved store file.
        Assert.Contains("\"GAMES_PLAYED\": 1", File.ReadAllText(store));
        Assert.False(GameObject.Find("Main Menu/Menu"));
        Assert.False(GameObject.Find("GoldDisplay/Gold"));
        Assert.Equal(45, Application.targetFrameRate);
        Assert.True(control.GetComponent<ScionEngine.ScionPostProcess>().enabled);
        Assert.True(Find<UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusion>("WorldCamera").enabled);

        Player ai = List.Players[1];
        Assert.Equal(Resources.FindObjectsOfTypeAll<BuyNation>()[0].SelectedNation, me.NationID);
        // The AI takes the lowest nation ID from 0 to 5 that differs from the player's: 0, or 1
        // when the player's nation is 0.
        Assert.Equal(Enumerable.Range(0, 6).First(n => n != me.NationID), ai.NationID);
        CardDatabase cards = Object.FindObjectOfType<CardDatabase>();
        foreach (Player p in new[] { me, ai })
        {
            // A Player on an inactive object, set up from the nation ID alone, gives the expected
            // nation values. Because the object is inactive, Unity does not call that component's
            // Awake, Start or Update.
            GameObject nation = new GameObject("Nation");
            nation.SetActive(false);
            Player fresh = nation.AddComponent<Player>();
            fresh.NationID = p.NationID;
            fresh.SetupNation();
            // The values are packed into object arrays so one Equal compares them all element by
            // element; city names are joined so they compare by content.
            Func<Player, object[]> setup = n => new object[] { n.Name, n.PlayerColor, n.GoldModifier, n.PopulationModifier, n.MilitaryCardModifier,
                n.CivilianCardModifier, n.BuildingCostModifier, n.CardCost, string.Join(",", n.CityNames) };
            Assert.Equal(setup(fresh), setup(p));
            // AIs play the Standard Deck from the AI library, and the human plays the selected
            // player deck.
            GameObject deck = p.IsAI ? cards.AIDeckLibrary.transform.FindChild("Standard Deck").gameObject : cards.SelectedPlayerDeck;
            // The total is exactly 2 more than the copies summed over the deck's cards, inactive
            // ones included.
            Assert.Equal(deck.GetComponentsInChildren<CardTemplate>(true).Sum(c => c.NumberInDeck) + 2, p.GetTotalDeckCount());
            Assert.Equal(5, Hand(p));
            Assert.NotNull(p.Hand.transform.FindChild("Wonder"));
            Assert.NotNull(p.Hand.transform.FindChild("Capital"));
        }
        Assert.Equal("1000", TestScene.Text("HUD/Money"));
        Assert.Equal("1000", TestScene.Text("HUD/MilitaryPower"));
        Assert.Equal("5/10", TestScene.Text("HUD/ActionPoints"));
    }

    [Fact]
    public void TappingAHexShowsItAndTappingACardAndATargetPlaysIt()
    {
        Player me = StartLevel();
        Vector3i site = World.GetInstance().CityValues.Last().Value.position;
        TapHex(site);
        // The tile info shows the terrain source name with "_01" replaced by a line break and
        // "Neutral", as it reads for the unowned site.
        Assert.Equal(World.GetInstance().hexes[site].terrainType.source.GetName().Replace("_01", "\nNeutral"), TestScene.Text("HUD/TileInfo/Text"));
        Assert.Equal(1, HexMarkers.instance.markers[HexMarkers.Layer.Friendly][site].type);

        TapCard(me, "Capital");
        CardTemplate capital = me.Hand.transform.FindChild("Capital").GetComponent<CardTemplate>();
        Assert.Equal(capital.Description, TestScene.Text("HUD/CardDescription/Text"));
        Assert.False(GameObject.Find("HUD/TileInfo").GetComponent<UIWindow>().IsVisible);
        Assert.Contains(World.GetInstance().hexes[site], capital.ValidTargets);
        Assert.All(capital.ValidTargets, h => Assert.Equal(4, HexMarkers.instance.markers[HexMarkers.Layer.Friendly][h.position].type));
        TapHex(site);
        Hex city = World.GetInstance().hexes[site];
        Assert.True(city.HasCity && city.owner == me.ID && me.Cities.ContainsKey(site));
        // Unity's bool conversion is false for a destroyed object, so this shows that the played
        // Capital card is gone.
        Assert.False(capital);
        Assert.False(me.PlayingCard);
        Assert.False(GameObject.Find("HUD/CardDescription").GetComponent<UIWindow>().IsVisible);

        // Settlers goes into the hand straight from the library, found there by index, and one
        // frame runs before it is tapped.
        me.Hand.GetComponent<CardDeck>().AddCard(me.Library, TestScene.IndexOf(me.Library, "Settlers"));
        Engine.Frame();
        TapCard(me, "Settlers");
        Vector3i target = me.Hand.transform.FindChild("Settlers").GetComponent<CardTemplate>().ValidTargets[0].position;
        TapHex(target);
        Assert.Equal(me.ID, World.GetInstance().hexes[target].owner);
        // After both plays the player holds 4 action points and 950 military power, down from the
        // starting 5 and 1000.
        Assert.Equal(new[] { 4f, 950f }, new[] { me.ActionPoints, me.MilitaryPower });
        Assert.NotNull(me.Discard.transform.FindChild("Settlers"));
        Assert.False(me.PlayingCard);
    }

    [Fact]
    public void TheDeckDrawsACardPerCityAndTheReservesOneButOnlyWithCitiesPointsAndRoom()
    {
        Player me = StartLevel();
        TestScene.Do("tap deck");
        // Before any city exists, a deck tap neither draws nor costs: the hand and the points both
        // stay at 5.
        Assert.Equal(new[] { 5, 5 }, new[] { Hand(me), me.ActionPoints });

        FoundCapital(me);
        TestScene.Do("tap deck");
        // With one city the hand is back at 5, since the Capital has left and one card came in,
        // and the points have dropped by CardCost.
        Assert.Equal(new[] { 5, 5 - me.CardCost }, new[] { Hand(me), me.ActionPoints });
        TestScene.Do("tap reserves");
        // With the reserves pile empty, tapping it changes nothing.
        Assert.Equal(new[] { 5, 5 - me.CardCost }, new[] { Hand(me), me.ActionPoints });

        TestScene.Do("tap card 1");
        TestScene.Do("click CardActions/Store CardGUI.StoreActiveCard");
        TestScene.Do("tap reserves");
        // Storing the first hand card moves it to the reserves, and tapping reserves brings it
        // back for 1 action point, so the hand is 5 again and the reserves are empty.
        Assert.Equal(new[] { 5, 4 - me.CardCost, 0 }, new[] { Hand(me), me.ActionPoints, me.Reserves.transform.childCount });

        // One point short of CardCost, the tap draws nothing.
        me.NetworkActionPoints = me.CardCost - 1;
        TestScene.Do("tap deck");
        Assert.Equal(5, Hand(me));
        me.NetworkActionPoints = 10;
        TestScene.Do("tap deck");
        Assert.Equal(6, Hand(me));
        TestScene.Do("tap deck");
        // With 10 points one card is drawn, making 6; a further tap then draws nothing and costs
        // nothing, so only the first draw's CardCost is taken.
        Assert.Equal(new[] { 6, 10 - me.CardCost }, new[] { Hand(me), me.ActionPoints });

        while (Hand(me) > 0)
        {
            // Moves every hand card into the deck, so the next tap starts from an empty hand and
            // draws exactly one card.
            me.Hand.transform.GetChild(0).SetParent(me.Deck.transform);
        }
        TestScene.Do("tap deck");
        Assert.Equal(1, Hand(me));
        // With the deck and the discard pile both empty, a tap draws nothing.
        foreach (GameObject pile in new[] { me.Deck, me.Discard })
        {
            while (pile.transform.childCount > 0)
            {
                pile.transform.GetChild(0).SetParent(me.Reserves.transform);
            }
        }
        // The capture would include any exception printed by the tap on empty piles.
        Assert.DoesNotContain("Exception", TestScene.Logged(() => TestScene.Do("tap deck")));
        Assert.Equal(1, Hand(me));
    }

    [Fact]
    public void TheSelectedCardIsDiscardedStoredOrDestroyedWhileTheDeckKeepsTwentyCards()
    {
        Player me = StartLevel();
        int total = me.GetTotalDeckCount();
        string[] order = { "Discard", "Store", "Destroy" };
        foreach (string action in order)
        {
            string name = me.Hand.transform.GetChild(0).name;
            TestScene.Do("tap card 1");
            TestScene.Do("click CardActions/" + action + " CardGUI." + action + "ActiveCard");
            // Each action takes the top card out of the hand, so the count falls 5 to 4, then 3,
            // then 2.
            Assert.Equal(4 - Array.IndexOf(order, action), Hand(me));
        }
        Assert.Single(me.Discard.GetComponentsInChildren<CardTemplate>(true));
        Assert.Single(me.Reserves.GetComponentsInChildren<CardTemplate>(true));
        // After Discard, Store and Destroy, the discard pile and the reserves hold one card each,
        // and the total deck count is 2 below its start.
        Assert.Equal(total - 2, me.GetTotalDeckCount());

        // Destroys deck cards from index total-20 down to 1 and keeps index 0, leaving exactly 20.
        // For example, with 25 cards it destroys indices 5, 4, 3, 2 and 1. Unity destroys objects
        // at the end of the frame, so a frame runs before the next check.
        for (int i = me.GetTotalDeckCount() - 20; i > 0; i--)
        {
            Object.Destroy(me.Deck.transform.GetChild(i).gameObject);
        }
        Engine.Frame();
        foreach (string action in new[] { "store", "destroy" })
        {
            TestScene.Do("tap card 1");
            // Maps the lowercase word in the message to its button: store to Store, destroy to
            // Destroy.
            string button = order[action == "store" ? 1 : 2];
            TestScene.Do("click CardActions/" + button + " CardGUI." + button + "ActiveCard");
            Assert.Equal("Unable to " + action + " card! Active deck must have at least 20 cards.", TestScene.Text("HUD/GameMessage/Panel"));
            Assert.Equal(2, Hand(me));
            // At 20 cards both actions are refused with a message naming the action, and the hand
            // keeps its 2 cards; tapping card 1 again deselects it.
            TestScene.Do("tap card 1");
        }
        // With no card selected the card actions are hidden.
        Assert.Contains("hidden window CardActions", TestScene.Logged(() => TestScene.Do("click CardActions/Discard CardGUI.DiscardActiveCard")));
    }

    [Fact]
    public void TheHudShowsPointsMoneyAndTheHandAndPointsComeBackWithTheTick()
    {
        Player me = StartLevel();
        Assert.False(Find<Image>("HUD/Fader").enabled);
        // The slider fill is action points over the maximum: 5/10 gives 0.5, and later 1/10 gives
        // 0.1.
        Assert.Equal(0.5f, Find<UIProgressBar>("HUD/ActionPointsSlider").fillAmount);
        CardTemplate[] hand = me.Hand.GetComponentsInChildren<CardTemplate>();
        // Cards are laid out from right to left, 2.85 apart and ending at x = -5. With 5 cards,
        // the first sits at -5 + 2.85 × 4 = 6.4.
        Assert.Equal(hand.Select((c, i) => -5 + 2.85f * (hand.Length - 1 - i)), hand.Select(c => c.transform.localPosition.x));
        Func<CardTemplate, bool> invalid = c => c.transform.FindChild("Visual/Card/Canvas/Invalid").GetComponent<Image>().enabled;
        // A card shows its Invalid overlay exactly when it needs more action points, gold or
        // manpower than the player has; at this point the player has 5 action points.
        Assert.Equal(hand.Select(c => c.ActionPointCost > 5 || c.GoldCost > me.Money || c.ManpowerCost > me.MilitaryPower), hand.Select(invalid));
        FoundCapital(me);
        Assert.Equal(List.Players[0].Cities.Values.First().WorldObject.name + " was founded!", TestScene.Text("HUD/GameMessage/Panel"));

        me.NetworkActionPoints = 1;
        Engine.Frame();
        Assert.Equal("1/10", TestScene.Text("HUD/ActionPoints"));
        Assert.Equal(0.1f, Find<UIProgressBar>("HUD/ActionPointsSlider").fillAmount);
        // Drops cards destroyed since, such as the played Capital, using Unity's false value for
        // destroyed objects.
        hand = hand.Where(c => c).ToArray();
        Assert.Equal(hand.Select(c => c.ActionPointCost > 1 || c.GoldCost > me.Money || c.ManpowerCost > me.MilitaryPower), hand.Select(invalid));
        Globals globals = Object.FindObjectOfType<Globals>();
        int ap = globals.TotalAP;
        Engine.Run(5f);
        // Five seconds on, the founding message is gone.
        Assert.False(GameObject.Find("HUD/GameMessage/Panel"));
        Engine.Run(5.1f);
        Assert.Equal("2/10", TestScene.Text("HUD/ActionPoints"));
        Assert.Equal(ap + 1, globals.TotalAP);
        // Another 5.1 seconds brings the tick: 1 action point becomes 2 and TotalAP rises by one.
        // The frame label formats 1000/30 as "33.3 ms (30 fps)".
        Assert.Equal(string.Format("{0:0.0} ms ({1:0.} fps)", 1000f / 30, 30f), GUI.Labels.Single());
    }

    [Fact]
    public void AfterALogInTheLevelStartsBatchesItsBuildingsKeepsOneBackendObjectAndQuits()
    {
        TestScene.Boot();
        GameObject backend = GameObject.Find("GameSparksManager");
        TestScene.Do("click ManualLogin ManualLogin.ShowLoginDialog");
        TestScene.Do("type Login+Window/UserName alice");
        TestScene.Do("type Login+Window/Password secret1");
        TestScene.Do("click Login+Window RegisterAccount.Register");
        TestScene.Do("click Login+Window RegisterAccount.Login");
        Engine.Run(3f);
        Assert.Equal("alice", TestScene.Text("PlayerNationName"));
        // The GameSparksManager object from boot is the only one after logging in, and there is a
        // single SceneTransfer.
        Assert.Same(backend, Object.FindObjectsOfType<GameSparksManager>().Single().gameObject);
        Assert.Single(Object.FindObjectsOfType<SceneTransfer>());

        Object.FindObjectOfType<LobbyManager>().networkPort = 0;
        string log = Logged("click Campaign Campaign.LoadCampaign", "click Campaign Campaign.StartLevel");
        // Loading the campaign and starting the level print exactly two "Game loaded" lines
        // between them.
        Assert.Equal(2, log.Split('\n').Count(l => l == "Game loaded"));
        Vector3i site = FoundCapital(List.ActivePlayer);
        GameObject city = World.GetInstance().hexes[site].WorldObject;
        // The batcher checked is found by a name built from the city object's grandparent's name,
        // and its combined objects must include the new city.
        Assert.Contains(city, GameObject.Find("StaticBatch" + city.transform.parent.parent.name + "Building").GetComponent<RuntimeMeshBatcher>().CombinedObjects);
        TestScene.Do("click Globals Globals.ResetDifficulty");
        Globals globals = Object.FindObjectOfType<Globals>();
        // ResetDifficulty brings DifficultyMod back to 1, the campaign seed and level number to
        // -1, and TotalAP to 0.
        Assert.Equal(new object[] { 1f, -1, -1, 0 }, new object[] { globals.DifficultyMod, globals.CampaignSeed, globals.CampaignLevelNum, globals.TotalAP });
        TestScene.Do("click ApplicationController ApplicationControl.Quit");
        Assert.True(Engine.QuitRequested);
    }
}
