/*
 * Third wonder stage. It targets the player's WonderLocation while they still own it. Playing it
 * enlarges the wonder model to three-quarter scale, sets wonder level 3 and discards the Library
 * card named Wonder4 for later use. Select builds the single-entry target list that AIEvaluate
 * reads.
 */
using UnityEngine;
using System.Collections.Generic;
using HoneyFramework;

public class Wonder3 : CardTemplate {

	void Start () {
	
	}

    public override int AIEvaluate(Player CastingPlayer)
    {
        this.Select(CastingPlayer);

        TargetPosition.Clear();

        // With one stored wonder hex there is at most one target, so the first entry is taken; the
        // fixed score of 50000 applies whenever costs are met.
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

        // Ownership is checked again at each Select, so losing the hex after an earlier stage
        // blocks this one.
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

        // Grows the WorldObject placed by the first stage; the particle effect and sound below
        // mark the change.
        wonderHex.WorldObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);

        GameObject particleEffect = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
        particleEffect.transform.position = new Vector3(wonderHex.GetWorldPosition().x, World.GetWorldHeightAt(HexCoordinates.HexToWorld3D(wonderHex.position)), wonderHex.GetWorldPosition().y);
        particleEffect.GetComponent<ParticleSystem>().Play();

        // Putting the Wonder4 card into the discard pile lets the chain continue to its last
        // stage.
        CastingPlayer.GiveCardToDiscard(CastingPlayer.Library.transform.FindChild("Wonder4").gameObject);

        CastingPlayer.NetworkActionPoints = CastingPlayer.ActionPoints - ActionPointCost;
        CastingPlayer.GiveMoney(-GoldCost);
        CastingPlayer.AddMilitaryPower(-ManpowerCost);

        GameMessage.GetComponent<GameMessage>().ShowMsg(CastingPlayer.Name + " has completed stage three of a wonder!", 5);
        CastingPlayer.NetworkWonderLevel = 3;

        if (PlaySound != null)
        {
            AudioSource.PlayClipAtPoint(PlaySound, Position[0]);
        }
        return true;
    }
}
