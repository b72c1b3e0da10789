/*
 * Card that grows one of the caster's cities by a tenth of its population. Select lists the
 * caster's cities as targets. AIEvaluate picks the most populous one and scores the card by that
 * population. PlayOnTarget applies the growth at the first position and then charges action
 * points, gold and manpower.
 */
using UnityEngine;
using System.Collections.Generic;
using Vector3i = HoneyFramework.Vector3i;

public class Growth : CardTemplate
{

    // Use this for initialization
    void Start () {
	
	}

    public override int AIEvaluate(Player CastingPlayer)
    {
        // Select refills ValidTargets from the caster's current cities. TargetPosition is cleared
        // so a pick from an earlier evaluation never carries over.
        Select(CastingPlayer);
        TargetPosition.Clear();
        if (ValidTargets.Count > 0 && CastingPlayer.MilitaryPower >= ManpowerCost && CastingPlayer.Money >= GoldCost)
        {
            var bestValue = -1;
            HoneyFramework.Hex bestTarget = null;
            foreach (var target in ValidTargets)
            {
                // The -1 start lets the first city set the bar. A later city replaces it only when
                // strictly larger, so ties keep the earlier city.
                if (bestValue == -1 || target.WorldObject.GetComponent<City>().Population > bestValue)
                {
                    bestValue = target.WorldObject.GetComponent<City>().Population;
                    bestTarget = target;
                }
            }
            // Only cities above 1000 qualify. A best of 800 returns -1, while a best of 5000
            // targets that city and scores 5000.
            if (bestTarget != null && bestValue > 1000) {
                TargetPosition.Add(bestTarget.position);
                return bestValue;
            }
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
        // Growth is a tenth of the population, integer-divided: 5000 gains 500, while 9 gains
        // nothing.
        World.GetInstance().hexes[Position[0]].WorldObject.GetComponent<City>().IncreasePopulation(World.GetInstance().hexes[Position[0]].WorldObject.GetComponent<City>().Population / 10);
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
