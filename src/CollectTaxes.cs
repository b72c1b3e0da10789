/*
 * A card that pays the caster from each of their cities. Select lists every city of the caster as
 * a target and draws map markers only when the caster is the active player. AIEvaluate runs
 * Select, then scores the card by city count if the caster can pay its manpower and gold.
 * PlayOnTarget adds a tenth of each city's population to the caster's money, plays a particle
 * effect per city, and then charges the card's costs.
 */
using UnityEngine;
using HoneyFramework;
using System.Collections.Generic;

public class CollectTaxes : CardTemplate
{
    void Start()
    {
    }

    public override int AIEvaluate(Player CastingPlayer)
    {
        Select(CastingPlayer);
        TargetPosition.Clear();
        if (ValidTargets.Count > 0 && CastingPlayer.MilitaryPower >= ManpowerCost && CastingPlayer.Money >= GoldCost)
        {
            TargetPosition.Add(ValidTargets[0].position);
            // The score grows with city count: three cities give 750. The chosen position is used
            // only to place the sound in PlayOnTarget.
            return ValidTargets.Count * 250;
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
        foreach (Hex city in CastingPlayer.Cities.Values)
        {
            ValidTargets.Add(city);
            if (CastingPlayer.IsActive)
            {
                HexMarkers.instance.SetMarkerType(city.position, HexMarkers.Layer.Friendly, 0f, 4, UtilsColor.HSVToRGB(1f, 1f, 1f));
            }
        }
        if (CastingPlayer.IsActive)
        {
            base.Select(CastingPlayer);
        }
    }

    public override bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position)
    {
        foreach (Hex city in CastingPlayer.Cities.Values)
        {
            // Each city pays a tenth of its population, so a city of 1,230 people gives 123.
            CastingPlayer.GiveMoney(city.WorldObject.GetComponent<City>().Population / 10);
            GameObject particles = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
            particles.transform.position = new Vector3(city.GetWorldPosition().x, World.GetWorldHeightAt(HexCoordinates.HexToWorld3D(city.position)), city.GetWorldPosition().y);
            particles.GetComponent<ParticleSystem>().Play();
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
