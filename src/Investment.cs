/*
 * Card that pays the caster a twentieth of their current money. Select offers only the hex at the
 * origin, and that position is used only to place the sound.
 */
using UnityEngine;
using System.Collections.Generic;
using Vector3i = HoneyFramework.Vector3i;

public class Investment : CardTemplate
{

    // Use this for initialization
    void Start () {
	
	}

    public override int AIEvaluate(Player CastingPlayer)
    {
        Select(CastingPlayer);
        TargetPosition.Clear();
        TargetPosition.Add(ValidTargets[0].position);

        if (CastingPlayer.Money >= 1000)
        {
            // The score is the money above 1000: 1500 scores 500, and exactly 1000 scores 0.
            // Anything less returns -1.
            return (int)CastingPlayer.Money - 1000;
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

        ValidTargets.Add(World.GetInstance().hexes[new Vector3i(0,0,0)]);
        if (CastingPlayer.IsActive)
        {
            base.Select(CastingPlayer);
        }
    }

    public override bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position)
    {
        // The interest is computed before the gold cost is paid. For example, 2000 money gives
        // +100, and then GoldCost is subtracted.
        CastingPlayer.GiveMoney(CastingPlayer.Money / 20);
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
