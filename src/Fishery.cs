/*
 * Card that puts a building on a coastal plains hex next to one of the caster's cities and adds a
 * Fish or Fish2 card to the caster's discard pile. Select walks the neighbour offsets of each city
 * and keeps hexes that are caster-owned, empty, non-forest plains and listed in CoastalLandHexes.
 * AIEvaluate picks one at random with a score of 600. PlayOnTarget builds on the hex, swaps its
 * terrain, registers the building and links the granted card to the hex through ConnectedCards.
 */
using System.Collections.Generic;
using UnityEngine;
using HoneyFramework;

public class Fishery : CardTemplate {

   public Fishery() { }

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
            return 600;
        }

        return -1;
    }

    public override void Select(Player CastingPlayer) {
		if (CastingPlayer.IsActive) {
			WorldHexSelector.RemoveSelectionMarker ();
		}

		ValidTargets.Clear ();
        foreach (Hex city in CastingPlayer.Cities.Values)
        {
            foreach (Vector3i rel_pos in HexNeighbors.neighbours)
            {
                Vector3i pos = city.position + rel_pos;
                // Offsets from a city near the map edge can point outside the world, so the
                // position is checked before indexing hexes.
                if (World.GetInstance().hexes.ContainsKey(pos))
                {
                    Hex hex = World.GetInstance().hexes[pos];

                    if (hex.owner == CastingPlayer.ID &&
                        !hex.HasBuilding &&
                        !hex.HasCity &&
                        !hex.HasResource &&
                        hex.terrainType.source.typeList.Contains(MHTerrain.Type.Plains) &&
                        !hex.terrainType.source.typeList.Contains(MHTerrain.Type.Forest) &&
                        World.GetInstance().CoastalLandHexes.ContainsKey(pos)
                    )
                    {
                        // A hex that borders two cities is added once for each city, so the random
                        // pick in AIEvaluate weights it more heavily.
                        ValidTargets.Add(hex);
                        if (CastingPlayer.IsActive)
                        {
                            HexMarkers.instance.SetMarkerType(hex.position, HexMarkers.Layer.Friendly, 0, 4, UtilsColor.HSVToRGB(1, 1, 1));
                        }
                    }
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

        // The building's x and z come from the hex's world x and y, and its height is sampled from
        // the terrain at that hex. It is parented to child 1 of the chunk object that contains the
        // hex.
        GameObject newBuilding = (GameObject)Instantiate(Building, new Vector3(hex.GetWorldPosition().x, World.GetWorldHeightAt(HexCoordinates.HexToWorld3D(hex.position)), hex.GetWorldPosition().y), Quaternion.identity);
        Chunk chunk = Chunk.WorldToChunk(hex.GetWorldPosition());
        newBuilding.transform.SetParent(chunk.chunkObject.transform.GetChild(1));

        // GenerateForegroundData is called after the terrain is replaced with definitions[0], so
        // it works from that definition rather than the original plains.
        hex.terrainType = TerrainDefinition.definitions[0];
        hex.GenerateForegroundData();
        hex.WorldObject = newBuilding;

        CastingPlayer.Buildings.Add(hex.position, hex);
        UpdateBorders(hex);

        GameObject obj = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
        obj.transform.position = new Vector3(hex.GetWorldPosition().x, World.GetWorldHeightAt(HexCoordinates.HexToWorld3D(hex.position)), hex.GetWorldPosition().y);
        obj.GetComponent<ParticleSystem>().Play();

        // The parity of DistanceSquared from the hex position to the origin decides the granted
        // card: even gives Fish, odd gives Fish2. The returned card is stored on the hex in
        // ConnectedCards.
        if (hex.position.DistanceSquared(new Vector3i(0, 0, 0)) % 2 == 0)
        {
            hex.ConnectedCards.Add(CastingPlayer.GiveCardToDiscard(CastingPlayer.Library.transform.FindChild("Fish").gameObject));
        }
        else
        {
            hex.ConnectedCards.Add(CastingPlayer.GiveCardToDiscard(CastingPlayer.Library.transform.FindChild("Fish2").gameObject));
        }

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
