/*
 * Card that captures the hexes around one of the caster's frontline hexes. Select offers each
 * controlled hex with at least one enemy neighbour, and AIEvaluate picks one at random with a
 * score of 60. PlayOnTarget walks every offset in HexNeighbors.neighbours from the chosen hex and
 * takes over each neighbour that qualifies.
 */
using System.Collections.Generic;
using UnityEngine;
using HoneyFramework;
using System.Linq;


public class Blitzkrieg : CardTemplate {
    public Blitzkrieg() {

    }

    void Start() {

    }

    public override int AIEvaluate(Player CastingPlayer) {
        Select(CastingPlayer);
        TargetPosition.Clear();
        if (ValidTargets.Count>0 && CastingPlayer.MilitaryPower>=ManpowerCost
            && CastingPlayer.Money>=GoldCost) {
            TargetPosition.Add(ValidTargets[UnityEngine.Random.Range(0, ValidTargets.Count)].position);
            return 60;
        } else return -1;
    }

    public override void Select(Player CastingPlayer) {
        if (CastingPlayer.IsActive) { WorldHexSelector.RemoveSelectionMarker(); }
        ValidTargets.Clear();
        foreach (Hex h in CastingPlayer.ControlledHexes.Values) {
            // The target is the caster's own hex, used only as the centre of the sweep; that hex
            // itself is not changed.
            if (GetNumberOfEnemyNeighbours(h.position, CastingPlayer.ID)>0) {
                ValidTargets.Add(h);
                if (CastingPlayer.IsActive) HexMarkers.instance.SetMarkerType(h.position, HexMarkers.Layer.Friendly, 0, 4, UtilsColor.HSVToRGB(1,1,1));
            }
        }
        if (CastingPlayer.IsActive) base.Select(CastingPlayer);
    }

    public override bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position) {

        //do action

        Hex h = World.GetInstance().hexes[Position[0]];
        foreach (Vector3i d in HexNeighbors.neighbours) {
            Vector3i p = Position[0]+d;
            // neighbour is only dereferenced after the ContainsKey check on the next line.
            Hex neighbour = World.GetInstance().hexes.ContainsKey(p) ? World.GetInstance().hexes[p] : null;
            // A neighbour is taken only if it exists in the world, is not the caster's, has no
            // city or fort and is land; unowned hexes (owner -1) pass the war check below and are
            // captured too.
            if (World.GetInstance().hexes.ContainsKey(p)
                && neighbour.owner!=CastingPlayer.ID
                && !World.GetInstance().hexes[p].HasCity
                && !World.GetInstance().hexes[p].HasFort
                && !World.GetInstance().hexes[p].terrainType.source.seaType) {
                // A neighbour held by a player at peace is skipped; the sweep goes on to the others.
                if (neighbour.owner!=-1 && !CastingPlayer.AtWar[neighbour.owner]) { continue; }
                neighbour.owner = CastingPlayer.ID;
                
                CastingPlayer.ControlledHexes.Add(neighbour.position, neighbour);

                // Borders are refreshed for each captured hex right after its new owner is
                // recorded.
                UpdateBorders(neighbour);
                GameObject go = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
                go.transform.position = HexCoordinates.HexToWorld3D(neighbour.position);
                go.GetComponent<ParticleSystem>().Play();
            }
        }

        // Costs are charged once, however many neighbours were captured, including none.
        CastingPlayer.NetworkActionPoints = CastingPlayer.ActionPoints-ActionPointCost;
        CastingPlayer.GiveMoney(-GoldCost);
        CastingPlayer.AddMilitaryPower(-ManpowerCost);

        if (PlaySound!=null) AudioSource.PlayClipAtPoint(PlaySound, Position[0]);
        return true;
    }
}
