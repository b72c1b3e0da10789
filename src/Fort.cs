/*
 * Card that builds a fort on an empty land hex the caster owns. Select keeps controlled hexes
 * owned by the caster that have no building, city or resource and are neither sea nor mountains.
 * AIEvaluate draws one hex at random and gives up if it is plains. PlayOnTarget flags the hex as a
 * fort, places the building model, resets the terrain and registers the hex in the caster's
 * Buildings.
 */
using System.Collections.Generic;
using UnityEngine;
using HoneyFramework;

public class Fort : CardTemplate
{

    public Fort() { }

    // Use this for initialization
    void Start()
    {

    }

    public override int AIEvaluate(Player CastingPlayer)
    {
        Select(CastingPlayer);

        TargetPosition.Clear();
        if (ValidTargets.Count > 0 && CastingPlayer.MilitaryPower >= ManpowerCost && CastingPlayer.Money >= GoldCost)
        {
            // There is one random draw per evaluation. A plains draw makes this call return -1
            // even when non-plains targets exist, so results can differ between calls.
            int i = Random.Range(0, ValidTargets.Count);
            if (!World.GetInstance().hexes[ValidTargets[i].position].terrainType.source.typeList.Contains(MHTerrain.Type.Plains))
            {
                TargetPosition.Add(ValidTargets[i].position);

                // Example: a non-plains hex inside the caster's borders that no city claims scores
                // 300. A hex on the border, or within a city's range, scores 50.
                if (CastingPlayer.InsideBorderHexes.ContainsKey(TargetPosition[0]) && !World.GetInstance().hexes[TargetPosition[0]].BelongsToCity)
                {
                    return 300;
                }
                else
                {
                    return 50;
                }
            }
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
        foreach (Hex hex in CastingPlayer.ControlledHexes.Values)
        {
            if (hex.owner == CastingPlayer.ID &&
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
        // HasFort is set together with HasBuilding, and HasBuilding keeps the hex out of later
        // Fort and Fortress target lists.
        hex.HasFort = true;

        // The prefab's own position is added as an offset to the hex position, and the prefab's
        // rotation is kept.
        GameObject newBuilding = (GameObject)Instantiate(Building, Building.transform.position + new Vector3(hex.GetWorldPosition().x, World.GetWorldHeightAt(HexCoordinates.HexToWorld3D(hex.position)), hex.GetWorldPosition().y), Building.transform.rotation);
        Chunk chunk = Chunk.WorldToChunk(hex.GetWorldPosition());
        newBuilding.transform.SetParent(chunk.chunkObject.transform.GetChild(1));

        hex.terrainType = TerrainDefinition.definitions[0];
        hex.GenerateForegroundData();
        hex.WorldObject = newBuilding;

        // Buildings is keyed by the hex position, and UpdateBorders runs once the hex is
        // registered.
        CastingPlayer.Buildings.Add(hex.position, hex);
        UpdateBorders(hex);

        GameObject obj = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
        obj.transform.position = new Vector3(hex.GetWorldPosition().x, World.GetWorldHeightAt(HexCoordinates.HexToWorld3D(hex.position)), hex.GetWorldPosition().y);
        obj.GetComponent<ParticleSystem>().Play();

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
