/*
 * A card that builds a farm next to one of the caster's cities and adds a food card to the
 * caster's discard pile. Select lists hexes next to the caster's cities that the caster owns, hold
 * no building, city or resource, and include plains but not forest. AIEvaluate picks one at random
 * with a fixed score of 500. PlayOnTarget spawns the farm under the hex's chunk, resets the hex's
 * terrain, records it in the caster's Buildings, and links the new card to the hex.
 */
using UnityEngine;
using HoneyFramework;
using System.Collections.Generic;

public class Farm : CardTemplate
{
    void Start()
    {
    }

    public override int AIEvaluate(Player CastingPlayer)
    {
        Select(CastingPlayer);
        TargetPosition.Clear();
        if (ValidTargets.Count > 0 && CastingPlayer.MilitaryPower >= ManpowerCost && CastingPlayer.Money >= GoldCost)
        {
            TargetPosition.Add(ValidTargets[UnityEngine.Random.Range(0, ValidTargets.Count)].position);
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
            foreach (Vector3i offset in HexNeighbors.neighbours)
            {
                Vector3i neighbourPosition = city.position + offset;
                if (World.GetInstance().hexes.ContainsKey(neighbourPosition))
                {
                    Hex neighbour = World.GetInstance().hexes[neighbourPosition];
                    if (neighbour.owner == CastingPlayer.ID && !neighbour.HasBuilding && !neighbour.HasCity && !neighbour.HasResource && neighbour.terrainType.source.typeList.Contains(MHTerrain.Type.Plains) && !neighbour.terrainType.source.typeList.Contains(MHTerrain.Type.Forest))
                    {
                        // A hex next to two of the caster's cities is added once for each, so it
                        // has better odds in the random pick.
                        ValidTargets.Add(neighbour);
                        if (CastingPlayer.IsActive)
                        {
                            HexMarkers.instance.SetMarkerType(neighbour.position, HexMarkers.Layer.Friendly, 0f, 4, UtilsColor.HSVToRGB(1f, 1f, 1f));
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
        GameObject farmObject = (GameObject)Instantiate(Building, new Vector3(hex.GetWorldPosition().x, World.GetWorldHeightAt(HexCoordinates.HexToWorld3D(hex.position)), hex.GetWorldPosition().y), Quaternion.identity);
        Chunk chunk = Chunk.WorldToChunk(hex.GetWorldPosition());
        farmObject.transform.SetParent(chunk.chunkObject.transform.GetChild(1));
        // The hex takes the first terrain definition, and GenerateForegroundData is rerun
        // afterwards so it is built from that definition.
        hex.terrainType = TerrainDefinition.definitions[0];
        hex.GenerateForegroundData();
        hex.WorldObject = farmObject;
        CastingPlayer.Buildings.Add(hex.position, hex);
        UpdateBorders(hex);
        GameObject particles = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
        particles.transform.position = new Vector3(hex.GetWorldPosition().x, World.GetWorldHeightAt(HexCoordinates.HexToWorld3D(hex.position)), hex.GetWorldPosition().y);
        particles.GetComponent<ParticleSystem>().Play();
        // An even squared distance from the origin gives FoodChicken and an odd one gives
        // FoodCheese. For example, a squared distance of 4 gives FoodChicken and 3 gives
        // FoodCheese.
        if (hex.position.DistanceSquared(new Vector3i(0, 0, 0)) % 2 == 0)
        {
            // The card returned by GiveCardToDiscard is stored in the hex's ConnectedCards, tying
            // it to this farm.
            hex.ConnectedCards.Add(CastingPlayer.GiveCardToDiscard(CastingPlayer.Library.transform.FindChild("FoodChicken").gameObject));
        }
        else
        {
            hex.ConnectedCards.Add(CastingPlayer.GiveCardToDiscard(CastingPlayer.Library.transform.FindChild("FoodCheese").gameObject));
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
