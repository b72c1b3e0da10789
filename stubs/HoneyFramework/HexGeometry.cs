// Stand-in for HoneyFramework's HexNeighbors, HexCoordinates and VectorUtils (hex engine asset not available here): hex directions, ranges and the hex <-> world mapping.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HoneyFramework
{
    public static class HexNeighbors
    {
        /// <summary>
        /// The six neighbour offsets in order around the hex, clockwise seen from above, so that
        /// index k is the side at rotation k/6 and the last one is next to the first.
        /// </summary>
        public static Vector3i[] neighbours_ordered =
        {
            new Vector3i(1, -1, 0), new Vector3i(1, 0, -1), new Vector3i(0, 1, -1),
            new Vector3i(-1, 1, 0), new Vector3i(-1, 0, 1), new Vector3i(0, -1, 1)
        };
        public static Vector3i[] neighbours = neighbours_ordered;

        /// <summary>
        /// Every position within range steps of center, center included.
        /// </summary>
        public static List<Vector3i> GetRange(Vector3i center, int range)
        {
            List<Vector3i> result = new List<Vector3i>();
            for (int dx = -range; dx <= range; dx++)
            {
                for (int dy = Math.Max(-range, -dx - range); dy <= Math.Min(range, -dx + range); dy++)
                {
                    result.Add(center + new Vector3i(dx, dy, -dx - dy));
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Flat-topped hexes of radius 1 on the ground plane y = 0: x steps along world x, z along world z.
    /// </summary>
    public static class HexCoordinates
    {
        const float Sqrt3 = 1.7320508f;

        public static Vector3 HexToWorld3D(Vector3i pos)
        {
            return new Vector3(1.5f * pos.x, 0f, Sqrt3 * (pos.z + pos.x * 0.5f));
        }

        /// <summary>
        /// The hex whose area holds the world point (x, z).
        /// </summary>
        public static Vector3i GetHexCoordAt(Vector2 world2D)
        {
            float fx = world2D.x / 1.5f;
            float fz = world2D.y / Sqrt3 - fx * 0.5f;
            float fy = -fx - fz;
            int x = (int)Math.Round(fx), y = (int)Math.Round(fy), z = (int)Math.Round(fz);
            float ex = Math.Abs(x - fx), ey = Math.Abs(y - fy), ez = Math.Abs(z - fz);
            // The coordinate that rounded furthest is rebuilt from the other two.
            if (ex > ey && ex > ez)
            {
                x = -y - z;
            }
            else if (ey > ez)
            {
                y = -x - z;
            }
            else
            {
                z = -x - y;
            }
            return new Vector3i(x, y, z);
        }
    }

    public static class VectorUtils
    {
        /// <summary>
        /// World (x, z) as a 2D point.
        /// </summary>
        public static Vector2 Vector3To2D(Vector3 v)
        {
            return new Vector2(v.x, v.z);
        }
    }
}
