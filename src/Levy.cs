/*
 * Card that gives the caster a flat 100 gold. Select offers only the hex at the origin, so the
 * position matters only for where the sound plays.
 */
using UnityEngine;
using System.Collections.Generic;
using Vector3i = HoneyFramework.Vector3i;

public class Levy : CardTemplate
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
            TargetPosition.Add(ValidTargets[0].position);
            // The card scores a fixed 750 whenever manpower and gold cover the costs.
            return 750;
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
        ValidTargets.Add(World.GetInstance().hexes[new Vector3i(0, 0, 0)]);
        if (CastingPlayer.IsActive)
        {
            base.Select(CastingPlayer);
        }
    }

    public override bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position)
    {
        // The 100 is added before GoldCost is taken, so the net gain is 100 minus GoldCost.
        CastingPlayer.GiveMoney(100);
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
