/*
 * A card that grants money. Select always offers the single hex at the world origin, so the AI
 * only checks whether the caster can pay the card's costs. The target is used only to place the
 * sound.
 */
using UnityEngine;
using HoneyFramework;
using System.Collections.Generic;

public class Crystals : CardTemplate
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
            // The score is a fixed 2500 whenever the caster can pay for the card.
            return 2500;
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
        ValidTargets.Add(World.GetInstance().hexes[new Vector3i(0, 0, 0)]);
        if (CastingPlayer.IsActive)
        {
            base.Select(CastingPlayer);
        }
    }

    public override bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position)
    {
        // The 500 is added before GoldCost is taken, so the net gain is 500 minus GoldCost.
        CastingPlayer.GiveMoney(500f);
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
