// Stand-in for Cartoon FX's CFX_SpawnSystem (particles are not drawn here): a small pool of instances per prefab,
// handed out in turn.
using System.Collections.Generic;
using UnityEngine;

public class CFX_SpawnSystem
{
    const int PoolSize = 10;
    static Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

    public static GameObject GetNextObject(GameObject sourceObj, bool activateObject = true)
    {
        List<GameObject> pool;
        if (!pools.TryGetValue(sourceObj, out pool))
        {
            pool = new List<GameObject>();
            pools[sourceObj] = pool;
        }
        // instances go with the scene they were made in
        pool.RemoveAll(o => o == null);
        GameObject obj;
        if (pool.Count < PoolSize)
        {
            obj = Object.Instantiate(sourceObj);
        }
        else
        {
            obj = pool[0];
            pool.RemoveAt(0);
        }
        pool.Add(obj);
        obj.SetActive(activateObject);
        return obj;
    }
}
