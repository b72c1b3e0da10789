/*
 * Card that conquers several enemy land hexes along the caster's border in one play. Select keeps
 * non-sea hexes owned by another player the caster is at war with, where MayBeConquered allows it.
 * AIEvaluate queues all of them in random order. PlayOnTarget charges the base cost, then spends
 * ManpowerCostPerTarget on each hex and stops once manpower runs short.
 */
using UnityEngine;
using System.Collections.Generic;
using Vector3i = HoneyFramework.Vector3i;

public class HumanWave : CardTemplate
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
            foreach (HoneyFramework.Hex target in ValidTargets)
            {
                TargetPosition.Add(target.position);
            }

            // The order matters because PlayOnTarget stops at the first hex it cannot pay for, so
            // the shuffle decides which hexes get taken.
            MasterUtility.ShuffleList<Vector3i>(TargetPosition);

            // Scores 30 per hex that current manpower can pay for, capped at the number of
            // targets. For example, 5 targets with 300 manpower at 100 each gives min(5, 3) * 30 =
            // 90.
            return ((int)Mathf.Min(ValidTargets.Count, CastingPlayer.MilitaryPower  / ManpowerCostPerTarget)) * 30;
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

        foreach (var target in CastingPlayer.OutsideBorderHexes.Values)
        {
            // Owner -1 is ruled out before AtWar is indexed by the owner's ID, so that index is
            // never -1.
            if (!target.terrainType.source.seaType && target.owner != CastingPlayer.ID  && target.owner != -1 && CastingPlayer.AtWar[target.owner] && MayBeConquered(target, CastingPlayer.ID))
            {
                ValidTargets.Add(target);
                if (CastingPlayer.IsActive)
                {
                    HoneyFramework.HexMarkers.instance.SetMarkerType(target.position, HoneyFramework.HexMarkers.Layer.Friendly, 0, 5, UtilsColor.HSVToRGB(1f, 1f, 1f));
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
        // The flat costs are paid before the loop, so each per-target check sees the manpower left
        // after ManpowerCost.
        CastingPlayer.NetworkActionPoints = CastingPlayer.ActionPoints - ActionPointCost;
        CastingPlayer.GiveMoney(-GoldCost);
        CastingPlayer.AddMilitaryPower(-ManpowerCost);
        foreach (Vector3i p in Position)
        {
            if (CastingPlayer.MilitaryPower >= ManpowerCostPerTarget)
            {

                var targetHex = World.GetInstance().hexes[p];

                CastingPlayer.AddMilitaryPower(-ManpowerCostPerTarget);

                targetHex.owner = CastingPlayer.ID;
                CastingPlayer.ControlledHexes.Add(targetHex.position, targetHex);

                UpdateBorders(targetHex);

                var targetParticles = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
                targetParticles.transform.position = HoneyFramework.HexCoordinates.HexToWorld3D(targetHex.position);
                targetParticles.GetComponent<ParticleSystem>().Play();
            }
            else
            {
                // After the first hex that cannot be paid for, the remaining positions are
                // skipped.
                break;
            }
        }

        if (PlaySound != null)
        {
            AudioSource.PlayClipAtPoint(PlaySound, Position[0]);
        }
        return true;
    }
}
