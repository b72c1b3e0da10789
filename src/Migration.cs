/*
 * Card that turns manpower into city population. AIEvaluate aims it at the caster's least populous
 * city. PlayOnTarget adds ManpowerCost people to the chosen city and takes the same amount from
 * the caster's manpower.
 */
using UnityEngine;
using System.Collections.Generic;
using Vector3i = HoneyFramework.Vector3i;

public class Migration : CardTemplate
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
            var worstPop = -1;
            // Starting from the first city ensures there is always a target, even though the loop
            // also sets it on its first pass.
            HoneyFramework.Hex worstTarget = ValidTargets[0];
            foreach (var target in ValidTargets)
            {
                // Only a strictly smaller population wins, so among equal populations the earliest
                // city is kept.
                if (worstPop == -1 || target.WorldObject.GetComponent<City>().Population < worstPop)
                {
                    worstPop = target.WorldObject.GetComponent<City>().Population;
                    worstTarget = target;
                }
            }
            TargetPosition.Add(worstTarget.position);
            // The score is a fixed 150 whenever the costs can be met.
            return 150;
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

        foreach (var target in CastingPlayer.Cities.Values)
        {
            ValidTargets.Add(target);
            if (CastingPlayer.IsActive)
            {
                HoneyFramework.HexMarkers.instance.SetMarkerType(target.position, HoneyFramework.HexMarkers.Layer.Friendly, 0, 4, UtilsColor.HSVToRGB(1f, 1f, 1f));
            }
        }
        if (CastingPlayer.IsActive)
        {
            base.Select(CastingPlayer);
        }
    }

    public override bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position)
    {
        // The growth goes to whichever city was picked. When a human plays, that need not be the
        // smallest city.
        World.GetInstance().hexes[Position[0]].WorldObject.GetComponent<City>().IncreasePopulation(ManpowerCost);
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
