/*
 * Card that yields 500 gold. Select always offers the origin hex with no conditions, AIEvaluate
 * scores 750 when the costs can be paid, and PlayOnTarget adds the gold before paying costs.
 */
using UnityEngine;
using System.Collections.Generic;
using HoneyFramework;

public class Wood : CardTemplate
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
            return 750;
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
        ValidTargets.Add(World.GetInstance().hexes[new Vector3i(0, 0, 0)]);

        if (CastingPlayer.IsActive)
        {
            base.Select(CastingPlayer);
        }
    }
    
    public override bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position)
    {
        // The gold is added before GoldCost is taken, so the net change is 500 minus GoldCost.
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
