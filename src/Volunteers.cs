/*
 * Card that buys 100 manpower. Select offers the origin hex when the caster can pay GoldCost,
 * AIEvaluate scores a fixed 10002 when the card is playable, and PlayOnTarget adds the manpower
 * and then pays costs.
 */
using UnityEngine;
using System.Collections.Generic;
using HoneyFramework;

public class Volunteers : CardTemplate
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
            return 10002;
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
        // The card's own ManpowerCost is subtracted afterwards, so the net gain is 100 minus
        // ManpowerCost.
        CastingPlayer.AddMilitaryPower(100.0f);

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
