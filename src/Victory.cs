using UnityEngine;
using System.Collections.Generic;
using HoneyFramework;

public class Victory : CardTemplate
{
    void Start ()
    {        
    }
    
	/// <summary>
	/// Score of 60000 ranks this above every other card, so the AI plays it as soon as it can.
	/// </summary>
	public override int AIEvaluate(Player CastingPlayer)
    {
        Select(CastingPlayer);
        TargetPosition.Clear();
        if (ValidTargets.Count > 0 && CastingPlayer.MilitaryPower >= ManpowerCost && CastingPlayer.Money >= GoldCost)
        {
            TargetPosition.Add(ValidTargets[0].position);
            return 60000;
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

        // There will only be one field for this card
        if (CastingPlayer.WonderLocation != null)
        {
            if (CastingPlayer.WonderLocation.owner == CastingPlayer.ID)
            {
                ValidTargets.Add(CastingPlayer.WonderLocation);
            }
            // The marker is drawn even when the wonder is not owned, but it is not added as a
            // target then.
            if (CastingPlayer.IsActive)
            {
                HexMarkers.instance.SetMarkerType(CastingPlayer.WonderLocation.position, HexMarkers.Layer.Friendly, 0.0f, 4, UtilsColor.HSVToRGB(1.0f, 1.0f, 1.0f));
            }
        }
        
        if (CastingPlayer.IsActive)
        {
            base.Select(CastingPlayer);
        }
    }
    
    /// <summary>
    /// No costs are paid. Ends the game with victory for the caster and defeat for every other
    /// player still in it.
    /// </summary>
    public override bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position)
    {
        CastingPlayer.Victory(1);
        foreach (Player player in PlayerList.Players)
        {
            // A player defeated earlier keeps that defeat and is not rewarded for it a second time.
            if (player != CastingPlayer && !player.IsDefeated)
            {
                player.Defeat(1);
            }
        }

        if (PlaySound != null)
        {
            AudioSource.PlayClipAtPoint(PlaySound, Position[0]);
        }

        return true;
    }
}
