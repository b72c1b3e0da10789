/*
 * Card that annexes one foreign hex touching at least three of the caster's hexes. Select lists
 * the candidates, and AIEvaluate picks one at random with a score of 800. PlayOnTarget transfers
 * the hex, refreshes borders, shows particles and charges the costs.
 */
using System.Collections.Generic;
using UnityEngine;
using HoneyFramework;
using System.Linq;


public class Claim : CardTemplate {
    public Claim() {

    }

    void Start() {

    }

    public override int AIEvaluate(Player CastingPlayer) {
        Select(CastingPlayer);
        TargetPosition.Clear();
        if (ValidTargets.Count>0 && CastingPlayer.MilitaryPower>=ManpowerCost
            && CastingPlayer.Money>=GoldCost) {
            TargetPosition.Add(ValidTargets[UnityEngine.Random.Range(0, ValidTargets.Count)].position);
            return 800;
        } else return -1;
    }

    public override void Select(Player CastingPlayer) {
        if (CastingPlayer.IsActive) { WorldHexSelector.RemoveSelectionMarker(); }
        ValidTargets.Clear();
        foreach (Hex h in CastingPlayer.OutsideBorderHexes.Values) {
            // No AtWar check is made, so a hex of a player at peace can be taken; buildings,
            // cities, forts, sea hexes and unowned hexes are excluded.
            if (GetNumberOfOwnedNeighbours(h.position, CastingPlayer.ID)>=3 && h.owner!=CastingPlayer.ID && h.owner!=-1 && !h.terrainType.source.seaType && !h.HasBuilding && !h.HasCity && !h.HasFort) {
                ValidTargets.Add(h);
                if (CastingPlayer.IsActive) HexMarkers.instance.SetMarkerType(h.position, HexMarkers.Layer.Friendly, 0, 4, UtilsColor.HSVToRGB(1,1,1));
            }
        }
        if (CastingPlayer.IsActive) base.Select(CastingPlayer);
    }

    public override bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position) {

        //do action

        Hex h = World.GetInstance().hexes[Position[0]];
        h.owner = CastingPlayer.ID;
        CastingPlayer.ControlledHexes.Add(h.position, h);
        UpdateBorders(h);
        GameObject go = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
        go.transform.position = HexCoordinates.HexToWorld3D(h.position);
        go.GetComponent<ParticleSystem>().Play();

        // Action points are set through NetworkActionPoints, derived from the current ActionPoints
        // minus the card's cost.
        CastingPlayer.NetworkActionPoints = CastingPlayer.ActionPoints-ActionPointCost;
        CastingPlayer.GiveMoney(-GoldCost);
        CastingPlayer.AddMilitaryPower(-ManpowerCost);

        if (PlaySound!=null) AudioSource.PlayClipAtPoint(PlaySound, Position[0]);
        return true;
    }
}
