/*
 * Tests the hex world and taps on it in a match. Generate builds a World on a fresh engine from a
 * seed. Terrain turns a map into a string, one letter per hex, so two maps compare as text.
 * MapTapTests starts a campaign level and reads the HUD's tile text after each tap.
 */
using System.Linq;
using HoneyFramework;
using UnityEngine;
using Xunit;

/// <summary>The hex world: a map generated from its seed, as the cards use it.</summary>
public class WorldTests
{
    static World Generate(int seed)
    {
        Engine.Reset();
        World world = new GameObject("World").AddComponent<World>();
        world.RpcClientGenerateWorld(seed);
        return world;
    }

    static string Terrain(World world)
    {
        // Hexes are ordered by x then y; for example hexes named Plains, Sea and Hills give "PSH".
        return string.Join("", world.hexes.OrderBy(h => h.Key.x).ThenBy(h => h.Key.y).Select(h => h.Value.terrainType.source.GetName()[0]));
    }

    [Fact]
    public void TheSameSeedGivesTheSameMap()
    {
        string first = Terrain(Generate(3000));
        World again = Generate(3000);
        Assert.Equal(World.Status.Ready, again.status);
        Assert.Equal(3000, again.WorldSeed);
        Assert.Equal(first, Terrain(again));
        Assert.NotEqual(first, Terrain(Generate(4000)));

        // Generating again on a world already built with 3000 leaves its map unchanged.
        again.RpcClientGenerateWorld(4000);
        Assert.Equal(first, Terrain(again));
    }

    [Fact]
    public void LandCoastAndCitySitesAreWhatTheCardsExpect()
    {
        World world = Generate(2000);
        Hex[] land = world.LandHexes.Values.ToArray();
        Assert.All(new[] { MHTerrain.Type.Plains, MHTerrain.Type.Hills, MHTerrain.Type.Forest, MHTerrain.Type.Mountains },
            type => Assert.Contains(land, h => h.terrainType.source.typeList.Contains(type)));
        Assert.Contains(world.hexes.Values, h => h.terrainType.source.seaType);
        Assert.All(land, h => Assert.False(h.terrainType.source.seaType));
        // Every hex within distance 2 of land exists, so land always has at least two rings of map
        // around it.
        Assert.All(land, h => Assert.All(HexNeighbors.GetRange(h.position, 2), p => Assert.True(world.hexes.ContainsKey(p))));
        // A land hex is in CoastalLandHexes exactly when one of its neighbours is sea.
        Assert.All(land, h => Assert.Equal(
            HexNeighbors.neighbours.Any(n => world.hexes[h.position + n].terrainType.source.seaType),
            world.CoastalLandHexes.ContainsKey(h.position)));
        // On a new map no land hex has an owner, a capital or a city; -1 marks none.
        Assert.All(land, h => Assert.True(h.owner == -1 && h.CapitalForPlayer == -1 && !h.HasCity));

        Assert.NotEmpty(world.CityValues);
        Assert.All(world.CityValues, site => Assert.Contains(MHTerrain.Type.Plains, site.Value.terrainType.source.typeList));
        Hex best = world.CityValues[world.CityValues.Count - 1].Value;
        Hex second = world.CityValues[world.CityValues.Count - 2].Value;
        // The last two city sites must lie at least 6 apart.
        Assert.True(Match.Distance(best.position, second.position) >= 6);
    }
}

/// <summary>A tap on the map in a running match, with no card selected.</summary>
public class MapTapTests
{
    static void Tap(Vector3i hex)
    {
        TestScene.Do("tap hex " + hex.x + " " + hex.y + " " + hex.z);
    }

    [Fact]
    public void ATapShowsTerrainOwnerAndWarOrPeaceAndATapOffTheMapDoesNothing()
    {
        TestScene.StartLevel();
        // Twenty-four seconds of play lets the match set up the players and the AI's capital.
        Engine.Run(24f);
        PlayerManager players = Object.FindObjectOfType<PlayerManager>();
        Player me = players.ActivePlayer, ai = players.Players[1];
        Hex aiCapital = ai.CapitalCity;
        // An unowned plains hex with no road, so its text is just "Plains\nNeutral".
        Hex plain = World.GetInstance().LandHexes.Values.First(h => h.owner == -1 && !h.HasRoad && h.terrainType.source.typeList.Contains(MHTerrain.Type.Plains));

        Tap(plain.position);
        Assert.Equal("Plains\nNeutral", TestScene.Text("HUD/TileInfo/Text"));
        // The capital's text is its terrain name without "_01", then City, Road and the owner's
        // name, then its peace or war state.
        string city = aiCapital.terrainType.source.GetName().Replace("_01", "") + "\nCity\nRoad\n" + ai.Name;
        Tap(aiCapital.position);
        Assert.Equal(city + "\nAt Peace", TestScene.Text("HUD/TileInfo/Text"));
        // Setting AtWar for the AI's ID turns "At Peace" into "At War".
        me.AtWar[ai.ID] = true;
        Tap(aiCapital.position);
        Assert.Equal(city + "\nAt War", TestScene.Text("HUD/TileInfo/Text"));

        // A tap off the map prints nothing and keeps the tile text and selected hex.
        Assert.Equal("", TestScene.Logged(() => Tap(new Vector3i(40, -20, -20))));
        Assert.Equal(city + "\nAt War", TestScene.Text("HUD/TileInfo/Text"));
        Assert.Same(aiCapital, Object.FindObjectOfType<HexSelector>().SelectedHex);
    }
}
