/*
 * Card that pays 250 gold for each of the caster's cities on a coastal land hex. Select marks
 * those cities, and AIEvaluate scores the card by their count. PlayOnTarget recounts them at play
 * time and pays out no matter which city was picked.
 */
using UnityEngine;
using System.Collections.Generic;
using Vector3i = HoneyFramework.Vector3i;

public class Merchants : CardTemplate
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
            // Scores 500 per coastal city, twice the gold it pays. For example, three such cities
            // score 1500.
            return ValidTargets.Count * 500;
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

        foreach (var hex in CastingPlayer.Cities.Values)
        {
            if (World.GetInstance().CoastalLandHexes.ContainsKey(hex.position))
            {
                ValidTargets.Add(hex);
                if (CastingPlayer.IsActive)
                {
                    HoneyFramework.HexMarkers.instance.SetMarkerType(hex.position, HoneyFramework.HexMarkers.Layer.Friendly, 0, 4, UtilsColor.HSVToRGB(1f, 1f, 1f));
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
        // This loop repeats Select's coastal test instead of reading ValidTargets, so the payout
        // reflects the cities held at play time. For example, three coastal cities give 750 before
        // GoldCost.
        foreach (var hex in CastingPlayer.Cities.Values)
        {
            if (World.GetInstance().CoastalLandHexes.ContainsKey(hex.position))
            {
                CastingPlayer.GiveMoney(250);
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
