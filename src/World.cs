using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using HoneyFramework;

/// <summary>
/// The hex map of a match, generated from a seed so that every client given the same seed builds
/// the same map. Land lies within LandRadius of the centre and sea fills the rest out to
/// MapRadius, so every land hex has all hexes within range 2 on the map.
/// </summary>
public class World : NetworkBehaviour
{
    public enum Status { Empty, Ready }

    public static World instance;

    public Status status = Status.Empty;
    public int WorldSeed;

    public Dictionary<Vector3i, Hex> hexes = new Dictionary<Vector3i, Hex>();
    public Dictionary<Vector3i, Hex> LandHexes = new Dictionary<Vector3i, Hex>();
    // Land hexes with at least one sea neighbour.
    public Dictionary<Vector3i, Hex> CoastalLandHexes = new Dictionary<Vector3i, Hex>();
    /// <summary>
    /// Start city sites with their scores, best last. Each site is scored when it is taken, by the
    /// land around it and its distance from the sites taken before, so the last few lie far apart.
    /// </summary>
    public List<KeyValuePair<int, Hex>> CityValues = new List<KeyValuePair<int, Hex>>();

    const int MapRadius = 13;
    const int LandRadius = 10;
    const int LandRegions = 24;
    const int SeaRegions = 10;
    // Terrain of the regions after the first four, as indices into TerrainDefinition.definitions
    // (0 plains, 1 forest, 2 hills, 3 mountains, 4 sea): mostly plains, now and then a lake.
    static readonly int[] RegionTerrain = { 0, 0, 0, 0, 0, 1, 1, 2, 2, 3, 4 };

    void Awake()
    {
        instance = this;
    }

    public static World GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// The map is flat, lying on the plane y = 0 that HexSelector turns taps into hexes on.
    /// </summary>
    public static float GetWorldHeightAt(Vector3 position)
    {
        return 0f;
    }

    /// <summary>
    /// Builds the map: every hex takes the terrain of the nearest region centre. The first four land
    /// regions are plains, forest, hills and mountains, so each land type appears; sea regions
    /// around the rim of the land fray the coast. A match builds its map once, so a second call
    /// finds it ready and does nothing.
    /// </summary>
    [ClientRpc]
    public void RpcClientGenerateWorld(int seed)
    {
        if (status == Status.Ready)
        {
            return;
        }
        WorldSeed = seed;
        System.Random rnd = new System.Random(seed);
        HexMarkers.instance = new HexMarkers();
        Roads.built.Clear();

        List<Vector3i> centres = new List<Vector3i>();
        List<int> terrain = new List<int>();
        for (int i = 0; i < LandRegions; i++)
        {
            centres.Add(RandomHex(rnd, LandRadius - 1));
            terrain.Add(i < 4 ? i : RegionTerrain[rnd.Next(RegionTerrain.Length)]);
        }
        while (terrain.Count < LandRegions + SeaRegions)
        {
            Vector3i centre = RandomHex(rnd, LandRadius + 2);
            if (Distance(centre, new Vector3i(0, 0, 0)) >= LandRadius - 2)
            {
                centres.Add(centre);
                terrain.Add(4);
            }
        }

        foreach (Vector3i pos in HexNeighbors.GetRange(new Vector3i(0, 0, 0), MapRadius))
        {
            int nearest = 0;
            for (int i = 1; i < centres.Count; i++)
            {
                if (pos.DistanceSquared(centres[i]) < pos.DistanceSquared(centres[nearest]))
                {
                    nearest = i;
                }
            }
            int type = Distance(pos, new Vector3i(0, 0, 0)) > LandRadius ? 4 : terrain[nearest];
            Hex hex = new Hex { position = pos, terrainType = TerrainDefinition.definitions[type] };
            hexes.Add(pos, hex);
            if (!hex.terrainType.source.seaType)
            {
                LandHexes.Add(pos, hex);
            }
        }
        foreach (Hex hex in LandHexes.Values)
        {
            foreach (Vector3i step in HexNeighbors.neighbours)
            {
                if (hexes.ContainsKey(hex.position + step) && hexes[hex.position + step].terrainType.source.seaType)
                {
                    CoastalLandHexes.Add(hex.position, hex);
                    break;
                }
            }
        }
        ScoreCitySites();
        status = Status.Ready;
        Debug.Log("World generated from seed " + seed + ": " + LandHexes.Count + " land hexes, " + CoastalLandHexes.Count + " on the coast");
    }

    /// <summary>
    /// What UNet's weaver puts in place of calls to RpcClientGenerateWorld: only the server sends
    /// it, and the host's own client runs it at once.
    /// </summary>
    public void CallRpcClientGenerateWorld(int seed)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcClientGenerateWorld called on client.");
            return;
        }
        RpcClientGenerateWorld(seed);
    }

    /// <summary>
    /// Orders the plains sites for start cities. A site is worth its land within range 2 (not
    /// mountains), plus 3 on the coast, plus 3 per step (up to 8) to the nearest site already
    /// taken; the best is taken each time, so the first taken ends up last.
    /// </summary>
    void ScoreCitySites()
    {
        List<Hex> sites = new List<Hex>();
        List<int> worth = new List<int>();
        List<int> spacing = new List<int>();
        foreach (Hex hex in LandHexes.Values)
        {
            if (hex.terrainType.source.typeList.Contains(MHTerrain.Type.Plains))
            {
                int value = CoastalLandHexes.ContainsKey(hex.position) ? 3 : 0;
                foreach (Vector3i pos in HexNeighbors.GetRange(hex.position, 2))
                {
                    if (LandHexes.ContainsKey(pos) && !hexes[pos].terrainType.source.typeList.Contains(MHTerrain.Type.Mountains))
                    {
                        value++;
                    }
                }
                sites.Add(hex);
                worth.Add(value);
                spacing.Add(8);
            }
        }
        while (sites.Count > 0)
        {
            int best = 0;
            for (int i = 1; i < sites.Count; i++)
            {
                if (worth[i] + 3 * spacing[i] > worth[best] + 3 * spacing[best])
                {
                    best = i;
                }
            }
            Hex taken = sites[best];
            CityValues.Insert(0, new KeyValuePair<int, Hex>(worth[best] + 3 * spacing[best], taken));
            sites.RemoveAt(best);
            worth.RemoveAt(best);
            spacing.RemoveAt(best);
            for (int i = 0; i < sites.Count; i++)
            {
                spacing[i] = Math.Min(spacing[i], Distance(sites[i].position, taken.position));
            }
        }
    }

    // A uniformly chosen hex within range of the centre.
    static Vector3i RandomHex(System.Random rnd, int range)
    {
        int x = rnd.Next(-range, range + 1);
        int y = rnd.Next(Math.Max(-range, -x - range), Math.Min(range, -x + range) + 1);
        return new Vector3i(x, y, -x - y);
    }

    // Number of steps between two hexes.
    static int Distance(Vector3i a, Vector3i b)
    {
        return (Math.Abs(a.x - b.x) + Math.Abs(a.y - b.y) + Math.Abs(a.z - b.z)) / 2;
    }
}
