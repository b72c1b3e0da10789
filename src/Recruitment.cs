/*
 * Card that turns a city's population into military power. Select lists every city of the caster,
 * AIEvaluate targets the most populous one, and PlayOnTarget moves up to 500 people from that city
 * into manpower and then pays the card's costs.
 */
using UnityEngine;
using System.Collections.Generic;
using HoneyFramework;

public class Recruitment : CardTemplate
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
            int pop = -1;
            Hex cityToTarget = null;

            foreach (Hex hex in ValidTargets)
            {
                // A pop of -1 marks the first city, so it is taken without comparison; on ties the
                // earlier city stays chosen.
                if (pop == -1 || hex.WorldObject.GetComponent<City>().Population > pop)
                {
                    pop = hex.WorldObject.GetComponent<City>().Population;
                    cityToTarget = hex;
                }
            }

            // A city of 1000 or fewer is never picked, and the score is the population itself, so
            // larger cities score higher.
            if (cityToTarget != null && pop > 1000)
            {
                TargetPosition.Add(cityToTarget.position);
                return pop;
            }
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
        
        foreach (Hex hex in CastingPlayer.Cities.Values)
        {
            ValidTargets.Add(hex);
            if (CastingPlayer.IsActive)
            {
                HexMarkers.instance.SetMarkerType(hex.position, HexMarkers.Layer.Friendly, 0.0f, 4, UtilsColor.HSVToRGB(1.0f, 1.0f, 1.0f));
            }
        }

        if (CastingPlayer.IsActive)
        {
            base.Select(CastingPlayer);
        }
    }
    
    public override bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position)
    {
        int manpower = 500;

        // Don't remove too many people from the city
        if (World.GetInstance().hexes[Position[0]].WorldObject.GetComponent<City>().Population - manpower < 100)
        {
            // Recruits are capped so that 100 people stay in the city. Example: population 550
            // gives 550 - 500 = 50, which is below 100, so 450 are taken; a city of less than 100
            // gives none.
            manpower = Mathf.Max(World.GetInstance().hexes[Position[0]].WorldObject.GetComponent<City>().Population - 100, 0);
        }

        // Manpower is added before the card's own ManpowerCost is subtracted below, so the net
        // gain is the recruits minus ManpowerCost.
        CastingPlayer.AddMilitaryPower(manpower);
        World.GetInstance().hexes[Position[0]].WorldObject.GetComponent<City>().DecreasePopulation(manpower);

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
