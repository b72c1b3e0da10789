/*
 * Plays the cards of every group through a full match set up by the statically imported Match
 * helpers, then checks the hexes, cities, roads, buildings, borders, resources and HUD texts that
 * result. Me and Ai are the match's players, At reads a hex, Play plays a card on a given target
 * or on one it picks, and AssertBorders checks the border markers against ownership. Give and Take
 * hand a card to a player, so a test can evaluate or step through it without playing it. Most
 * tests begin with Capital, which founds a player's capital. Where a card picks at random, the
 * test first fixes UnityEngine.Random.seed, or Map.WorldSeed, so the pick is the same on every
 * run.
 */
using System;
using System.Linq;
using HoneyFramework;
using UnityEngine;
using Xunit;
using static Match;

/// <summary>
/// Each group of cards played through Player.PlayOnTarget in a match on the map of seed 2000, with its effect on
/// the hexes, the borders and the players.
/// </summary>
public class CardTests
{
    /// <summary>
    /// The hex must hold a city object, since the City component is read from its WorldObject.
    /// </summary>
    static int Pop(Vector3i city)
    {
        return At(city).WorldObject.GetComponent<City>().Population;
    }

    /// <summary>
    /// Site finds a hex that passes test (any hex when test is null). PlaceStartCity is played on
    /// it, and the position is returned so the test can build around the capital.
    /// </summary>
    static Vector3i Capital(Player p, Func<Hex, bool> test = null)
    {
        Vector3i site = Site(p, test ?? (h => true));
        Play(p, "PlaceStartCity", site);
        return site;
    }

    [Fact]
    public void CitiesAreACapitalACityOnARoadAndAColonyOnTheCoast()
    {
        // Start(1) gives a match with Me and Ai only; Start(2), in a later test, adds a third
        // player.
        Start(1);
        // A coastal capital with land in a straight line to plains three steps away.
        Func<Vector3i, Vector3i> line = c => HexNeighbors.neighbours.FirstOrDefault(d =>
            new[] { c + d, c + d + d }.All(p => Map.LandHexes.ContainsKey(p) && !Is(At(p), MHTerrain.Type.Mountains))
            && Map.LandHexes.ContainsKey(c + d + d + d) && Is(At(c + d + d + d), MHTerrain.Type.Plains));
        // FirstOrDefault in line returns the zero vector when no direction fits, so a capital is
        // only accepted where such a line exists.
        Vector3i capital = Capital(Me, h => Map.CoastalLandHexes.ContainsKey(h.position) && line(h.position) != new Vector3i(0, 0, 0));
        Hex hex = At(capital);
        Assert.True(hex.HasCity && hex.HasRoad && hex.CapitalForPlayer == Me.ID && Me.CapitalCity == hex);
        // The capital gets 1000 people plus 2500 scaled by the nation's PopulationModifier and
        // truncated; with a modifier of 1.2 that is 1000 + 3000 = 4000.
        Assert.Equal(1000 + (int)(2500 * Me.PopulationModifier), Pop(capital));
        Assert.All(Around(capital), n => Assert.Equal(Me.ID, n.owner));
        Assert.All(HexNeighbors.GetRange(capital, 2), p => Assert.True(At(p).BelongsToCity));
        Assert.Equal(hex.WorldObject.name + " was founded!", TestScene.Text("HUD/GameMessage/Panel"));

        Play(Ai, "PlaceStartCity");
        // The AI's capital, together with its six neighbours, gives 7 controlled hexes.
        Assert.True(Ai.CapitalCity.HasCity && Ai.Cities.Count == 1 && Ai.ControlledHexes.Count == 7);
        AssertBorders();

        // Roads and settlers go out along the line one hex at a time: a road at c+d, settlers on
        // c+2d and a road there, then settlers on c+3d and a road there. With the capital's own
        // road, that makes the 4 roads checked below.
        Vector3i d = line(capital);
        Play(Me, "ConstructRoad", capital + d);
        Play(Me, "Settlers", capital + d + d);
        Play(Me, "ConstructRoad", capital + d + d);
        Play(Me, "Settlers", capital + d + d + d);
        Play(Me, "ConstructRoad", capital + d + d + d);
        float money = Me.Money, power = Me.MilitaryPower;
        CardTemplate found = Play(Me, "FoundCity", capital + d + d + d);
        Assert.Equal(money - found.GoldCost, Me.Money);
        Assert.Equal(power - found.ManpowerCost, Me.MilitaryPower);
        Assert.Equal(4, Me.Roads.Count);
        // The new city's population is the card's manpower cost scaled by PopulationModifier and
        // truncated.
        Assert.Equal((int)(found.ManpowerCost * Me.PopulationModifier), Pop(capital + d + d + d));
        Assert.False(At(capital + d + d + d).WorldObject.GetComponent<City>().IsCapital);

        Me.AddMilitaryPower(500);
        // The colony goes on a coastal hex that the player already holds, with a road.
        CardTemplate colony = Give(Me, "Colony");
        Assert.True(colony.AIEvaluate(Me) >= 0);
        // The hex the colony would target is given to the player by hand, with a road.
        // UpdateBorders brings the border markers into line with the new owner, which keeps
        // AssertBorders valid.
        Hex coast = At(colony.TargetPosition[0]);
        coast.owner = Me.ID;
        coast.HasRoad = true;
        colony.UpdateBorders(coast);
        Play(Me, colony, coast.position);
        Assert.True(coast.HasCity && coast.HasRoad && Around(coast.position).Any(n => n.terrainType.source.seaType));
        // The capital, the city founded above and the colony.
        Assert.Equal(3, Me.Cities.Count);
        AssertBorders();
    }

    [Fact]
    public void ExpansionCardsTakeNeutralLandClaimAPeacefulNeighboursHexAndScorchedEarthGivesUpABorderHex()
    {
        Start(1);
        Vector3i capital = Capital(Me);
        // The AI's capital is three steps away, so the two players' first rings of hexes touch and
        // Claim has a neighbour's hex to take.
        Capital(Ai, h => Distance(h.position, capital) == 3);
        Vector3i scorched = Around(capital).First(n => !n.terrainType.source.seaType).position;
        Play(Me, "ScorchedEarth", scorched);
        // Scorched Earth leaves the hex neutral (-1), with a border marker of type 0.
        Assert.Equal(-1, At(scorched).owner);
        Assert.Equal(0, HexMarkers.instance.markers[HexMarkers.Layer.Borders][scorched].type);
        AssertBorders();
        // With Random.value at exactly 1, the pick stays inside the list of targets.
        UnityEngine.Random.seed = FirstValueOne;
        Assert.Equal(50, Give(Me, "Expansion").AIEvaluate(Me));
        UnityEngine.Random.seed = 1;
        // Expansion from the capital is expected to take back the hex that was given up.
        Play(Me, "Expansion", capital);
        Assert.Equal(Me.ID, At(scorched).owner);

        foreach (string card in new[] { "Settlers", "LandGrab" })
        {
            int before = Me.ControlledHexes.Count;
            Vector3i taken = Play(Me, card).TargetPosition[0];
            // Settlers and LandGrab each add exactly one hex, and it goes to the caster.
            Assert.Equal(new[] { Me.ID, before + 1 }, new[] { At(taken).owner, Me.ControlledHexes.Count });
        }
        foreach (string card in new[] { "Colonization", "Pioneers" })
        {
            int free = Me.OutsideBorderHexes.Values.Count(h => h.owner == -1 && !h.terrainType.source.seaType);
            int before = Me.ControlledHexes.Count;
            float power = Me.MilitaryPower;
            CardTemplate played = Play(Me, card);
            // After the base cost, each hex costs ManpowerCostPerTarget, and integer division
            // rounds down. With 1000 manpower, a cost of 100 and 150 per target, the card takes
            // 900 / 150 = 6 hexes, capped at the number of free neutral land hexes.
            int taken = Math.Min(free, (int)(power - played.ManpowerCost) / played.ManpowerCostPerTarget);
            Assert.Equal(before + taken, Me.ControlledHexes.Count);
            Assert.Equal(power - played.ManpowerCost - taken * played.ManpowerCostPerTarget, Me.MilitaryPower);
            // Manpower is topped up so that the next card starts with enough.
            Me.AddMilitaryPower(1000);
        }
        Vector3i claimed = Play(Me, "Claim").TargetPosition[0];
        // Claim takes a hex from the AI while the two players stay at peace.
        Assert.True(At(claimed).owner == Me.ID && !Ai.ControlledHexes.ContainsKey(claimed) && !Me.AtWar[Ai.ID]);
        AssertBorders();
    }

    /// <summary>
    /// The kind of hex Blitzkrieg is expected to sweep: neutral land with no city or fort.
    /// </summary>
    static bool Free(Hex h)
    {
        return h.owner == -1 && !h.terrainType.source.seaType && !h.HasCity && !h.HasFort;
    }

    [Fact]
    public void ConquestTakesTheLandOfAPlayerAtWarUntilHisCapitalFallsAndHeIsDefeated()
    {
        Start(1);
        Vector3i capital = Capital(Me, h => Map.CoastalLandHexes.ContainsKey(h.position));
        Capital(Ai, h => Distance(h.position, capital) == 3 && Map.CoastalLandHexes.ContainsKey(h.position));
        // At peace, Blitzkrieg passes over a neighbour of a player at peace and sweeps on to the neutral land after it.
        Func<Vector3i, int> peace = p => Array.FindIndex(HexNeighbors.neighbours, d => Map.hexes.ContainsKey(p + d) && At(p + d).owner == Me.ID);
        // Picks an AI hex that borders Me and has a free hex in a later direction. after then
        // collects every free hex in the directions after that one.
        Vector3i from = Ai.ControlledHexes.Keys.First(p => peace(p) >= 0 && HexNeighbors.neighbours.Skip(peace(p) + 1).Any(d => Map.hexes.ContainsKey(p + d) && Free(At(p + d))));
        Hex[] after = HexNeighbors.neighbours.Skip(peace(from) + 1).Where(d => Map.hexes.ContainsKey(from + d)).Select(d => At(from + d)).Where(Free).ToArray();
        Hex held = At(from + HexNeighbors.neighbours[peace(from)]);
        Play(Ai, "Blitzkrieg", from);
        Assert.True(held.owner == Me.ID && after.All(h => h.owner == Ai.ID));

        // Both players colonize with extra manpower, so their lands grow before the war.
        foreach (Player p in List.Players)
        {
            p.AddMilitaryPower(1000);
            Play(p, "Colonization");
        }
        // War is declared by targeting the first land hex next to Me's capital.
        Play(Ai, "DeclareWar", capital + HexNeighbors.neighbours.First(d => !At(capital + d).terrainType.source.seaType));
        Assert.True(Me.AtWar[Ai.ID] && Ai.AtWar[Me.ID]);
        Assert.Equal(Ai.Name + " has declared war on " + Me.Name + "!", TestScene.Text("HUD/GameMessage/Panel"));
        // Feint's two picks, and HumanWave's shuffle (seeded with the world seed and the list's length), stay inside
        // their lists when Random.value is exactly 1.
        foreach (int seed in new[] { FirstValueOne, SecondValueOne })
        {
            UnityEngine.Random.seed = seed;
            Assert.Equal(300, Give(Ai, "Feint").AIEvaluate(Ai));
        }
        CardTemplate wave = Give(Ai, "HumanWave");
        wave.Select(Ai);
        int worldSeed = Map.WorldSeed;
        // WorldSeed is set so that it plus the number of targets equals FirstValueOne, the sum
        // HumanWave seeds its shuffle with. The real seed is put back afterwards.
        Map.WorldSeed = FirstValueOne - wave.ValidTargets.Count;
        Assert.True(wave.AIEvaluate(Ai) > 0);
        Map.WorldSeed = worldSeed;
        foreach (string card in new[] { "Strike", "Assault", "Feint", "Attack", "Landing", "Breakthrough", "Offensive" })
        {
            Ai.AddMilitaryPower(1000);
            CardTemplate played = Play(Ai, card);
            // For Breakthrough, every land hex around its target that has no city or fort must now
            // be the AI's; for the other cards, each target hex must be.
            Assert.All(card == "Breakthrough" ? Around(played.TargetPosition[0]).Where(h => !h.HasCity && !h.HasFort && !h.terrainType.source.seaType)
                : played.TargetPosition.Select(At), h => Assert.Equal(Ai.ID, h.owner));
            AssertBorders();
        }
        // Up to ten Human Waves, each with 3000 more manpower, are played until the capital falls;
        // the assertion after the loop catches the case where it never does.
        for (int i = 0; i < 10 && At(capital).owner != Ai.ID; i++)
        {
            Ai.AddMilitaryPower(3000);
            Play(Ai, "HumanWave");
        }
        Assert.True(Me.HasLostCapital && Me.Cities.Count == 0 && Ai.ControlledCapitals.Contains(Me));
        Assert.Same(Ai, At(capital).WorldObject.GetComponent<City>().Owner);
        // Annex is expected to take every hex Me still holds.
        Play(Ai, "Annex");
        Assert.Empty(Me.ControlledHexes);
        AssertBorders();

        // A second of engine time lets the defeat screen fill in its texts.
        Engine.Run(1f);
        Assert.True(Me.IsDefeated && Ai.IsVictorious);
        Assert.Equal(new[] { "+300", "+50", "Your glorious nation was defeated!\nAt the end you controlled no cities" },
            new[] { "DefeatExpGain", "DefeatGoldGain", "DefeatText" }.Select(t => TestScene.Text("DefeatScreen/Panel/" + t)));
        // A wonder completed later does not defeat him (nor reward him) a second time.
        Ai.Money = 5000;
        // The Wonder and then Victory are played; the defeat text must still be the first
        // defeat's.
        Play(Ai, "Wonder");
        Play(Ai, "Victory");
        Engine.Run(1f);
        Assert.EndsWith("no cities", TestScene.Text("DefeatScreen/Panel/DefeatText"));
    }

    [Fact]
    public void BuildingsGoUpBesideCitiesAndGiveTheirCardsRoadsAndFortsOnOwnLandAndPillageTakesThemDown()
    {
        Start(1);
        Func<Hex, bool> plain = h => Is(h, MHTerrain.Type.Plains) && !Is(h, MHTerrain.Type.Forest);
        // The capital needs a forest neighbour, a coastal plain neighbour that is not forest, and
        // at least four neighbours that are plains or hills.
        Vector3i capital = Capital(Me, h => Around(h.position).Any(n => Is(n, MHTerrain.Type.Forest))
            && Around(h.position).Any(n => plain(n) && Map.CoastalLandHexes.ContainsKey(n.position))
            && Around(h.position).Count(n => plain(n) || Is(n, MHTerrain.Type.Hills)) >= 4);
        // The parity of the squared distance from the origin picks between the two cards that
        // Fishery and Farm give: a hex at squared distance 4 gives Fish or Chicken, one at 3 gives
        // Shellfish or Cheese.
        Func<Hex, bool> even = h => h.position.DistanceSquared(new Vector3i(0, 0, 0)) % 2 == 0;
        var gifts = new (string card, Func<Hex, string[]> gift)[]
        {
            ("Woodcutter", h => new[] { "Wood" }), ("Fishery", h => new[] { even(h) ? "Fish" : "Shellfish" }),
            ("Farm", h => new[] { even(h) ? "Chicken" : "Cheese" }), ("Church", h => new[] { "Blessing" }), ("Cathedral", h => new[] { "Blessing", "Blessing" }),
        };
        UnityEngine.Random.seed = FirstValueOne;
        // Under this seed, the AI values Farm at 500.
        Assert.Equal(500, Give(Me, "Farm").AIEvaluate(Me));
        foreach (var (card, gift) in gifts)
        {
            // Money is reset each time round, so the cost is checked from a known sum.
            Me.Money = 2000;
            CardTemplate played = Play(Me, card);
            Hex h = At(played.TargetPosition[0]);
            // The building object is named after the card and sits two levels under a Chunk
            // object.
            Assert.True(h.HasBuilding && h.WorldObject.name.StartsWith(card) && h.WorldObject.transform.parent.parent.name.StartsWith("Chunk"));
            Assert.Equal(2000 - played.GoldCost, Me.Money);
            Assert.Equal(gift(h), h.ConnectedCards.Select(c => c.name));
            Assert.All(h.ConnectedCards, c => Assert.Equal(c.name, c.transform.FindChild("Visual/Card/Canvas/Name").GetComponent<UnityEngine.UI.Text>().text));
            // The cards a building gives go to the player's discard pile, and each card's visual
            // shows its name.
            Assert.All(h.ConnectedCards, c => Assert.Same(Me.Discard.transform, c.transform.parent));
        }
        // With no points stored, Blessing is expected to restore ActionPoints to MaxActionPoints.
        Me.NetworkActionPoints = 0;
        Play(Me, Me.Discard.transform.FindChild("Blessing").GetComponent<CardTemplate>());
        Assert.Equal(Me.MaxActionPoints, Me.ActionPoints);

        Hex farm = Me.Buildings.Values.First(h => h.WorldObject.name.StartsWith("Farm"));
        Play(Me, "ConstructRoad", farm.position);
        Assert.True(farm.HasRoad && Roads.built.Contains(farm.position));
        Play(Me, "Colonization");
        CardTemplate fort = Give(Me, "Fort");
        // Select fills ValidTargets, and the Fort goes on the first of them.
        fort.Select(Me);
        Hex keep = fort.ValidTargets[0];
        Play(Me, fort, keep.position);
        Me.Money = Me.MilitaryPower = 5000;
        Hex fortress = At(Play(Me, "Fortress").TargetPosition[0]);
        // The Fortress's hex must keep its fort and carry a single Wood card.
        Assert.True(keep.HasFort && fortress.HasFortress && fortress.HasFort && fortress.ConnectedCards.Single().name == "Wood");
        AssertBorders();

        float before = Me.Money;
        GameObject barn = farm.WorldObject;
        Play(Me, "Pillage", farm.position);
        // One frame passes, so the destroyed building object tests false.
        Engine.Frame();
        Assert.True(!farm.HasRoad && !farm.HasBuilding && !barn && !Roads.built.Contains(farm.position));
        // Pillage is expected to give 10 and then 100 gold, each scaled by GoldModifier, checked
        // to two decimals.
        Assert.Equal(before + 10 * Me.GoldModifier + 100 * Me.GoldModifier, Me.Money, 2);
        AssertBorders();
    }

    /// <summary>Plays the card and checks its gains: gold (times the gold modifier) less its gold cost, manpower less its manpower cost, and the population of the city it is played on.</summary>
    static void Gain(Vector3i city, string card, float gold, float power, int people = 0)
    {
        float money = Me.Money, military = Me.MilitaryPower;
        int pop = Pop(city);
        CardTemplate played = Play(Me, card);
        // Only gold that is gained is scaled by GoldModifier; a loss is taken as it stands.
        Assert.Equal(money + gold * (gold > 0 ? Me.GoldModifier : 1) - played.GoldCost, Me.Money, 2);
        Assert.Equal(military + power - played.ManpowerCost, Me.MilitaryPower, 2);
        // Gained people are scaled and truncated, while lost people are not: with a modifier of
        // 1.1, 500 becomes 550, but -500 stays -500.
        Assert.Equal(pop + (people > 0 ? (int)(people * Me.PopulationModifier) : people), Pop(city));
        // The HUD shows the money truncated to a whole number.
        Assert.Equal(((int)Me.Money).ToString(), TestScene.Text("HUD/Money"));
    }

    [Fact]
    public void EconomyCardsBringGoldAndPopulationCardsPeople()
    {
        Start(1);
        Vector3i capital = Capital(Me, h => Map.CoastalLandHexes.ContainsKey(h.position));
        Gain(capital, "Levy", 100, 0);
        Gain(capital, "Crystals", 500, 0);
        Gain(capital, "Wood", 500, 0);
        Gain(capital, "SlaveTrade", 500, 0);
        // Each argument is worked out before Gain plays the card, so Investment is expected to
        // give a twentieth of the money held before it.
        Gain(capital, "Investment", Me.Money / 20, 0);
        Gain(capital, "LandTax", 20 * Me.ControlledHexes.Count, 0);
        Gain(capital, "Caravans", 30 * Me.Roads.Count, 0);
        Gain(capital, "CollectTaxes", Pop(capital) / 10, 0);
        Gain(capital, "Merchants", 250, 0);
        Gain(capital, "Convoys", 250, 0, 100);
        Gain(capital, "FoodChicken", 0, 0, 500);
        Gain(capital, "FoodCheese", 0, 0, 500);
        Gain(capital, "Fish", 0, 0, 500);
        Gain(capital, "Fish2", 0, 0, 250);
        Gain(capital, "Growth", 0, 0, Pop(capital) / 10);
        Gain(capital, "Migration", 0, 0, 200);
    }

    [Fact]
    public void WarCardsRaiseTroopsDeclareWarAndGiftsGoOnlyToPlayersAtPeace()
    {
        Start(1);
        Vector3i capital = Capital(Me);
        Capital(Ai);
        Gain(capital, "Draft", 0, 20 * Me.ControlledHexes.Count);
        Gain(capital, "Mercenaries", 0, 500);
        Gain(capital, "Volunteers", 0, 100);
        // Recruitment and Mobilization turn people into troops, one for one.
        Gain(capital, "Recruitment", 0, 500, -500);
        Gain(capital, "Mobilization", 0, 200, -200);
        // A city of less than 100 people gives no troops.
        At(capital).WorldObject.GetComponent<City>().SetPopulation(50);
        Gain(capital, "Mobilization", 0, 0);

        float theirs = Ai.Money;
        // A single point: after Gift, ActionPoints must be 0.
        Me.NetworkActionPoints = 1;
        // At peace Human Wave has no target, and a tap on a hex plays nothing.
        CardTemplate wave = Take(Me, "HumanWave");
        wave.Play(Me);
        Assert.Empty(wave.ValidTargets);
        float troops = Me.MilitaryPower;
        // Tapping must leave the troops and the centre hex's owner as they were.
        sbyte centre = At(new Vector3i(0, 0, 0)).owner;
        wave.OnTargetSelect(Me);
        Assert.Equal(new object[] { troops, centre }, new object[] { Me.MilitaryPower, At(new Vector3i(0, 0, 0)).owner });

        Gain(capital, "Gift", 0, 0);
        // Gift sends 200 gold, scaled by the receiver's GoldModifier, to the AI.
        Assert.Equal(theirs + 200 * Ai.GoldModifier, Ai.Money, 2);
        Assert.Equal(0, Me.ActionPoints);
        Play(Me, "DeclareWar", Ai.CapitalCity.position);
        Assert.True(Me.AtWar[Ai.ID] && Ai.AtWar[Me.ID] && Me.IsAtWar());
        // At war, Gift has no valid target.
        CardTemplate gift = Give(Me, "Gift");
        gift.Select(Me);
        Assert.Empty(gift.ValidTargets);
    }

    [Fact]
    public void SprintDrawsUpToTheHandLimitAndCreateLakeNeverPlays()
    {
        Start(1);
        Capital(Me);
        Engine.Run(0.3f);
        Transform hand = Me.Hand.transform;
        // Cards go back to the deck until two are left in the hand.
        while (hand.childCount > 2)
        {
            hand.GetChild(0).SetParent(Me.Deck.transform);
        }
        // The hand holds the Sprint card itself while it draws: it draws three at most, and fills
        // the hand to its limit once Sprint has left.
        Play(Me, "Sprint");
        Assert.Equal(2 + 1 + 3, hand.childCount);
        // The engine runs on, so Sprint can leave the hand before the next one is played.
        Engine.Run(0.3f);
        Play(Me, "Sprint");
        Engine.Run(0.3f);
        Assert.Equal(Me.MaxCardsOnHand, hand.childCount);

        int points = Me.ActionPoints;
        float money = Me.Money, power = Me.MilitaryPower;
        CardTemplate lake = Take(Me, "CreateLake");
        lake.Play(Me);
        Assert.Empty(lake.ValidTargets);
        // The capital is selected and tapped, but CreateLake must still not play there, even on a
        // direct PlayOnTarget.
        UnityEngine.Object.FindObjectOfType<HexSelector>().SelectedHexPosition = Me.CapitalCity.position;
        lake.OnTargetSelect(Me);
        Assert.False(lake.IsPlayed);
        Assert.False(lake.PlayOnTarget(Me, new System.Collections.Generic.List<Vector3i> { Me.CapitalCity.position }));
        // CreateLake costs nothing, is valued at -1 by the AI, and leaves the points, money and
        // manpower unchanged.
        Assert.Equal(new object[] { 0, 0, 0, -1, points, money, power },
            new object[] { lake.ActionPointCost, lake.GoldCost, lake.ManpowerCost, lake.AIEvaluate(Me), Me.ActionPoints, Me.Money, Me.MilitaryPower });
    }

    [Fact]
    public void TheFourthWonderStageAndVictoryWinTheCampaignLevelWhichSavesItsStarsAndOpensTheNext()
    {
        // StartLevel returns the path of the save store that is checked after the victory.
        string store = TestScene.StartLevel();
        Campaign campaign = Resources.FindObjectsOfTypeAll<Campaign>()[0];
        Began();
        Capital(Me);
        Capital(Ai);
        Me.Money = 5000;
        Play(Me, "Wonder");
        Hex wonder = Me.WonderLocation;
        Assert.True(wonder.HasWonder && wonder.HasBuilding && wonder.owner == Me.ID && Me.Buildings.ContainsKey(wonder.position));
        // The wonder grows by 0.25 per stage: stage 1 is 0.25 and stage 4 is 1.0.
        Assert.Equal(0.25f, wonder.WorldObject.transform.localScale.x);
        string[] stages = { "Wonder II", "Wonder III", "Wonder IV" };
        for (int i = 0; i < stages.Length; i++)
        {
            // Each stage card is taken from the discard pile, which is where the previous stage is
            // expected to leave it.
            Play(Me, Me.Discard.transform.FindChild(stages[i]).GetComponent<CardTemplate>());
            Assert.Equal(new[] { i + 2f, 0.25f * (i + 2) }, new[] { Me.WonderLevel, wonder.WorldObject.transform.localScale.x });
        }
        Assert.Equal(Me.Name + " has completed a wonder! Victory is near.", TestScene.Text("HUD/GameMessage/Panel"));
        Play(Me, Me.Discard.transform.FindChild("Victory").GetComponent<CardTemplate>());
        Assert.True(Me.IsVictorious && Ai.IsDefeated);
        Engine.Run(1f);
        Assert.Equal(new[] { "+1000", "+100", "Your glorious nation was victorious!\nYour wonder has been completed" },
            new[] { "VictoryExpGain", "VictoryGoldGain", "VictoryText" }.Select(t => TestScene.Text("VictoryScreen/Panel/" + t)));
        // The store records one game won.
        Assert.Contains("\"GAMES_WON\": 1", System.IO.File.ReadAllText(store));
        // Reloading the campaign must show the won level's extra star and open Level2.
        campaign.LoadCampaign();
        Engine.Run(0.5f);
        Assert.True(campaign.transform.FindChild("Level1/Stars/StarExtra2").gameObject.activeSelf);
        Assert.True(campaign.transform.FindChild("Level2/Stars/Active").gameObject.activeSelf);
    }

    static void RunAI(Player p)
    {
        // Runs the AI's private RunAI once through reflection, so a test can step it without
        // running the game loop.
        typeof(Player).GetMethod("RunAI", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(p, null);
    }

    static void Hand(Player p, params string[] cards)
    {
        // The hand is emptied into the deck first, so the hand holds exactly the cards listed.
        while (p.Hand.transform.childCount > 0)
        {
            p.Hand.transform.GetChild(0).SetParent(p.Deck.transform);
        }
        Array.ForEach(cards, c => Take(p, c));
    }

    [Fact]
    public void TheAIStoresWarCardsInPeaceDestroysPeaceCardsInWarDrawsAndPlaysItsBestCard()
    {
        Start(1);
        Capital(Me);
        // Without a city a draw brings no card: the AI founds its capital rather than pay for one.
        Ai.NetworkActionPoints = 10;
        Hand(Ai, "PlaceStartCity");
        RunAI(Ai);
        Assert.Single(Ai.Cities);
        Ai.NetworkActionPoints = 10;
        Hand(Ai, "Attack", "Gift", "Crystals", "Levy", "Settlers", "Draft");
        RunAI(Ai);
        // At peace the war card is stored, and the hand below its limit draws a card per city.
        Assert.Equal("Attack", Ai.Reserves.transform.GetChild(0).name);
        // With one city, the AI draws once, filling the hand to MaxCardsOnHand, and pays CardCost
        // from its ten points.
        Assert.Equal(new[] { Ai.MaxCardsOnHand, 10 - Ai.CardCost }, new[] { Ai.Hand.transform.childCount, Ai.ActionPoints });

        // A full hand plays its best card: Crystals (2500) over Gift (1001), Levy (750), Draft and Settlers.
        Hand(Ai, "Gift", "Crystals", "Levy", "Settlers", "Draft", "CreateLake");
        float money = Ai.Money;
        RunAI(Ai);
        // Crystals gives 500 gold, scaled by GoldModifier.
        Assert.Equal(money + 500 * Ai.GoldModifier, Ai.Money);
        Assert.NotNull(Ai.Discard.transform.FindChild("Crystals"));

        Play(Me, "DeclareWar", Ai.CapitalCity.position);
        // At war the peace card goes, and with the hand still full the best card is played (Levy), then the
        // reserves are drawn from.
        Hand(Ai, "Gift", "Levy", "Settlers", "Draft", "CreateLake", "Sprint");
        int points = Ai.ActionPoints;
        RunAI(Ai);
        // A frame passes so the destroyed Gift card is gone from the hand.
        Engine.Frame();
        Assert.Null(Ai.Hand.transform.FindChild("Gift"));
        Assert.Null(Ai.Hand.transform.FindChild("Levy"));
        // The second run draws the stored Attack back into the hand.
        RunAI(Ai);
        Assert.NotNull(Ai.Hand.transform.FindChild("Attack"));
        Assert.Equal(points - 2, Ai.ActionPoints);
    }

    [Fact]
    public void TheAIDeclaresWarOnItsWeakestRivalAtPeaceAndACapitalTakenOnIsHeldByItsLastConqueror()
    {
        Start(2);
        Player third = List.Players[2];
        foreach (Player p in List.Players)
        {
            Capital(p);
        }
        // Me has the fewest troops, but with the wonder rule Ai counts as 1000 - 1000 = 0, so
        // third's first war goes to Ai and its second to Me.
        Me.MilitaryPower = 400;
        Ai.MilitaryPower = 1000;
        third.MilitaryPower = 5000;
        // Two wonder stages ahead of the caster, Ai counts as 1000 weaker than its troops.
        Ai.NetworkWonderLevel = 2;
        Play(third, "DeclareWar");
        Assert.True(third.AtWar[Ai.ID] && !third.AtWar[Me.ID]);
        Play(third, "DeclareWar");
        Assert.True(third.AtWar[Me.ID]);

        // A capital taken on from its first conqueror is held by the second alone.
        Hex capital = Me.CapitalCity;
        CardTemplate strike = Give(third, "Strike");
        foreach (Player p in new[] { Ai, third })
        {
            // The capital passes to Ai and then to third, with UpdateBorders after each change of
            // owner.
            capital.owner = p.ID;
            strike.UpdateBorders(capital);
        }
        Assert.True(third.ControlledCapitals.Contains(Me) && !Ai.ControlledCapitals.Contains(Me));
    }

    [Fact]
    public void AnAIMatchPlaysOnByItselfToAWinner()
    {
        Start(1);
        Capital(Me);
        // A point every half second (ten in the campaign), so that only the AI's own pace holds it back.
        UnityEngine.Object.FindObjectOfType<GameManager>().ActionPointPeriod = 0.5f;
        // At most 90 runs of ten seconds each, stopping as soon as the AI wins.
        for (int i = 0; i < 90 && !Ai.IsVictorious; i++)
        {
            Engine.Run(10);
        }
        // After the win the AI must not be left mid-card or with negative points.
        Assert.True(Ai.IsVictorious && Me.IsDefeated && !Ai.PlayingCard && Ai.ActionPoints >= 0);
        Assert.Equal("+300", TestScene.Text("DefeatScreen/Panel/DefeatExpGain"));
    }
}
