/*
 * Card that founds a building on a free plains or hills hex beside one of the caster's cities.
 * Select scans each neighbour of each city, and AIEvaluate picks a random candidate with a score
 * of 700. PlayOnTarget places the Building prefab, converts the hex, registers it in the caster's
 * Cities and puts two Bless cards into the discard pile, linked to the hex.
 */
using System.Collections.Generic;
using UnityEngine;
using HoneyFramework;
using System.Linq;


public class Cathedral : CardTemplate {
    public Cathedral() {

    }

    void Start() {

    }

    public override int AIEvaluate(Player CastingPlayer) {
        Select(CastingPlayer);
        TargetPosition.Clear();
        if (ValidTargets.Count>0 && CastingPlayer.MilitaryPower>=ManpowerCost
            && CastingPlayer.Money>=GoldCost) {
            TargetPosition.Add(ValidTargets[UnityEngine.Random.Range(0, ValidTargets.Count)].position);
            return 700;
        } else return -1;
    }

    public override void Select(Player CastingPlayer) {
        if (CastingPlayer.IsActive) { WorldHexSelector.RemoveSelectionMarker(); }
        ValidTargets.Clear();
        foreach (Hex c in CastingPlayer.Cities.Values) {
            foreach (Vector3i d in HexNeighbors.neighbours) {
                Vector3i p = c.position + d;
                if (World.GetInstance().hexes.ContainsKey(p)) {
                    Hex h = World.GetInstance().hexes[p];
                    if (h.owner==CastingPlayer.ID && !h.HasBuilding && !h.HasCity && !h.HasResource) {
                        if (h.terrainType.source.typeList.Contains(MHTerrain.Type.Plains) || h.terrainType.source.typeList.Contains(MHTerrain.Type.Hills)) {
                            // A hex next to two of the caster's cities is added once per city, so
                            // it appears more than once and is more likely to be picked at random.
                            ValidTargets.Add(h);
                            if (CastingPlayer.IsActive) HexMarkers.instance.SetMarkerType(h.position, HexMarkers.Layer.Friendly, 0, 4, UtilsColor.HSVToRGB(1,1,1));
                        }
                    }
                }
            }
        }
        if (CastingPlayer.IsActive) base.Select(CastingPlayer);
    }

    public override bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position) {

        //do action

        Hex h = World.GetInstance().hexes[Position[0]];
        h.owner = CastingPlayer.ID;
        h.temp_owner = CastingPlayer.ID;
        h.HasBuilding = true;
        // The x and y of GetWorldPosition give the 3D x and z, and the height comes from
        // World.GetWorldHeightAt, so the prefab sits at the terrain height for that hex.
        var newBuild = (GameObject)Instantiate(Building,new Vector3(h.GetWorldPosition().x,World.GetWorldHeightAt(HexCoordinates.HexToWorld3D(h.position)),h.GetWorldPosition().y),Building.transform.rotation); 
        Chunk chunk = Chunk.WorldToChunk(h.GetWorldPosition());
        newBuild.transform.SetParent(chunk.chunkObject.transform.GetChild(1));
        h.terrainType = TerrainDefinition.definitions[0];
        h.GenerateForegroundData();
        h.WorldObject = newBuild;
        // Adding the hex to Cities makes its own neighbours candidates for later Select calls.
        CastingPlayer.Cities.Add(h.position,h);
        UpdateBorders(h);

        GameObject go = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
        go.transform.position = new Vector3(h.GetWorldPosition().x,World.GetWorldHeightAt(HexCoordinates.HexToWorld3D(h.position)),h.GetWorldPosition().y);
        go.GetComponent<ParticleSystem>().Play();

        // Each card given to the discard pile is also stored in the hex's ConnectedCards.
        h.ConnectedCards.Add(CastingPlayer.GiveCardToDiscard(CastingPlayer.Library.transform.FindChild("Bless").gameObject));
        h.ConnectedCards.Add(CastingPlayer.GiveCardToDiscard(CastingPlayer.Library.transform.FindChild("Bless").gameObject));


        CastingPlayer.NetworkActionPoints = CastingPlayer.ActionPoints-ActionPointCost;
        CastingPlayer.GiveMoney(-GoldCost);
        CastingPlayer.AddMilitaryPower(-ManpowerCost);

        if (PlaySound!=null) AudioSource.PlayClipAtPoint(PlaySound, Position[0]);
        return true;
    }
}
