/*
 * Card that turns gold into 500 manpower. Select offers the origin hex only while the caster can
 * pay GoldCost. Without that gold there are no targets, and AIEvaluate returns -1.
 */
using UnityEngine;
using System.Collections.Generic;
using Vector3i = HoneyFramework.Vector3i;

public class Mercenaries : CardTemplate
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
            // The score is a tenth of how far money exceeds manpower. For example, 3000 gold and
            // 1000 manpower score 200. Having more manpower than gold gives a negative score.
            return (int)((CastingPlayer.Money - CastingPlayer.MilitaryPower)/10f);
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

        if (CastingPlayer.Money >= GoldCost)
        {
            ValidTargets.Add(World.GetInstance().hexes[new Vector3i(0, 0, 0)]);
        }
        if (CastingPlayer.IsActive)
        {
            base.Select(CastingPlayer);
        }
    }

    public override bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position)
    {
        // The net manpower change is 500 minus ManpowerCost.
        CastingPlayer.AddMilitaryPower(500);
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
