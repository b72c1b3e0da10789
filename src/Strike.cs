/*
 * Card that conquers one enemy hex next to the caster's territory. Select keeps land hexes from
 * OutsideBorderHexes that are held by a player the caster is at war with, touch at least two of
 * the caster's hexes and pass MayBeConquered. AIEvaluate picks one at random and scores 250.
 * PlayOnTarget hands the hex to the caster and pays costs.
 */
using UnityEngine;
using System.Collections.Generic;
using HoneyFramework;

public class Strike : CardTemplate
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
            // Random.Range excludes its upper int bound, so any valid target can be chosen.
            TargetPosition.Add(ValidTargets[Random.Range(0, ValidTargets.Count)].position);
            return 250;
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

        // In the condition below, the owner -1 test must stay before the AtWar lookup, because the
        // owner indexes that array and && stops at the first false test.
        foreach (Hex hex in CastingPlayer.OutsideBorderHexes.Values)
        {
            // 2 or more hexes, to make sure only border hexes are targetted
            if (GetNumberOfOwnedNeighbours(hex.position, CastingPlayer.ID) >= 2 && hex.owner != CastingPlayer.ID && hex.owner != -1 && !hex.terrainType.source.seaType && CastingPlayer.AtWar[(int)hex.owner] && MayBeConquered(hex, CastingPlayer.ID))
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
        // The caster's ID overwrites the enemy owner, and UpdateBorders then recomputes borders
        // around the hex.
        hex.owner = CastingPlayer.ID;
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
