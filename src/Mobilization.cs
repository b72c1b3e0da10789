/*
 * Card that drafts manpower from every city the caster holds. Select marks all cities, but the
 * effect ignores which one is chosen. PlayOnTarget moves up to 200 people from each city into
 * manpower while leaving at least 100 behind, then charges the costs.
 */
using UnityEngine;
using System.Collections.Generic;
using Vector3i = HoneyFramework.Vector3i;

public class Mobilization : CardTemplate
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
            TargetPosition.Add(ValidTargets[0].position);
            // Scores 250 per city the caster holds.
            return ValidTargets.Count * 250;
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
        foreach (var target in CastingPlayer.Cities.Values)
        {
            var manpower = 200;

            //keep at least 100, after us taking the pop; a city of less gives none
            if (target.WorldObject.GetComponent<City>().Population - manpower < 100)
            {
                // For example, a city of 250 gives 250 - 200 = 50, which is below 100, so only 150
                // is drafted and 100 people remain. A city of 80 gives 80 - 100, which is clamped
                // to 0.
                manpower = Mathf.Max(target.WorldObject.GetComponent<City>().Population - 100, 0);
            }
            // The same amount is added to manpower and removed from the city.
            CastingPlayer.AddMilitaryPower(manpower);

            target.WorldObject.GetComponent<City>().DecreasePopulation(manpower);

            // Each city gets its own particle burst, even when nothing was drafted from it.
            var targetParticles = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
            targetParticles.transform.position = HoneyFramework.HexCoordinates.HexToWorld3D(target.position);
            targetParticles.GetComponent<ParticleSystem>().Play();
        }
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
