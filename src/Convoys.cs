/*
 * A card that rewards coastal cities. Select lists the caster's cities whose hex is in the world's
 * CoastalLandHexes. AIEvaluate scores 500 per such city if the caster can pay. PlayOnTarget gives
 * 250 money and 100 population for each coastal city, then charges the card's costs.
 */
using UnityEngine;
using HoneyFramework;
using System.Collections.Generic;

public class Convoys : CardTemplate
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
            // Two coastal cities score 1000, so the score rises with the payout, which also scales
            // with that count.
            return ValidTargets.Count * 500;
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
            if (World.GetInstance().CoastalLandHexes.ContainsKey(city.position))
            {
                ValidTargets.Add(city);
                if (CastingPlayer.IsActive)
                {
                    HexMarkers.instance.SetMarkerType(city.position, HexMarkers.Layer.Friendly, 0f, 4, UtilsColor.HSVToRGB(1f, 1f, 1f));
                }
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
            if (World.GetInstance().CoastalLandHexes.ContainsKey(city.position))
            {
                // With three coastal cities the caster gains 750 before GoldCost is taken off
                // below.
                CastingPlayer.GiveMoney(250f);
                city.WorldObject.GetComponent<City>().IncreasePopulation(100);
            }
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
