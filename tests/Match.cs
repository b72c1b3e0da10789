using System;
using System.Collections.Generic;
using System.Linq;
using HoneyFramework;
using UnityEngine;
using UnityStandardAssets.Network;
using Xunit;

/// <summary>
/// A match as a campaign level starts one (the lobby's host, its local AI players, the map from the level's seed),
/// and its players' moves: a card is given as cards give cards (Player.GiveCardToDiscard from the player's own
/// library), drawn into the hand and played through Player.PlayOnTarget.
/// </summary>
public static class Match
{
    public static PlayerManager List;
    public static Player Me { get { return List.Players[0]; } }
    public static Player Ai { get { return List.Players[1]; } }
    public static World Map { get { return World.GetInstance(); } }

    /// <summary>Seeds whose first, or second, Random.value is exactly 1, the top of its range.</summary>
    public const int FirstValueOne = 1077281552, SecondValueOne = 29210659;

    /// <summary>What Campaign.StartLevel does, on a free port; returns once the match runs, before the AIs' first move.</summary>
    public static void Start(int ais, int seed = 2000)
    {
        TestScene.Boot();
        LobbyManager lobby = UnityEngine.Object.FindObjectOfType<LobbyManager>();
        lobby.networkPort = 0;
        lobby.prematchCountdown = 0;
        lobby.StartHost();
        GameObject.Find("Globals").GetComponent<Globals>().CampaignSeed = seed;
        for (int i = 0; i < ais; i++)
        {
            lobby.AddLocalPlayer();
        }
        UnityEngine.Random.seed = seed;
        lobby.OnLobbyServerPlayersReady();
        Engine.Run(2f);
        Began();
    }

    /// <summary>The running match's players, and Random seeded for what the test does next.</summary>
    public static void Began()
    {
        List = UnityEngine.Object.FindObjectOfType<PlayerManager>();
        Assert.True(GameObject.Find("Globals").GetComponent<Globals>().GameRunning);
        UnityEngine.Random.seed = 1;
    }

    public static Hex At(Vector3i p)
    {
        return Map.hexes[p];
    }

    public static string S(Vector3i p)
    {
        return GameHost.Position(p);
    }

    public static int Distance(Vector3i a, Vector3i b)
    {
        return (Math.Abs(a.x - b.x) + Math.Abs(a.y - b.y) + Math.Abs(a.z - b.z)) / 2;
    }

    public static IEnumerable<Hex> Around(Vector3i p)
    {
        return HexNeighbors.neighbours.Where(d => Map.hexes.ContainsKey(p + d)).Select(d => Map.hexes[p + d]);
    }

    public static bool Is(Hex h, MHTerrain.Type type)
    {
        return h.terrainType.source.typeList.Contains(type);
    }

    /// <summary>The card as a building or a wonder stage gives it: a copy of the player's library card in the discard pile.</summary>
    public static CardTemplate Give(Player p, string name)
    {
        return p.GiveCardToDiscard(p.Library.transform.FindChild(name).gameObject).GetComponent<CardTemplate>();
    }

    public static CardTemplate Play(Player p, string name, params Vector3i[] targets)
    {
        return Play(p, Give(p, name), targets);
    }

    /// <summary>Gives the player the card and draws it into the hand.</summary>
    public static CardTemplate Take(Player p, string name)
    {
        return Draw(p, Give(p, name));
    }

    static CardTemplate Draw(Player p, CardTemplate card)
    {
        card.transform.SetSiblingIndex(0);
        p.Hand.GetComponent<PlayerHand>().DrawCard(p.Discard);
        return card;
    }

    /// <summary>
    /// Draws the card from the discard pile into the hand and plays it on the targets (the first one checked against
    /// its Select), or, with none, on those its AIEvaluate picks (a card that needs no target plays on none).
    /// </summary>
    public static CardTemplate Play(Player p, CardTemplate card, params Vector3i[] targets)
    {
        Draw(p, card);
        if (targets.Length > 0)
        {
            card.Select(p);
            Assert.Contains(At(targets[0]), card.ValidTargets);
        }
        else if (card.PlayType != 0)
        {
            Assert.True(card.AIEvaluate(p) >= 0, card.CardName + " finds no target");
            targets = card.TargetPosition.ToArray();
        }
        p.PlayOnTarget(card.gameObject, targets.ToList());
        Assert.False(p.PlayingCard);
        return card;
    }

    /// <summary>The best start city site (by Map.CityValues) that PlaceStartCity offers the player and that passes the test.</summary>
    public static Vector3i Site(Player p, Func<Hex, bool> test)
    {
        CardTemplate capital = p.Library.transform.FindChild("PlaceStartCity").GetComponent<CardTemplate>();
        capital.Select(p);
        return Map.CityValues.Select(v => v.Value).Reverse().First(h => capital.ValidTargets.Contains(h) && test(h)).position;
    }

    /// <summary>
    /// Every player's sets and the border markers as UpdateBorders keeps them: a player's inside border is its hexes
    /// beside another's or none, its outside border the others' hexes beside its own; each owned hex has a border
    /// marker in its owner's colour, the closed one (53) when all its neighbours share the owner.
    /// </summary>
    public static void AssertBorders()
    {
        Dictionary<Vector3i, HexMarkers.Marker> markers = HexMarkers.instance.markers[HexMarkers.Layer.Borders];
        foreach (Hex h in Map.hexes.Values)
        {
            foreach (Player p in List.Players)
            {
                bool mine = h.owner == p.ID;
                bool edge = Around(h.position).Any(n => (n.owner == p.ID) != mine);
                Assert.True(mine == p.ControlledHexes.ContainsKey(h.position), S(h.position) + " in " + p.Name + "'s hexes");
                Assert.True((mine && edge) == p.InsideBorderHexes.ContainsKey(h.position), S(h.position) + " inside " + p.Name + "'s border");
                Assert.True((!mine && edge) == p.OutsideBorderHexes.ContainsKey(h.position), S(h.position) + " outside " + p.Name + "'s border");
                Assert.Equal(mine && h.HasCity, p.Cities.ContainsKey(h.position));
                Assert.Equal(mine && h.HasRoad, p.Roads.ContainsKey(h.position));
                Assert.Equal(mine && h.HasBuilding, p.Buildings.ContainsKey(h.position));
            }
            HexMarkers.Marker marker;
            bool marked = markers.TryGetValue(h.position, out marker) && marker.type != 0;
            Assert.Equal(h.owner != -1, marked);
            if (marked)
            {
                Assert.Equal(List.Players[h.owner].PlayerColor, marker.color);
                Assert.Equal(Around(h.position).All(n => n.owner == h.owner), marker.type == 53);
            }
        }
    }
}
