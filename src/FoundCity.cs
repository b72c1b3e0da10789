/*
 * Card that founds a new city on a plains road hex the caster owns. Select takes hexes from the
 * caster's Roads that are plains, owned by the caster and free of city, city range, building and
 * resource. AIEvaluate picks one at random with a very high score of 150000. PlayOnTarget spawns
 * and sets up the City object, claims the surrounding hexes for the city, registers it in Cities
 * and announces it.
 */
using System.Collections.Generic;
using UnityEngine;
using HoneyFramework;

public class FoundCity : CardTemplate {

   public FoundCity() { }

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
            return 150000;
        }

        return -1;
    }

    public override void Select(Player CastingPlayer) {
		if (CastingPlayer.IsActive) {
			WorldHexSelector.RemoveSelectionMarker ();
		}

		ValidTargets.Clear ();
        foreach (Hex hex in CastingPlayer.Roads.Values)
        {
            if (hex.terrainType.source.typeList.Contains(MHTerrain.Type.Plains) && !hex.HasCity && !hex.BelongsToCity && !hex.HasBuilding && hex.owner == CastingPlayer.ID && !hex.HasResource)
            {
                ValidTargets.Add(hex);
                if (CastingPlayer.IsActive) {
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
        hex.HasCity = true;
        GameObject newBuilding = (GameObject)Instantiate(Building, new Vector3(hex.GetWorldPosition().x, World.GetWorldHeightAt(HexCoordinates.HexToWorld3D(hex.position)), hex.GetWorldPosition().y), Quaternion.identity);
        Chunk chunk = Chunk.WorldToChunk(hex.GetWorldPosition());
        newBuilding.transform.SetParent(chunk.chunkObject.transform.GetChild(1));
        // Names rotate through CityNames. With ["A", "B"], the city is named A and the list
        // becomes ["B", "New A"]. An empty list makes CityNames[0] throw.
        newBuilding.name = CastingPlayer.CityNames[0];
        CastingPlayer.CityNames.Add("New " + CastingPlayer.CityNames[0]);
        CastingPlayer.CityNames.RemoveAt(0);
        // The instance is activated before its City component is set up.
        newBuilding.SetActive(true);
        newBuilding.GetComponent<City>().Owner = CastingPlayer;
        newBuilding.GetComponent<City>().SetName(newBuilding.name);
        // The new city starts with a population equal to ManpowerCost, the same amount deducted
        // from the caster's military power below.
        newBuilding.GetComponent<City>().IncreasePopulation(ManpowerCost);
        newBuilding.GetComponent<City>().SetCapital(false);
        newBuilding.GetComponent<City>().SetColor(CastingPlayer.PlayerColor);

        // Every hex within range 2 of the site is flagged BelongsToCity. This excludes those hexes
        // from later city founding and lowers the fort card's AI score there.
        foreach (Vector3i cityHex in HexNeighbors.GetRange(hex.position, 2))
        {
            World.GetInstance().hexes[cityHex].BelongsToCity = true;
        }

        hex.WorldObject = newBuilding;

        CastingPlayer.Cities.Add(hex.position, hex);
        UpdateBorders(hex);

        GameObject obj = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
        obj.transform.position = new Vector3(hex.GetWorldPosition().x, World.GetWorldHeightAt(HexCoordinates.HexToWorld3D(hex.position)), hex.GetWorldPosition().y);
        obj.GetComponent<ParticleSystem>().Play();

        CastingPlayer.NetworkActionPoints = CastingPlayer.ActionPoints - ActionPointCost;
        CastingPlayer.GiveMoney(-GoldCost);
        CastingPlayer.AddMilitaryPower(-ManpowerCost);

        GameMessage.GetComponent<GameMessage>().ShowMsg( newBuilding.name + " was founded!", 5);

        if (PlaySound != null)
        {
            AudioSource.PlayClipAtPoint(PlaySound, Position[0]);
        }

        return true;
	}
}
