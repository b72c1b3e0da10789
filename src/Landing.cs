/*
 * Card that takes one enemy hex on the coast. Select requires the caster to own at least one city
 * on a coastal land hex. It then marks every coastal land hex owned by another player the caster
 * is at war with, where MayBeConquered permits. PlayOnTarget transfers the first position to the
 * caster, updates borders, plays particles and charges the costs.
 */
using UnityEngine;
using System.Collections.Generic;
using Vector3i = HoneyFramework.Vector3i;

public class Landing : CardTemplate
{

    // Use this for initialization
    void Start () {
	
	}

    public override int AIEvaluate(Player CastingPlayer)
    {
        Select(CastingPlayer);
        TargetPosition.Clear();
        if (ValidTargets.Count > 0 && CastingPlayer.MilitaryPower >= ManpowerCost && CastingPlayer.Money >= GoldCost)
        {
            TargetPosition.Add(ValidTargets[Random.Range(0, ValidTargets.Count)].position);
            // A qualifying hex is picked at random, and the card scores a fixed 250.
            return 250;
        }
        return -1; //invalid
    }

    public override void Select(Player CastingPlayer)
    {
        //clear all previous markings
        if (CastingPlayer.IsActive)
        {
            WorldHexSelector.RemoveSelectionMarker();
        }
        ValidTargets.Clear();

        // The scan stops at the first coastal city. Without one, no target is listed and
        // AIEvaluate returns -1.
        bool hasAtLeast1Coast = false;
        foreach (var hex in CastingPlayer.Cities.Values)
        {
            if (World.GetInstance().CoastalLandHexes.ContainsKey(hex.position))
            {
                hasAtLeast1Coast = true;
                break;
            }
        }
        if (hasAtLeast1Coast)
        {
            // Targets may lie anywhere on the world's coastline, not only near the caster. Owner
            // -1 is excluded before AtWar is indexed by owner.
            foreach (var target in World.GetInstance().CoastalLandHexes.Values)
            {
                //can only hit enemyterritory
                if (target.owner != -1 && target.owner != CastingPlayer.ID && !target.terrainType.source.seaType && CastingPlayer.AtWar[target.owner] && MayBeConquered(target, CastingPlayer.ID))
                {
                    ValidTargets.Add(target);
                    if (CastingPlayer.IsActive)
                    {
                        HoneyFramework.HexMarkers.instance.SetMarkerType(target.position, HoneyFramework.HexMarkers.Layer.Friendly, 0, 4, UtilsColor.HSVToRGB(1f, 1f, 1f));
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
        var targetHex = World.GetInstance().hexes[Position[0]];

        // The owner field and ControlledHexes change together before UpdateBorders is called on
        // the hex.
        targetHex.owner = CastingPlayer.ID;
        CastingPlayer.ControlledHexes.Add(targetHex.position, targetHex);

        UpdateBorders(targetHex);

        var targetParticles = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
        targetParticles.transform.position = HoneyFramework.HexCoordinates.HexToWorld3D(targetHex.position);
        targetParticles.GetComponent<ParticleSystem>().Play();

        // Costs are charged after the hex is taken.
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
