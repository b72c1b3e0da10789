// Stand-in for HoneyFramework's Chunk and Roads (hex engine asset not available here): square areas of the map with a scene object each, and the roads drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HoneyFramework
{
    public class Chunk
    {
        const float Size = 8f;
        static Dictionary<(int, int), Chunk> chunks = new Dictionary<(int, int), Chunk>();

        /// <summary>
        /// The chunk's scene object: child 0 holds its ground, child 1 its buildings.
        /// </summary>
        public GameObject chunkObject;

        /// <summary>
        /// The chunk that holds the world point (x, z). Its object is made when first needed, and
        /// again once the old one is gone with its scene.
        /// </summary>
        public static Chunk WorldToChunk(Vector2 world2D)
        {
            int cx = (int)Math.Floor(world2D.x / Size), cz = (int)Math.Floor(world2D.y / Size);
            Chunk chunk;
            if (!chunks.TryGetValue((cx, cz), out chunk) || chunk.chunkObject == null)
            {
                chunk = new Chunk { chunkObject = new GameObject("Chunk " + cx + "," + cz) };
                new GameObject("Ground").transform.SetParent(chunk.chunkObject.transform);
                new GameObject("Buildings").transform.SetParent(chunk.chunkObject.transform);
                chunks[(cx, cz)] = chunk;
            }
            return chunk;
        }
    }

    public static class Roads
    {
        /// <summary>
        /// The hexes with a road drawn; World starts it empty for each map it generates.
        /// </summary>
        public static HashSet<Vector3i> built = new HashSet<Vector3i>();

        public static void SetRoad(Vector3i pos, bool road)
        {
            if (road)
            {
                built.Add(pos);
            }
            else
            {
                built.Remove(pos);
            }
        }
    }
}
