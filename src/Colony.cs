/*
 * A card that founds a new city on an empty coastal plains hex. Select offers targets only when
 * the caster already has a coastal city. It lists coastal land hexes that are unowned or the
 * caster's, hold no city, city land, building or resource, and include plains. PlayOnTarget checks
 * that the target has water neighbours. It then claims the hex, lays a road, spawns the city
 * object under its chunk, names it from the caster's CityNames queue, marks nearby hexes as city
 * land, and charges the card's costs. AIEvaluate picks a random target.
 */
using UnityEngine;
using HoneyFramework;
using System.Collections.Generic;

public class Colony : CardTemplate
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
            // This fixed score is far above the other fixed scores in these cards, such as 15000
            // for DeclareWar or 2500 for Crystals.
            return 100000;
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
        // One coastal city is enough to unlock every qualifying coastal hex on the map, not only
        // the hexes near that city.
        bool hasCoastalCity = false;
        foreach (Hex city in CastingPlayer.Cities.Values)
        {
            if (World.GetInstance().CoastalLandHexes.ContainsKey(city.position))
            {
                hasCoastalCity = true;
                break;
            }
        }
        if (hasCoastalCity)
        {
            foreach (Hex hex in World.GetInstance().CoastalLandHexes.Values)
            {
                if (hex.owner == -1 || hex.owner == CastingPlayer.ID)
                {
                    if (!hex.HasCity && !hex.BelongsToCity && !hex.HasBuilding && hex.terrainType.source.typeList.Contains(MHTerrain.Type.Plains) && !hex.HasResource)
                    {
                        ValidTargets.Add(hex);
                        if (CastingPlayer.IsActive)
                        {
                            HexMarkers.instance.SetMarkerType(hex.position, HexMarkers.Layer.Friendly, 0f, 4, UtilsColor.HSVToRGB(1f, 1f, 1f));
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
        if (GetNumberOfWaterNeighbours(hex.position) <= 0)
        {
            // Returning false before any change leaves the hex and the caster's money and manpower
            // untouched.
            return false;
        }
        hex.owner = CastingPlayer.ID;
        hex.temp_owner = CastingPlayer.ID;
        hex.HasCity = true;
        Roads.SetRoad(Position[0], true);
        World.GetInstance().hexes[Position[0]].HasRoad = true;
        // The hex may already be the caster's, with a road of its own.
        CastingPlayer.Roads[hex.position] = hex;
        GameObject cityObject = (GameObject)Instantiate(Building, new Vector3(hex.GetWorldPosition().x, World.GetWorldHeightAt(HexCoordinates.HexToWorld3D(hex.position)), hex.GetWorldPosition().y), Quaternion.identity);
        Chunk chunk = Chunk.WorldToChunk(hex.GetWorldPosition());
        cityObject.transform.SetParent(chunk.chunkObject.transform.GetChild(1));
        // Names rotate through the queue. With CityNames [A, B], the city is named A and the list
        // becomes [B, New A].
        cityObject.name = CastingPlayer.CityNames[0];
        CastingPlayer.CityNames.Add("New " + CastingPlayer.CityNames[0]);
        CastingPlayer.CityNames.RemoveAt(0);
        cityObject.SetActive(true);
        cityObject.GetComponent<City>().Owner = CastingPlayer;
        cityObject.GetComponent<City>().SetName(cityObject.name);
        // The city's population grows by ManpowerCost, the same amount taken from the caster's
        // military power below.
        cityObject.GetComponent<City>().IncreasePopulation(ManpowerCost);
        cityObject.GetComponent<City>().SetCapital(false);
        cityObject.GetComponent<City>().SetColor(CastingPlayer.PlayerColor);
        // Every hex within range 2 is flagged as city land. Colony's Select rejects such hexes, so
        // later cities cannot be founded inside this one's area.
        foreach (Vector3i cityHex in HexNeighbors.GetRange(hex.position, 2))
        {
            World.GetInstance().hexes[cityHex].BelongsToCity = true;
        }
        hex.WorldObject = cityObject;
        // Adding the hex to Cities makes the new city count for CollectTaxes, Convoys, Farm and
        // the coastal check of later Colony plays.
        CastingPlayer.Cities.Add(hex.position, hex);
        UpdateBorders(hex);
        GameObject particles = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
        particles.transform.position = new Vector3(hex.GetWorldPosition().x, World.GetWorldHeightAt(HexCoordinates.HexToWorld3D(hex.position)), hex.GetWorldPosition().y);
        particles.GetComponent<ParticleSystem>().Play();
        CastingPlayer.NetworkActionPoints = CastingPlayer.ActionPoints - ActionPointCost;
        CastingPlayer.GiveMoney(-GoldCost);
        CastingPlayer.AddMilitaryPower(-ManpowerCost);
        GameMessage.GetComponent<GameMessage>().ShowMsg(cityObject.name + " was founded!", 5f);
        if (PlaySound != null)
        {
            AudioSource.PlayClipAtPoint(PlaySound, Position[0]);
        }
        return true;
    }
}
