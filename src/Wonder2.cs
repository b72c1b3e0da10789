/*
 * Second wonder stage. Its only possible target is the player's WonderLocation, and only while the
 * player still owns it. Playing it grows the existing wonder model to half scale, sets wonder
 * level 2 and puts the Library card named Wonder3 into the discard pile. AIEvaluate fills
 * ValidTargets through Select before checking costs.
 */
using UnityEngine;
using System.Collections.Generic;
using HoneyFramework;

public class Wonder2 : CardTemplate {

	void Start () {
	
	}

    public override int AIEvaluate(Player CastingPlayer)
    {
        this.Select(CastingPlayer);

        TargetPosition.Clear();

        // The AI needs only the plain costs here and returns a fixed 50000, far above the first
        // stage's 300 per city.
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

        // If the wonder hex has changed owner, ValidTargets stays empty and the card has no
        // target.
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

        // Resizes the model stored on the hex by the first stage; no new object is spawned.
        wonderHex.WorldObject.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

        GameObject particleEffect = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
        particleEffect.transform.position = new Vector3(wonderHex.GetWorldPosition().x, World.GetWorldHeightAt(HexCoordinates.HexToWorld3D(wonderHex.position)), wonderHex.GetWorldPosition().y);
        particleEffect.GetComponent<ParticleSystem>().Play();

        // Puts the next stage card, found by name under Library, into the discard pile.
        CastingPlayer.GiveCardToDiscard(CastingPlayer.Library.transform.FindChild("Wonder3").gameObject);

        CastingPlayer.NetworkActionPoints = CastingPlayer.ActionPoints - ActionPointCost;
        CastingPlayer.GiveMoney(-GoldCost);
        CastingPlayer.AddMilitaryPower(-ManpowerCost);

        GameMessage.GetComponent<GameMessage>().ShowMsg(CastingPlayer.Name + " has completed stage two of a wonder!", 5);
        CastingPlayer.NetworkWonderLevel = 2;

        if (PlaySound != null)
        {
            AudioSource.PlayClipAtPoint(PlaySound, Position[0]);
        }
        return true;
    }

}
