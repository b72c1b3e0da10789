/*
 * Card that claims one unowned land hex next to the caster's territory. Select marks hexes outside
 * the caster's border that have no owner, are not sea, and touch at least two caster-owned hexes.
 * PlayOnTarget hands the first position to the caster, records it, updates borders, plays
 * particles and then charges the costs.
 */
using UnityEngine;
using System.Collections.Generic;
using Vector3i = HoneyFramework.Vector3i;

public class LandGrab : CardTemplate
{

    // Use this for initialization
    void Start () {
	
	}

    public override int AIEvaluate(Player CastingPlayer)
    {
        Select(CastingPlayer);
        TargetPosition.Clear();
        // A target is picked only when at least one hex qualifies and the caster can cover both
        // the manpower cost and the gold cost. Otherwise the card returns -1.
        if (ValidTargets.Count > 0 && CastingPlayer.MilitaryPower >= ManpowerCost && CastingPlayer.Money >= GoldCost)
        {
            // A plain random pick scores a fixed 50.
            TargetPosition.Add(ValidTargets[Random.Range(0, ValidTargets.Count)].position);
            return 50;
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

        foreach (var target in CastingPlayer.OutsideBorderHexes.Values)
        {
            //has at least 2 neighbours under our player control
            if (GetNumberOfOwnedNeighbours(target.position, CastingPlayer.ID) >= 2 && !target.terrainType.source.seaType && target.owner == -1)
            {
                ValidTargets.Add(target);
                if (CastingPlayer.IsActive)
                {
                    HoneyFramework.HexMarkers.instance.SetMarkerType(target.position, HoneyFramework.HexMarkers.Layer.Friendly, 0, 4, UtilsColor.HSVToRGB(1f, 1f, 1f));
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
        var targetHex = World.GetInstance().hexes[Position[0]];

        // The hex's owner field and the caster's ControlledHexes are kept in step. Both change
        // before UpdateBorders is called on the hex.
        targetHex.owner = CastingPlayer.ID;
        CastingPlayer.ControlledHexes.Add(targetHex.position, targetHex);

        UpdateBorders(targetHex);

        // The particle object is taken from CFX_SpawnSystem for TargetParticles and moved to the
        // hex's 3D world position before it plays.
        var targetParticles = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
        targetParticles.transform.position = HoneyFramework.HexCoordinates.HexToWorld3D(targetHex.position);
        targetParticles.GetComponent<ParticleSystem>().Play();

        // Costs are charged only after the hex has changed hands.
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
