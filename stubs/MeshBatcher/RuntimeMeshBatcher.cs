// Stand-in for the Mesh Batcher asset's RuntimeMeshBatcher (meshes are not drawn here): a batch object whose
// child holds the combined mesh's renderer, recording which objects went into it.
using System.Collections.Generic;
using UnityEngine;

public enum MeshBatcherGridType
{
    Grid2D
}

public class RuntimeMeshBatcher : MonoBehaviour
{
    /// <summary>The objects whose meshes this batch holds.</summary>
    public List<GameObject> CombinedObjects = new List<GameObject>();

    /// <summary>Combines the renderers under parent (those tagged rmbTag when processObjectsByTag); the originals are kept.</summary>
    public static GameObject CombineMeshes(bool processObjectsByTag, string rmbTag, bool processObjectsByLayer, int rmbLayer,
        bool destroyOriginalObjects, bool keepOriginalObjectReferences, bool combineByGrid, MeshBatcherGridType gridType,
        float gridSize, GameObject parent)
    {
        GameObject batch = new GameObject("Combined Meshes");
        RuntimeMeshBatcher record = batch.AddComponent<RuntimeMeshBatcher>();
        foreach (MeshRenderer renderer in parent.GetComponentsInChildren<MeshRenderer>())
        {
            if (!processObjectsByTag || renderer.gameObject.tag == rmbTag)
            {
                record.CombinedObjects.Add(renderer.gameObject);
            }
        }
        GameObject mesh = new GameObject("Combined Mesh");
        mesh.transform.SetParent(batch.transform);
        mesh.AddComponent<MeshRenderer>();
        return batch;
    }

    public static void UncombineMeshes(GameObject batch)
    {
        Destroy(batch);
    }
}
