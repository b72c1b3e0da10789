/*
 * Card that trades manpower for 500 gold. Select offers the origin hex as its lone target when the
 * caster has ManpowerCost, and PlayOnTarget adds the gold and then pays the card's costs.
 */
using UnityEngine;
using System.Collections.Generic;
using HoneyFramework;

public class SlaveTrade : CardTemplate
{
    void Start ()
    {
        
    }
    
	public override int AIEvaluate(Player CastingPlayer)
    {
        Select(CastingPlayer);
        TargetPosition.Clear();
        if (ValidTargets.Count > 0 && CastingPlayer.MilitaryPower >= ManpowerCost && CastingPlayer.Money >= GoldCost)
        {
            TargetPosition.Add(ValidTargets[0].position);
            // The score rises with manpower over money: 800 manpower and 300 gold give (800 - 300)
            // / 10 = 50, and more gold than manpower gives a negative score.
            return (int)((CastingPlayer.MilitaryPower - CastingPlayer.Money) / 10.0f);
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

        // There will only be one field for this card
        if (CastingPlayer.MilitaryPower >= ManpowerCost)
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
        // Net gold change is 500 minus GoldCost.
        CastingPlayer.GiveMoney(500);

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
