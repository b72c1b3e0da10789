/*
 * Card that adds 500 population to one of the caster's cities. Select lists every city the caster
 * owns and marks it for the active player. AIEvaluate reruns Select and targets the least
 * populated city with a score of 2000. PlayOnTarget applies the growth and deducts the costs.
 */
using System.Collections.Generic;
using UnityEngine;
using HoneyFramework;

public class Food2 : CardTemplate {

    public Food2() { }

    // Use this for initialization
    void Start() {

    }

    public override int AIEvaluate (Player CastingPlayer)
    {
        Select(CastingPlayer);

        TargetPosition.Clear();
        // Returns -1 when the caster has no cities or cannot cover ManpowerCost and GoldCost.
        if (ValidTargets.Count > 0 && CastingPlayer.MilitaryPower >= ManpowerCost && CastingPlayer.Money >= GoldCost)
        {
            int minPop = -1;
            Hex target = null;
            foreach (Hex city in ValidTargets)
            {
                if (minPop == -1 || city.WorldObject.GetComponent<City>().Population < minPop)
                {
                    // Population is read from the City component on each city hex's WorldObject,
                    // so every hex in Cities needs that component.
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
        // Only Position[0] is used as the target.
        World.GetInstance().hexes[Position[0]].WorldObject.GetComponent<City>().IncreasePopulation(500);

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
