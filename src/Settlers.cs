/*
 * Card that claims one unowned land hex just outside the caster's border. Select gathers and, for
 * the active player, marks the candidates. AIEvaluate picks one at random with a fixed score of
 * 60. PlayOnTarget sets the owner, records the hex in ControlledHexes, updates borders, plays the
 * effect and pays costs.
 */
using UnityEngine;
using System.Collections.Generic;
using HoneyFramework;

public class Settlers : CardTemplate
{
    void Start ()
    {
        
    }
    
	public override int AIEvaluate(Player CastingPlayer)
    {
        Select(CastingPlayer);
        TargetPosition.Clear();
        
        if (ValidTargets.Count > 0 && CastingPlayer.MilitaryPower >= ManpowerCost && CastingPlayer.Money >= GoldCost)
        {
            // Random.Range with int arguments excludes the upper bound, so the index stays within
            // the list.
            TargetPosition.Add(ValidTargets[Random.Range(0, ValidTargets.Count)].position);
            return 60;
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

        foreach (Hex hex in CastingPlayer.OutsideBorderHexes.Values)
        {
            // Sea hexes and hexes owned by anyone are left out.
            if (!hex.terrainType.source.seaType && hex.owner == -1)
            {
                ValidTargets.Add(hex);
                if (CastingPlayer.IsActive)
                {
                    HexMarkers.instance.SetMarkerType(hex.position, HexMarkers.Layer.Friendly, 0.0f, 5, UtilsColor.HSVToRGB(1.0f, 1.0f, 1.0f));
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
        Hex hex = World.GetInstance().hexes[Position[0]];
        hex.owner = CastingPlayer.ID;
        // Only Position[0] is read; any further entries are ignored.
        CastingPlayer.ControlledHexes.Add(hex.position, hex);
        UpdateBorders(hex);
        GameObject sparkObject = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
        sparkObject.transform.position = HexCoordinates.HexToWorld3D(hex.position);
        sparkObject.GetComponent<ParticleSystem>().Play();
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
