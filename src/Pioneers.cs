/*
 * Card that claims several unowned land hexes just outside the caster's border in one play.
 * AIEvaluate queues every valid hex in random order and scores the play. PlayOnTarget pays the
 * card's fixed costs, then claims listed hexes one by one, charging ManpowerCostPerTarget each,
 * until the list ends or manpower runs short.
 */
using UnityEngine;
using System.Collections.Generic;
using HoneyFramework;

public class Pioneers : CardTemplate {
    void Start ()
    {
        
    }
    
	public override int AIEvaluate(Player CastingPlayer)
    {
        // Select must run first: it refills ValidTargets, which the check and loop below read.
        Select(CastingPlayer);
        TargetPosition.Clear();
        if (ValidTargets.Count > 0 && CastingPlayer.MilitaryPower >= ManpowerCost && CastingPlayer.Money >= GoldCost)
        {
            foreach (Hex hex in ValidTargets)
            {
                TargetPosition.Add(hex.position);
            }
            // Because the order is random, the hexes claimed when PlayOnTarget stops early are a
            // random subset of the list.
            MasterUtility.ShuffleList(TargetPosition);
            // The cast applies before the multiply: 5 targets and 250 manpower give Min(5, 2.5) =
            // 2.5, cut to 2, times 20 = 40.
            return (int)Mathf.Min(ValidTargets.Count, CastingPlayer.MilitaryPower / 100.0f) * 20;
        }

        return -1;
    }
	
	public override void Select(Player CastingPlayer)
    {
        // Markers and base.Select are shown only for the active player, so evaluating for another
        // player fills ValidTargets without touching the display.
        if (CastingPlayer.IsActive)
        {
            WorldHexSelector.RemoveSelectionMarker();
        }
        
        ValidTargets.Clear();

        foreach (Hex hex in CastingPlayer.OutsideBorderHexes.Values)
        {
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
        CastingPlayer.NetworkActionPoints = CastingPlayer.ActionPoints - ActionPointCost;
        CastingPlayer.GiveMoney(-GoldCost);
        CastingPlayer.AddMilitaryPower(-ManpowerCost);

        foreach (Vector3i position in Position)
        {
            // ManpowerCost is already paid above, so this check sees what remains; the first hex
            // that can't be paid for ends the loop and later hexes stay unclaimed.
            if (CastingPlayer.MilitaryPower >= ManpowerCostPerTarget)
            {
                Hex hex = World.GetInstance().hexes[position];
                CastingPlayer.AddMilitaryPower(-ManpowerCostPerTarget);
                hex.owner = CastingPlayer.ID;
                CastingPlayer.ControlledHexes.Add(hex.position, hex);
                UpdateBorders(hex);
                GameObject sparkObject = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
                sparkObject.transform.position = HexCoordinates.HexToWorld3D(hex.position);
                sparkObject.GetComponent<ParticleSystem>().Play();
            }
            else
            {
                break;
            }            
        }

        if (PlaySound != null)
        {
            AudioSource.PlayClipAtPoint(PlaySound, Position[0]);
        }

        return true;
    }
}
