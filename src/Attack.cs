/*
 * Card that conquers several enemy border hexes at once. Select gathers land hexes beyond the
 * caster's border that are owned by a player at war with it and pass MayBeConquered. AIEvaluate
 * takes a random subset, and PlayOnTarget captures every position it is given.
 */
using System.Collections.Generic;
using UnityEngine;
using HoneyFramework;
using System.Linq;


public class Attack : CardTemplate {
    public Attack() {

    }

    void Start() {

    }

    public override int AIEvaluate(Player CastingPlayer) {
        Select(CastingPlayer);
        TargetPosition.Clear();
        if (ValidTargets.Count>0 && CastingPlayer.MilitaryPower>=ManpowerCost
            && CastingPlayer.Money>=GoldCost) {
            // ShuffleList reseeds Unity's random generator from WorldSeed plus the list length, so
            // for a given world and candidate count the AI picks the same targets.
            MasterUtility.ShuffleList(ValidTargets);
            for (int i=0; i<Mathf.Min(ValidTargets.Count, NumberOfRandomTargets); i++) {
                TargetPosition.Add(ValidTargets[i].position);
            }
            // The score grows with the number of hexes taken: with 5 candidates and
            // NumberOfRandomTargets 3 it is 3*200-100 = 500, and a single candidate gives 100.
            return Mathf.Min(ValidTargets.Count, NumberOfRandomTargets)*200 -100;
        } else return -1;
    }

    public override void Select(Player CastingPlayer) {
        if (CastingPlayer.IsActive) { WorldHexSelector.RemoveSelectionMarker(); }
        ValidTargets.Clear();
        foreach (Hex h in CastingPlayer.OutsideBorderHexes.Values) {
            if (h.owner!=-1 && h.owner!=CastingPlayer.ID && !h.terrainType.source.seaType && CastingPlayer.AtWar[h.owner] && MayBeConquered(h, CastingPlayer.ID)) {
                ValidTargets.Add(h);
                if (CastingPlayer.IsActive) HexMarkers.instance.SetMarkerType(h.position, HexMarkers.Layer.Friendly, 0, 5, UtilsColor.HSVToRGB(1,1,1));
            }
        }
        if (CastingPlayer.IsActive) base.Select(CastingPlayer);
    }

    public override bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position) {

        //do action

        foreach (Vector3i p in Position) {
            Hex h = World.GetInstance().hexes[p];
            h.owner = CastingPlayer.ID;
            CastingPlayer.ControlledHexes.Add(p, h);
            UpdateBorders(h);
            GameObject go = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
            go.transform.position = HexCoordinates.HexToWorld3D(h.position);
            go.GetComponent<ParticleSystem>().Play();
        }

        CastingPlayer.NetworkActionPoints = CastingPlayer.ActionPoints-ActionPointCost;
        CastingPlayer.GiveMoney(-GoldCost);
        CastingPlayer.AddMilitaryPower(-ManpowerCost);

        // The sound plays only at the first position, even when several hexes were captured.
        if (PlaySound!=null) AudioSource.PlayClipAtPoint(PlaySound, Position[0]);
        return true;
    }
}
