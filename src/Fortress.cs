/*
 * Card that builds a fortress on an empty land hex the caster owns and grants a Wood card tied to
 * that hex. Its targets follow the fort card's rules: controlled hexes owned by the caster with no
 * building, city or resource, excluding sea and mountains. AIEvaluate picks a random target and
 * scores hexes inside the caster's borders higher. PlayOnTarget sets the fort and fortress flags,
 * places the model, swaps the terrain, registers the building and charges the costs.
 */
using System.Collections.Generic;
using UnityEngine;
using HoneyFramework;

public class Fortress : CardTemplate {

   public Fortress() { }

    // Use this for initialization
    void Start() {

    }

    public override int AIEvaluate (Player CastingPlayer)
    {
        Select(CastingPlayer);

        TargetPosition.Clear();
        if (ValidTargets.Count > 0 && CastingPlayer.MilitaryPower >= ManpowerCost && CastingPlayer.Money >= GoldCost)
        {
            TargetPosition.Add(ValidTargets[Random.Range(0, ValidTargets.Count)].position);

            // A hex in InsideBorderHexes scores 1000 and any other hex scores 500. Plains hexes
            // are not rejected here.
            if (CastingPlayer.InsideBorderHexes.ContainsKey(TargetPosition[0]))
            {
                return 1000;
            }
            else
            {
                return 500;
            }
        }

        return -1;
    }

    public override void Select(Player CastingPlayer) {
		if (CastingPlayer.IsActive) {
			WorldHexSelector.RemoveSelectionMarker ();
		}

		ValidTargets.Clear ();
        foreach (Hex hex in CastingPlayer.ControlledHexes.Values)
        {
            if(hex.owner == CastingPlayer.ID &&
                !hex.HasBuilding &&
                !hex.HasCity &&
                !hex.HasResource &&
                !hex.terrainType.source.typeList.Contains(MHTerrain.Type.Sea) &&
                !hex.terrainType.source.typeList.Contains(MHTerrain.Type.Mountains)
            )
            {
                ValidTargets.Add(hex);
                if (CastingPlayer.IsActive)
                {
                    HexMarkers.instance.SetMarkerType(hex.position, HexMarkers.Layer.Friendly, 0, 4, UtilsColor.HSVToRGB(1, 1, 1));
                }
            }
        }
		if (CastingPlayer.IsActive) {
			base.Select (CastingPlayer);
		}
	}

	public override bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position) {
        Hex hex = World.GetInstance().hexes[Position[0]];

        hex.owner = CastingPlayer.ID;
        hex.temp_owner = CastingPlayer.ID;
        hex.HasBuilding = true;
        hex.HasFort = true;
        // HasFort is set as well as HasFortress, so checks on HasFort also see this hex.
        hex.HasFortress = true;

        GameObject newBuilding = (GameObject)Instantiate(Building, Building.transform.position + new Vector3(hex.GetWorldPosition().x, World.GetWorldHeightAt(HexCoordinates.HexToWorld3D(hex.position)), hex.GetWorldPosition().y), Building.transform.rotation);
        Chunk chunk = Chunk.WorldToChunk(hex.GetWorldPosition());
        newBuilding.transform.SetParent(chunk.chunkObject.transform.GetChild(1));

        // The terrain becomes definitions[0] before GenerateForegroundData is called on the hex.
        hex.terrainType = TerrainDefinition.definitions[0];
        hex.GenerateForegroundData();
        hex.WorldObject = newBuilding;

        CastingPlayer.Buildings.Add(hex.position, hex);
        UpdateBorders(hex);

        GameObject obj = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
        obj.transform.position = new Vector3(hex.GetWorldPosition().x, World.GetWorldHeightAt(HexCoordinates.HexToWorld3D(hex.position)), hex.GetWorldPosition().y);
        obj.GetComponent<ParticleSystem>().Play();

        // The Wood card is looked up by child name under the caster's Library and given to the
        // discard pile. The returned object is stored in the hex's ConnectedCards.
        hex.ConnectedCards.Add(CastingPlayer.GiveCardToDiscard(CastingPlayer.Library.transform.FindChild("Wood").gameObject));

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
