/*
 * Card that places the Building prefab on a forest hex next to one of the caster's cities. Select
 * checks each neighbour of each city, and AIEvaluate picks a candidate at random with a score of
 * 500. PlayOnTarget creates the building, replaces the forest terrain, records the building and
 * links a Wood card from the Library to the hex through the discard pile.
 */
using UnityEngine;
using System.Collections.Generic;
using HoneyFramework;

public class Woodcutter : CardTemplate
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
            // A forest hex next to two cities is added once per city, so it is more likely to be
            // picked here.
            TargetPosition.Add(ValidTargets[Random.Range(0, ValidTargets.Count)].position);
            return 500;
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
        
        foreach (Hex city in CastingPlayer.Cities.Values)
        {
            foreach (Vector3i neighbour in HexNeighbors.neighbours)
            {
                Vector3i position = city.position + neighbour;
                // For cities at the map edge, some offsets leave the map; ContainsKey skips those
                // positions.
                if (World.GetInstance().hexes.ContainsKey(position))
                {
                    Hex hex = World.GetInstance().hexes[position];
                    if (hex.owner == CastingPlayer.ID && !hex.HasBuilding && !hex.HasCity && !hex.HasResource && hex.terrainType.source.typeList.Contains(MHTerrain.Type.Forest))
                    {
                        ValidTargets.Add(hex);
                        if (CastingPlayer.IsActive)
                        {
                            HexMarkers.instance.SetMarkerType(hex.position, HexMarkers.Layer.Friendly, 0.0f, 4, UtilsColor.HSVToRGB(1.0f, 1.0f, 1.0f));
                        }
                    }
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

        hex.owner = CastingPlayer.ID;
        hex.temp_owner = CastingPlayer.ID;
        hex.HasBuilding = true;

        // The prefab's own position offset and rotation are kept, and the hex's world x, the
        // terrain height and the hex's world y (as z) are added on.
        GameObject newBuilding = (GameObject)Instantiate(Building, Building.transform.position + new Vector3(hex.GetWorldPosition().x, World.GetWorldHeightAt(HexCoordinates.HexToWorld3D(hex.position)), hex.GetWorldPosition().y), Building.transform.rotation);
        Chunk chunk = HoneyFramework.Chunk.WorldToChunk(hex.GetWorldPosition());
        newBuilding.transform.SetParent(chunk.chunkObject.transform.GetChild(1));
        
        // The forest terrain is replaced by the first terrain definition, and foreground data is
        // then regenerated for the new terrain.
        hex.terrainType = TerrainDefinition.definitions[0];
        hex.GenerateForegroundData();
        
        hex.WorldObject = newBuilding;

        CastingPlayer.Buildings.Add(hex.position, hex);

        UpdateBorders(hex);

        GameObject sparkObject = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
        sparkObject.transform.position = new Vector3(hex.GetWorldPosition().x, World.GetWorldHeightAt(HexCoordinates.HexToWorld3D(hex.position)), hex.GetWorldPosition().y);
        sparkObject.GetComponent<ParticleSystem>().Play();

        // The Library child named Wood is passed to GiveCardToDiscard, and the card it returns is
        // kept in the hex's ConnectedCards.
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
