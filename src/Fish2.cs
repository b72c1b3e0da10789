/*
 * Card that adds 250 population to one of the caster's cities. Select lists all of the caster's
 * cities. AIEvaluate reruns Select and aims at the least populated city with a score of 2000.
 * PlayOnTarget applies the growth to that city and deducts the costs.
 */
using System.Collections.Generic;
using UnityEngine;
using HoneyFramework;

public class Fish2 : CardTemplate {

    public Fish2() { }

    // Use this for initialization
    void Start() {

    }

    public override int AIEvaluate (Player CastingPlayer)
    {
        Select(CastingPlayer);

        TargetPosition.Clear();
        // Returns -1, meaning not playable, when there are no cities or the caster lacks the
        // manpower or gold.
        if (ValidTargets.Count > 0 && CastingPlayer.MilitaryPower >= ManpowerCost && CastingPlayer.Money >= GoldCost)
        {
            // minPop starts at -1, so the first city always becomes the candidate. Later cities
            // replace it only if their population is strictly lower.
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
            if (CastingPlayer.IsActive)
            {
                HexMarkers.instance.SetMarkerType(city.position, HexMarkers.Layer.Friendly, 0, 4, UtilsColor.HSVToRGB(1, 1, 1));
            }
        }
		if (CastingPlayer.IsActive) {
			base.Select (CastingPlayer);
		}
	}

	public override bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position) {
        // Only Position[0] is used, and its hex must carry a City component on its WorldObject.
        World.GetInstance().hexes[Position[0]].WorldObject.GetComponent<City>().IncreasePopulation(250);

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
