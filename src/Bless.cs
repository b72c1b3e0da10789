/*
 * Card that refills the caster's action points to MaxActionPoints. It needs no real target: Select
 * always offers the hex at (0,0,0), so the shared targeting flow has a position to pass on.
 */
using System.Collections.Generic;
using UnityEngine;
using HoneyFramework;
using System.Linq;


public class Bless : CardTemplate {
    public Bless() {

    }

    void Start() {

    }

    public override int AIEvaluate(Player CastingPlayer) {
        Select(CastingPlayer);
        TargetPosition.Clear();
        // The AI plays this card only when it has 2 or fewer action points left, and then scores
        // it 10000.
        if (ValidTargets.Count>0 && CastingPlayer.ActionPoints<=2 && CastingPlayer.MilitaryPower>=ManpowerCost
            && CastingPlayer.Money>=GoldCost) {
            TargetPosition.Add(ValidTargets[0].position);
            return 10000;
        } else return -1;
    }

    public override void Select(Player CastingPlayer) {
        if (CastingPlayer.IsActive) { WorldHexSelector.RemoveSelectionMarker(); }
        ValidTargets.Clear();
        
        ValidTargets.Add(World.GetInstance().hexes[new Vector3i(0,0,0)]);
        if (CastingPlayer.IsActive) base.Select(CastingPlayer);
    }

    public override bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position) {

        //do action

        CastingPlayer.NetworkActionPoints = CastingPlayer.MaxActionPoints;

        CastingPlayer.GiveMoney(-GoldCost);
        CastingPlayer.AddMilitaryPower(-ManpowerCost);

        if (PlaySound!=null) AudioSource.PlayClipAtPoint(PlaySound, Position[0]);
        return true;
    }
}
