// Stand-in for HoneyFramework's Hex, TerrainDefinition and MHTerrain (hex engine asset not available here): the state of one map hex and its terrain type.
using System.Collections.Generic;
using UnityEngine;

namespace HoneyFramework
{
    public class Hex
    {
        public Vector3i position;
        public TerrainDefinition terrainType;

        /// <summary>
        /// Player IDs; -1 is neutral (owner) or nobody (temp_owner, CapitalForPlayer).
        /// </summary>
        public sbyte owner = -1;
        public sbyte temp_owner = -1;
        public sbyte CapitalForPlayer = -1;

        public bool HasCity;
        public bool HasFort;
        public bool HasFortress;
        public bool HasWonder;
        public bool HasBuilding;
        public bool HasRoad;
        public bool HasResource;
        public bool BelongsToCity;

        public GameObject WorldObject;
        public List<GameObject> ConnectedCards = new List<GameObject>();

        /// <summary>
        /// World (x, z) of the hex centre.
        /// </summary>
        public Vector2 GetWorldPosition()
        {
            return VectorUtils.Vector3To2D(HexCoordinates.HexToWorld3D(position));
        }

        /// <summary>
        /// Rebuilds the scenery of the hex after its terrain type changed. Scenery is not drawn here,
        /// so there is nothing to rebuild.
        /// </summary>
        public void GenerateForegroundData()
        {
        }
    }

    public class MHTerrain
    {
        public enum Type { Plains, Hills, Mountains, Forest, Sea }

        public bool seaType;
        public List<Type> typeList;
        string name;

        public MHTerrain(string name, params Type[] types)
        {
            this.name = name;
            typeList = new List<Type>(types);
            seaType = typeList.Contains(Type.Sea);
        }

        /// <summary>
        /// The terrain's asset name: the type and a two-digit variant, e.g. "Hills_01".
        /// </summary>
        public string GetName()
        {
            return name;
        }
    }

    public class TerrainDefinition
    {
        public MHTerrain source;
        public Texture diffuse;

        /// <summary>
        /// The terrain types of the map; [0] is cleared plains, which buildings leave behind. Forest
        /// grows on plains, so it lists both.
        /// </summary>
        public static List<TerrainDefinition> definitions = new List<TerrainDefinition>
        {
            new TerrainDefinition { source = new MHTerrain("Plains_01", MHTerrain.Type.Plains) },
            new TerrainDefinition { source = new MHTerrain("Forest_01", MHTerrain.Type.Plains, MHTerrain.Type.Forest) },
            new TerrainDefinition { source = new MHTerrain("Hills_01", MHTerrain.Type.Hills) },
            new TerrainDefinition { source = new MHTerrain("Mountains_01", MHTerrain.Type.Mountains) },
            new TerrainDefinition { source = new MHTerrain("Sea_01", MHTerrain.Type.Sea) },
        };
    }
}
