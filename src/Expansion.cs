/*
 * A card that claims the unowned hexes around one of the caster's cities. Select lists controlled
 * city hexes that have at least one neighbour owned by the caster. AIEvaluate picks one at random
 * with a fixed score of 50. PlayOnTarget walks the neighbour offsets from the target and claims
 * each existing hex with no owner, updating borders and playing an effect for each. It then
 * charges the card's costs.
 */
using UnityEngine;
using HoneyFramework;
using System.Collections.Generic;

public class Expansion : CardTemplate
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
            TargetPosition.Add(ValidTargets[UnityEngine.Random.Range(0, ValidTargets.Count)].position);
            return 50;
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
            if (GetNumberOfOwnedNeighbours(hex.position, CastingPlayer.ID) > 0 && hex.HasCity)
            {
                ValidTargets.Add(hex);
                if (CastingPlayer.IsActive)
                {
                    HexMarkers.instance.SetMarkerType(hex.position, HexMarkers.Layer.Friendly, 0f, 4, UtilsColor.HSVToRGB(1f, 1f, 1f));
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
        foreach (Vector3i offset in HexNeighbors.neighbours)
        {
            Vector3i neighbourPosition = Position[0] + offset;
            // The key check skips neighbour positions that are not on the map.
            if (World.GetInstance().hexes.ContainsKey(neighbourPosition))
            {
                Hex neighbour = World.GetInstance().hexes[neighbourPosition];
                // Only unowned hexes are claimed. Hexes held by any player, the caster included,
                // are left as they are, so a city ringed by owned land gains nothing.
                if (neighbour.owner == -1)
                {
                    neighbour.owner = CastingPlayer.ID;
                    CastingPlayer.ControlledHexes.Add(neighbour.position, neighbour);
                    UpdateBorders(neighbour);
                    GameObject particles = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
                    particles.transform.position = HexCoordinates.HexToWorld3D(neighbour.position);
                    particles.GetComponent<ParticleSystem>().Play();
                }
            }
        }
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
