/*
 * A card that turns territory into manpower. Select lists every hex the caster controls.
 * AIEvaluate scores 10 per hex if the caster can pay. PlayOnTarget adds 20 military power per
 * controlled hex, then charges the card's costs; the target only places the sound.
 */
using UnityEngine;
using HoneyFramework;
using System.Collections.Generic;

public class Draft : CardTemplate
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
            return ValidTargets.Count * 10;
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
        foreach (Hex hex in CastingPlayer.ControlledHexes.Values)
        {
            ValidTargets.Add(hex);
            if (CastingPlayer.IsActive)
            {
                HexMarkers.instance.SetMarkerType(hex.position, HexMarkers.Layer.Friendly, 0f, 4, UtilsColor.HSVToRGB(1f, 1f, 1f));
            }
        }
        if (CastingPlayer.IsActive)
        {
            base.Select(CastingPlayer);
        }
    }

    public override bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position)
    {
        // Thirty controlled hexes give 600 power, and ManpowerCost is then taken off below.
        CastingPlayer.AddMilitaryPower(CastingPlayer.ControlledHexes.Count * 20f);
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
