/*
 * Card that seizes a batch of enemy land hexes beyond the caster's border in one play. Targets are
 * non-sea hexes owned by another player the caster is at war with, where MayBeConquered allows it.
 * The AI queues every target in shuffled order. The play charges base costs, then pays
 * ManpowerCostPerTarget for each hex in order until manpower no longer covers one.
 */
using UnityEngine;
using System.Collections.Generic;
using Vector3i = HoneyFramework.Vector3i;

public class Offensive : CardTemplate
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

            // When manpower cannot cover every hex, this random order decides which hexes are
            // taken.
            MasterUtility.ShuffleList<Vector3i>(TargetPosition);

            // Scores 30 per hex that current manpower covers, capped by the target count. For
            // example, 2 targets with 1000 manpower at 100 each give min(2, 10) * 30 = 60.
            // ManpowerCost is not deducted in this estimate.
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
            // The owner -1 test comes before AtWar[target.owner], so unowned hexes never reach
            // that index.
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
        CastingPlayer.NetworkActionPoints = CastingPlayer.ActionPoints - ActionPointCost;
        CastingPlayer.GiveMoney(-GoldCost);
        CastingPlayer.AddMilitaryPower(-ManpowerCost);
        // Each hex is checked against the manpower left after the flat cost and after the hexes
        // already taken.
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
                // Later positions are never tried once one hex cannot be paid for.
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
