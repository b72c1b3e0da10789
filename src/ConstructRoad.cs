/*
 * A card that builds a road on one hex the caster controls. Select lists controlled hexes without
 * a road that either hold a city, or are land and not mountains and touch a road on a hex the
 * caster owns. AIEvaluate looks for a target in three passes. It first takes a city or a plains
 * hex outside city land, then a shuffled hex outside city land with few road neighbours, then one
 * random hex. PlayOnTarget sets the road, records the hex in the caster's Roads, and charges the
 * card's costs.
 */
using UnityEngine;
using HoneyFramework;
using System.Collections.Generic;

public class ConstructRoad : CardTemplate
{
    void Start()
    {
    }

    public override int AIEvaluate(Player CastingPlayer)
    {
        Select(CastingPlayer);
        TargetPosition.Clear();
        if (ValidTargets.Count > 0 && CastingPlayer.MilitaryPower >= ManpowerCost && CastingPlayer.Money >= GoldCost)
        {
            foreach (Hex hex in ValidTargets)
            {
                if (!hex.HasRoad && hex.HasCity)
                {
                    TargetPosition.Add(hex.position);
                    // The first city without a road, or plains hex outside city land, in list
                    // order ends the search at once with the top score of 1500.
                    return 1500;
                }
                if (!hex.HasRoad && hex.terrainType.source.typeList.Contains(MHTerrain.Type.Plains) && !hex.BelongsToCity)
                {
                    TargetPosition.Add(hex.position);
                    return 1500;
                }
            }
            MasterUtility.ShuffleList<Hex>(ValidTargets);
            foreach (Hex candidate in ValidTargets)
            {
                if (!candidate.HasRoad && !candidate.BelongsToCity)
                {
                    // The count starts at 1, not 0, so the divisor in the score below is never
                    // zero.
                    int roadNeighbours = 1;
                    foreach (Vector3i offset in HexNeighbors.neighbours)
                    {
                        Vector3i neighbourPosition = candidate.position + offset;
                        Hex neighbour = World.GetInstance().hexes[neighbourPosition];
                        if (neighbour.HasRoad)
                        {
                            roadNeighbours++;
                        }
                    }
                    // A count above 3 means the hex touches three or more roads, and such hexes
                    // are skipped.
                    if (roadNeighbours > 3)
                    {
                        continue;
                    }
                    TargetPosition.Add(candidate.position);
                    // Fewer road neighbours score higher. One road neighbour gives a count of 2
                    // and a score of 500; two give 3 and 333.
                    return 1000 / roadNeighbours;
                }
            }
            // Reached only when every target lies on city land or touches three or more roads. One
            // random target then gets a single try.
            int randomIndex = UnityEngine.Random.Range(0, ValidTargets.Count);
            int randomRoadNeighbours = 1;
            foreach (Vector3i offset in HexNeighbors.neighbours)
            {
                Vector3i neighbourPosition = ValidTargets[randomIndex].position + offset;
                Hex neighbour = World.GetInstance().hexes[neighbourPosition];
                if (neighbour.HasRoad)
                {
                    randomRoadNeighbours++;
                }
            }
            if (randomRoadNeighbours > 3)
            {
                // A crowded random pick ends the evaluation; no other target is tried.
                return -1;
            }
            TargetPosition.Add(ValidTargets[randomIndex].position);
            return 800;
        }
        return -1;
    }

    public override void Select(Player CastingPlayer)
    {
        if (CastingPlayer.IsActive)
        {
            WorldHexSelector.RemoveSelectionMarker();
        }
        ValidTargets.Clear();
        foreach (Hex hex in CastingPlayer.ControlledHexes.Values)
        {
            if (!hex.HasRoad)
            {
                if (hex.HasCity)
                {
                    ValidTargets.Add(hex);
                    if (CastingPlayer.IsActive)
                    {
                        HexMarkers.instance.SetMarkerType(hex.position, HexMarkers.Layer.Friendly, 0f, 4, UtilsColor.HSVToRGB(1f, 1f, 1f));
                    }
                }
                else if (!hex.terrainType.source.seaType && !hex.terrainType.source.typeList.Contains(MHTerrain.Type.Mountains))
                {
                    foreach (Vector3i offset in HexNeighbors.neighbours)
                    {
                        Hex neighbour = World.GetInstance().hexes[hex.position + offset];
                        // Only roads on hexes the caster owns count, so a new road must join the
                        // caster's existing network.
                        if (neighbour.HasRoad && neighbour.owner == CastingPlayer.ID)
                        {
                            ValidTargets.Add(hex);
                            if (CastingPlayer.IsActive)
                            {
                                HexMarkers.instance.SetMarkerType(hex.position, HexMarkers.Layer.Friendly, 0f, 4, UtilsColor.HSVToRGB(1f, 1f, 1f));
                            }
                            break;
                        }
                    }
                }
            }
        }
        if (CastingPlayer.IsActive)
        {
            base.Select(CastingPlayer);
        }
    }

    public override bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position)
    {
        Hex hex = World.GetInstance().hexes[Position[0]];
        Roads.SetRoad(Position[0], true);
        World.GetInstance().hexes[Position[0]].HasRoad = true;
        CastingPlayer.Roads.Add(hex.position, hex);
        UpdateBorders(hex);
        GameObject particles = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
        particles.transform.position = new Vector3(hex.GetWorldPosition().x, World.GetWorldHeightAt(HexCoordinates.HexToWorld3D(hex.position)), hex.GetWorldPosition().y);
        particles.GetComponent<ParticleSystem>().Play();
        CastingPlayer.NetworkActionPoints = CastingPlayer.ActionPoints - ActionPointCost;
        CastingPlayer.GiveMoney(-GoldCost);
        CastingPlayer.AddMilitaryPower(-ManpowerCost);
        if (PlaySound != null)
        {
            AudioSource.PlayClipAtPoint(PlaySound, Position[0]);
        }
        return true;
    }
}
