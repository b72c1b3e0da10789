/*
 * Card that adds 500 population to one of the caster's cities. Select offers every city the caster
 * owns. AIEvaluate reruns Select and targets the city with the smallest population. PlayOnTarget
 * applies the increase and charges the card's action point, gold and manpower costs.
 */
using System.Collections.Generic;
using UnityEngine;
using HoneyFramework;

public class Fish : CardTemplate {

    public Fish() { }

    // Use this for initialization
    void Start() {

    }

    public override int AIEvaluate (Player CastingPlayer)
    {
        Select(CastingPlayer);

        TargetPosition.Clear();
        if (ValidTargets.Count > 0 && CastingPlayer.MilitaryPower >= ManpowerCost && CastingPlayer.Money >= GoldCost)
        {
            // A value of -1 means no city has been seen yet. With populations 800, 300 and 300,
            // the strict < keeps the first 300, so ties go to the earliest city in Cities order.
            int minPop = -1;
            Hex target = null;
            foreach (Hex city in ValidTargets)
            {
                if (minPop == -1 || city.WorldObject.GetComponent<City>().Population < minPop)
                {
                    minPop = city.WorldObject.GetComponent<City>().Population;
                    target = city;
                }
            }

            if (target != null)
            {
                TargetPosition.Add(target.position);
                return 2000;
            }
        }

        return -1;
    }

    public override void Select(Player CastingPlayer) {
		if (CastingPlayer.IsActive) {
			WorldHexSelector.RemoveSelectionMarker ();
		}

		ValidTargets.Clear ();
        foreach (Hex city in CastingPlayer.Cities.Values)
        {
            ValidTargets.Add(city);
            if (CastingPlayer.IsActive) {
				HexMarkers.instance.SetMarkerType(city.position, HexMarkers.Layer.Friendly, 0, 4, UtilsColor.HSVToRGB(1, 1, 1));
			}
        }
		if (CastingPlayer.IsActive) {
			base.Select (CastingPlayer);
		}
	}

	public override bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position) {
        World.GetInstance().hexes[Position[0]].WorldObject.GetComponent<City>().IncreasePopulation(500);

        // NetworkActionPoints is written from the current ActionPoints minus the cost, alongside
        // the gold and manpower deductions.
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
