/*
 * Card that hands every hex of each player in the caster's ControlledCapitals over to the caster.
 * AIEvaluate first calls Select to rebuild ValidTargets, then fills TargetPosition and returns a
 * score. PlayOnTarget later receives the chosen positions and applies the effect and the costs.
 * Selection markers are drawn only for the active player.
 */
using System.Collections.Generic;
using UnityEngine;
using HoneyFramework;
using System.Linq;


public class Annex : CardTemplate {
    public Annex() {

    }

    void Start() {

    }

    public override int AIEvaluate(Player CastingPlayer) {
        Select(CastingPlayer);
        TargetPosition.Clear();
        if (ValidTargets.Count>0 && CastingPlayer.MilitaryPower>=ManpowerCost
            && CastingPlayer.Money>=GoldCost) {
            TargetPosition.Add(ValidTargets[UnityEngine.Random.Range(0, ValidTargets.Count)].position);
            // A fixed score of 10000 is returned whenever a target exists and the caster can pay
            // the manpower and gold; action points are not checked here.
            return 10000;
        } else return -1;
    }

    public override void Select(Player CastingPlayer) {
        if (CastingPlayer.IsActive) { WorldHexSelector.RemoveSelectionMarker(); }
        ValidTargets.Clear();
        // Every hex of each such player becomes a target, so any one of them identifies that
        // player's whole territory for PlayOnTarget.
        foreach (Player pl in CastingPlayer.ControlledCapitals) {
            foreach (Hex h in pl.ControlledHexes.Values) {
                ValidTargets.Add(h);
                if (CastingPlayer.IsActive) HexMarkers.instance.SetMarkerType(h.position, HexMarkers.Layer.Friendly, 0, 4, UtilsColor.HSVToRGB(1,1,1));
            }
        }
        if (CastingPlayer.IsActive) base.Select(CastingPlayer);
    }

    public override bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position) {

        //do action

        Hex h = World.GetInstance().hexes[Position[0]];
        // Iterates a copy of the former owner's ControlledHexes, so any change to that dictionary
        // while hexes are handed over cannot invalidate the enumeration.
        foreach (Hex capturedHex in new Dictionary<Vector3i,Hex>(PlayerList.Players[h.owner].ControlledHexes).Values) {
                capturedHex.owner = CastingPlayer.ID;
                CastingPlayer.ControlledHexes.Add(capturedHex.position, capturedHex);
                UpdateBorders(capturedHex);
                GameObject go = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
                go.transform.position = HexCoordinates.HexToWorld3D(capturedHex.position);
                go.GetComponent<ParticleSystem>().Play();
            }

        CastingPlayer.NetworkActionPoints = CastingPlayer.ActionPoints-ActionPointCost;
        CastingPlayer.GiveMoney(-GoldCost);
        CastingPlayer.AddMilitaryPower(-ManpowerCost);

        if (PlaySound!=null) AudioSource.PlayClipAtPoint(PlaySound, Position[0]);
        return true;
    }
}
