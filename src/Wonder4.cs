/*
 * Final wonder stage. It targets the player's WonderLocation if they still own it, restores the
 * wonder model to full scale and sets wonder level 4. It then puts the Library card named Victory
 * into the discard pile and announces the completed wonder. AIEvaluate runs Select first so that
 * ValidTargets reflects the current owner.
 */
using UnityEngine;
using System.Collections.Generic;
using HoneyFramework;

public class Wonder4 : CardTemplate {

	void Start () {
	
	}

    /// <summary>
    /// A fixed 50000 when ValidTargets has the wonder hex and gold and manpower cover the costs;
    /// otherwise -1.
    /// </summary>
    public override int AIEvaluate(Player CastingPlayer)
    {
        this.Select(CastingPlayer);

        TargetPosition.Clear();

        if (ValidTargets.Count > 0 && CastingPlayer.MilitaryPower >= ManpowerCost && CastingPlayer.Money >= GoldCost)
        {
            TargetPosition.Add(ValidTargets[0].position);
            return 50000;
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

        // As in the earlier stages, the target list holds only the stored wonder hex, and only
        // while its owner is the caster.
        if (CastingPlayer.WonderLocation != null && CastingPlayer.WonderLocation.owner == CastingPlayer.ID)
        {
            ValidTargets.Add(CastingPlayer.WonderLocation);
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

    public override bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position)
    {
        Hex wonderHex = World.GetInstance().hexes[Position[0]];

        // Full size (Vector3.one), the end of the 0.25, 0.5, 0.75 progression.
        wonderHex.WorldObject.transform.localScale = Vector3.one;

        GameObject particleEffect = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
        particleEffect.transform.position = new Vector3(wonderHex.GetWorldPosition().x, World.GetWorldHeightAt(HexCoordinates.HexToWorld3D(wonderHex.position)), wonderHex.GetWorldPosition().y);
        particleEffect.GetComponent<ParticleSystem>().Play();

        // The Victory card goes to the discard pile, fetched by name from Library like the stage
        // cards before it.
        CastingPlayer.GiveCardToDiscard(CastingPlayer.Library.transform.FindChild("Victory").gameObject);

        CastingPlayer.NetworkActionPoints = CastingPlayer.ActionPoints - ActionPointCost;
        CastingPlayer.GiveMoney(-GoldCost);
        CastingPlayer.AddMilitaryPower(-ManpowerCost);

        GameMessage.GetComponent<GameMessage>().ShowMsg(CastingPlayer.Name + " has completed a wonder! Victory is near.", 5);
        CastingPlayer.NetworkWonderLevel = 4;

        if (PlaySound != null)
        {
            AudioSource.PlayClipAtPoint(PlaySound, Position[0]);
        }
        return true;
    }
}
