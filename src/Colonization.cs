/*
 * A card that claims unowned land hexes just outside the caster's borders. Select gathers every
 * non-sea hex with no owner from the caster's OutsideBorderHexes. AIEvaluate puts all of them,
 * shuffled, into TargetPosition. PlayOnTarget charges the card's costs first, then claims the
 * targets in order, paying ManpowerCostPerTarget for each one until manpower runs short.
 */
using UnityEngine;
using HoneyFramework;
using System.Collections.Generic;

public class Colonization : CardTemplate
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
                TargetPosition.Add(hex.position);
            }
            // The order matters because PlayOnTarget stops at the first target it cannot afford,
            // so shuffling makes the claimed hexes random.
            MasterUtility.ShuffleList<Vector3i>(TargetPosition);
            // The score is the lesser of target count and a hundredth of military power,
            // truncated, times 20. For example, 7 targets and 350 power give min(7, 3.5) = 3.5,
            // truncated to 3, so 60.
            return (int)Mathf.Min(ValidTargets.Count, CastingPlayer.MilitaryPower / 100f) * 20;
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
        foreach (Hex hex in CastingPlayer.OutsideBorderHexes.Values)
        {
            if (!hex.terrainType.source.seaType && hex.owner == -1)
            {
                ValidTargets.Add(hex);
                if (CastingPlayer.IsActive)
                {
                    HexMarkers.instance.SetMarkerType(hex.position, HexMarkers.Layer.Friendly, 0f, 5, UtilsColor.HSVToRGB(1f, 1f, 1f));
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
        // Costs are paid before the loop, so the per-target manpower check sees the balance left
        // after ManpowerCost.
        CastingPlayer.NetworkActionPoints = CastingPlayer.ActionPoints - ActionPointCost;
        CastingPlayer.GiveMoney(-GoldCost);
        CastingPlayer.AddMilitaryPower(-ManpowerCost);
        foreach (Vector3i target in Position)
        {
            if (CastingPlayer.MilitaryPower >= ManpowerCostPerTarget)
            {
                Hex hex = World.GetInstance().hexes[target];
                CastingPlayer.AddMilitaryPower(-ManpowerCostPerTarget);
                hex.owner = CastingPlayer.ID;
                CastingPlayer.ControlledHexes.Add(hex.position, hex);
                UpdateBorders(hex);
                GameObject particles = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
                particles.transform.position = HexCoordinates.HexToWorld3D(hex.position);
                particles.GetComponent<ParticleSystem>().Play();
            }
            else
            {
                // Stopping at the first unaffordable target leaves every later target in the list
                // unclaimed.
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
