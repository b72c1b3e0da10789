/*
 * First stage of the wonder chain. It claims a free plains hex the player owns and spawns the
 * player's wonder model there at quarter scale. It then records the hex as WonderLocation, sets
 * wonder level 1 and puts the Library card named Wonder2 into the discard pile. AIEvaluate reuses
 * Select to fill ValidTargets and then chooses a target.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using HoneyFramework;

public class Wonder : CardTemplate {

	void Start () {
	
	}

    public override int AIEvaluate(Player CastingPlayer)
    {
        this.Select(CastingPlayer);

        TargetPosition.Clear();

        // The AI also needs three times the manpower and gold cost in reserve. It picks a random
        // valid hex and scores 300 per city, so 4 cities give 1200; -1 means the card cannot be
        // played.
        if (ValidTargets.Count > 0 && CastingPlayer.MilitaryPower >= ManpowerCost * 3 && CastingPlayer.Money >= GoldCost * 3)
        {
            TargetPosition.Add(ValidTargets[UnityEngine.Random.Range(0, ValidTargets.Count)].position);
            return 300 * CastingPlayer.Cities.Count;
        }

        return -1;
    }

    /// <summary>
    /// Map markers and base selection run only for the active player, so an AI evaluation builds
    /// ValidTargets without touching the display.
    /// </summary>
    public override void Select(Player CastingPlayer)
    {
        if (CastingPlayer.IsActive)
        {
            WorldHexSelector.RemoveSelectionMarker();
        }

        ValidTargets.Clear();

        // Valid hexes are owned by the caster, have no building, city or resource, and have plains
        // terrain that is not sea.
        foreach (Hex h in CastingPlayer.ControlledHexes.Values)
        {
            if (h.owner == CastingPlayer.ID && !h.HasBuilding && !h.HasCity && !h.HasResource
                && !h.terrainType.source.typeList.Contains(MHTerrain.Type.Sea)
                && h.terrainType.source.typeList.Contains(MHTerrain.Type.Plains))
            {
                ValidTargets.Add(h);
                if (CastingPlayer.IsActive)
                {
                    // Hue 1 with full saturation and value gives red.
                    HexMarkers.instance.SetMarkerType(h.position, HexMarkers.Layer.Friendly, 0.0f, 4, UtilsColor.HSVToRGB(1.0f, 1.0f, 1.0f));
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
        // Only the first position is used, and it must be a key of the world's hex table.
        Hex newHex = World.GetInstance().hexes[Position[0]];

        newHex.owner = CastingPlayer.ID;
        newHex.temp_owner = CastingPlayer.ID;
        newHex.HasBuilding = true;
        newHex.HasWonder = true;

        // Spawns the caster's prefab from Globals.Wonders, indexed by player ID. It is placed at
        // the prefab's own offset plus the hex's world x and z and the terrain height there,
        // keeping the prefab's rotation.
        GameObject newBuilding = (GameObject)GameObject.Instantiate(Globals.Wonders[(int)CastingPlayer.ID], Globals.Wonders[(int)CastingPlayer.ID].transform.position + new Vector3(newHex.GetWorldPosition().x, World.GetWorldHeightAt(HexCoordinates.HexToWorld3D(newHex.position)), newHex.GetWorldPosition().y), Globals.Wonders[(int)CastingPlayer.ID].transform.rotation);
        // Quarter scale; the later stages grow the same object to 0.5, 0.75 and full size.
        newBuilding.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);

        // Swaps the hex to terrain definition 0 before regenerating its foreground data, so the
        // regeneration works from the new terrain.
        newHex.terrainType = TerrainDefinition.definitions[0];
        newHex.GenerateForegroundData();

        newHex.WorldObject = newBuilding;

        CastingPlayer.Buildings.Add(newHex.position, newHex);
        // The later stage cards target only this stored hex and reuse its WorldObject.
        CastingPlayer.WonderLocation = newHex;

        UpdateBorders(newHex);

        GameObject particleEffect = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
        particleEffect.transform.position = new Vector3(newHex.GetWorldPosition().x, World.GetWorldHeightAt(HexCoordinates.HexToWorld3D(newHex.position)), newHex.GetWorldPosition().y);
        particleEffect.GetComponent<ParticleSystem>().Play();

        CastingPlayer.GiveCardToDiscard(CastingPlayer.Library.transform.FindChild("Wonder2").gameObject);

        // Action points are charged through NetworkActionPoints from their current value; gold and
        // manpower are reduced by passing negative amounts.
        CastingPlayer.NetworkActionPoints = CastingPlayer.ActionPoints - ActionPointCost;
        CastingPlayer.GiveMoney(-GoldCost);
        CastingPlayer.AddMilitaryPower(-ManpowerCost);

        GameMessage.GetComponent<GameMessage>().ShowMsg(CastingPlayer.Name + " has started the construction of a wonder!", 5);
        CastingPlayer.NetworkWonderLevel = 1;

        if (PlaySound != null)
        {
            AudioSource.PlayClipAtPoint(PlaySound, Position[0]);
        }
        return true;
    }

}
