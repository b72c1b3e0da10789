/*
 * Card that founds a player's capital on an open plains hex. Select collects candidates,
 * AIEvaluate picks one from the world's CityValues list, and PlayOnTarget creates the city, sets
 * hex flags and player collections, claims free neighbours, reserves the surrounding area and then
 * pays the costs. Select rejects reserved hexes, which keeps later start cities apart.
 */
using UnityEngine;
using System.Collections.Generic;
using HoneyFramework;

public class PlaceStartCity : CardTemplate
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
            // CityValues is walked from the last entry down; the first entry whose hex passed
            // Select becomes the target, with a fixed score of 10000.
            for (int i = World.GetInstance().CityValues.Count - 1; i >= 0; i--)
            {
                if (ValidTargets.Contains(World.GetInstance().CityValues[i].Value))
                {
                    TargetPosition.Add(World.GetInstance().CityValues[i].Value.position);
                    return 10000;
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
        
        foreach (Hex hex in World.GetInstance().LandHexes.Values)
        {
            if (hex.terrainType.source.typeList.Contains(MHTerrain.Type.Plains))
            {
                // The hex may be unowned or already the caster's, but it must be empty and outside
                // any city's reserved area.
                if ((hex.owner == -1 || hex.owner == CastingPlayer.ID) &&
                    !hex.HasCity && !hex.HasBuilding && !hex.BelongsToCity && !hex.HasResource)
                {
                    ValidTargets.Add(hex);
                    if (CastingPlayer.IsActive)
                    {
                        HexMarkers.instance.SetMarkerType(hex.position, HexMarkers.Layer.Friendly, 0.0f, 4, UtilsColor.HSVToRGB(1.0f, 1.0f, 1.0f));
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
        hex.CapitalForPlayer = CastingPlayer.ID;
        hex.HasCity = true;

        // The city is placed at the hex's world x, the terrain height there, and the hex's world y
        // used as the z coordinate.
        GameObject newCity = (GameObject)Instantiate(Building, new Vector3(hex.GetWorldPosition().x, World.GetWorldHeightAt(HexCoordinates.HexToWorld3D(hex.position)), hex.GetWorldPosition().y), Quaternion.identity);
        newCity.GetComponent<City>().Name = newCity.name;
        newCity.GetComponent<City>().Population = 1000;
        Chunk chunk = HoneyFramework.Chunk.WorldToChunk(hex.GetWorldPosition());

        newCity.transform.SetParent(chunk.chunkObject.transform.GetChild(1));
        // City names rotate: the first name is used and a "New" variant joins the back, so with
        // names A, B the city is A and the list becomes B, New A.
        newCity.name = CastingPlayer.CityNames[0];
        CastingPlayer.CityNames.Add("New " + CastingPlayer.CityNames[0]);
        CastingPlayer.CityNames.RemoveAt(0);

        newCity.SetActive(true);
        newCity.GetComponent<City>().Owner = CastingPlayer;
        newCity.GetComponent<City>().SetName(newCity.name);
        newCity.GetComponent<City>().IncreasePopulation(2500);
        newCity.GetComponent<City>().SetCapital(true);
        newCity.GetComponent<City>().SetColor(CastingPlayer.PlayerColor);

        hex.WorldObject = newCity;

        CastingPlayer.Cities.Add(hex.position, hex);
        CastingPlayer.ControlledHexes.Add(hex.position, hex);
        CastingPlayer.CapitalCity = hex;

        // The capital also starts with a road, recorded in the road layer, in the hex flag and in
        // the player's road list.
        HoneyFramework.Roads.SetRoad(hex.position, true);
        World.GetInstance().hexes[hex.position].HasRoad = true;
        CastingPlayer.Roads.Add(hex.position, hex);

        UpdateBorders(hex);

        GameObject sparkObject = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
        sparkObject.transform.position = HexCoordinates.HexToWorld3D(hex.position);
        sparkObject.GetComponent<ParticleSystem>().Play();
        
        foreach (Vector3i direction in HexNeighbors.neighbours)
        {
            Vector3i position = Position[0] + direction;
            // At the map edge some neighbour offsets point off the map; those positions are
            // skipped.
            if (!World.GetInstance().hexes.ContainsKey(position))
            {
                continue;
            }
            Hex neighbour = World.GetInstance().hexes[position];
            // Only unowned neighbours without a city are claimed; hexes held by other players keep
            // their owner.
            if (neighbour.owner == -1 && !World.GetInstance().hexes[position].HasCity)
            {
                neighbour.owner = CastingPlayer.ID;
                CastingPlayer.ControlledHexes.Add(neighbour.position, neighbour);
                UpdateBorders(neighbour);
            }
        }

        // Every hex in range 2 is flagged BelongsToCity, which Select rejects for any later start
        // city.
        foreach (Vector3i position in HexNeighbors.GetRange(hex.position, 2))
        {
            World.GetInstance().hexes[position].BelongsToCity = true;
        }
        
        // Costs are paid only after the city is fully set up.
        CastingPlayer.NetworkActionPoints = CastingPlayer.ActionPoints - ActionPointCost;
        CastingPlayer.GiveMoney(-GoldCost);
        CastingPlayer.AddMilitaryPower(-ManpowerCost);

        this.GameMessage.GetComponent<GameMessage>().ShowMsg(newCity.name + " was founded!", 5.0f);

        if (PlaySound != null)
        {
            AudioSource.PlayClipAtPoint(PlaySound, Position[0]);
        }

        return true;
    }
}
