/*
 * Card that pays the caster 20 gold for each hex they control. Select marks every controlled hex,
 * but the effect ignores which one is chosen. The position only places the sound.
 */
using UnityEngine;
using System.Collections.Generic;
using Vector3i = HoneyFramework.Vector3i;

public class LandTax : CardTemplate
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
            // The effect ignores the chosen hex, so any hex works and the first one is used.
            TargetPosition.Add(ValidTargets[0].position);
            // Scores 10 per controlled hex, half the gold it yields. For example, 15 hexes score
            // 150 and pay 300 before GoldCost.
            return ValidTargets.Count * 10;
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

        foreach (var target in CastingPlayer.ControlledHexes.Values)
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
        // The income counts ControlledHexes at play time, not the list Select built.
        CastingPlayer.GiveMoney(CastingPlayer.ControlledHexes.Count * 20);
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
