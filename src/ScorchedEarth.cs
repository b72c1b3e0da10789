/*
 * Card that gives up one of the caster's own hexes, leaving it with no owner. Select picks owned
 * hexes from InsideBorderHexes that have no building, city or fort, and PlayOnTarget clears the
 * owner, drops the hex from ControlledHexes and recomputes borders before paying costs.
 */
using UnityEngine;
using System.Collections.Generic;
using HoneyFramework;

public class ScorchedEarth : CardTemplate
{
    void Start ()
    {
        
    }

	public override int AIEvaluate(Player CastingPlayer)
    {
        Select(CastingPlayer);
        // Select still fills ValidTargets, but the score is -1 in every case and TargetPosition is
        // not touched.
        return -1;
    }
    
	public override void Select(Player CastingPlayer)
    {
        if (CastingPlayer.IsActive)
        {
            WorldHexSelector.RemoveSelectionMarker();
        }
        
        ValidTargets.Clear();
        
        // Candidates are the player's own border hexes that have no building, city or fort.
        foreach (Hex hex in CastingPlayer.InsideBorderHexes.Values)
        {
            if (hex.owner == CastingPlayer.ID && !hex.HasBuilding && !hex.HasCity && !hex.HasFort)
            {
                ValidTargets.Add(hex);
                if (CastingPlayer.IsActive)
                {
                    HexMarkers.instance.SetMarkerType(hex.position, HexMarkers.Layer.Friendly, 0.0f, 4, UtilsColor.HSVToRGB(1.0f, 1.0f, 1.0f));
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
        // Owner -1 is the unowned value that the claiming cards test for.
        hex.owner = -1;
        CastingPlayer.ControlledHexes.Remove(hex.position);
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
