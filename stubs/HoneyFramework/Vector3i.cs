// Stand-in for HoneyFramework's Vector3i (hex engine asset not available here): a hex position in cube coordinates (x + y + z = 0).
using System;
using UnityEngine;

namespace HoneyFramework
{
    public struct Vector3i : IEquatable<Vector3i>
    {
        public int x;
        public int y;
        public int z;

        public Vector3i(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3i operator +(Vector3i a, Vector3i b)
        {
            return new Vector3i(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static bool operator ==(Vector3i a, Vector3i b)
        {
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }

        public static bool operator !=(Vector3i a, Vector3i b)
        {
            return !(a == b);
        }

        public bool Equals(Vector3i other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Vector3i && this == (Vector3i)obj;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z);
        }

        /// <summary>
        /// Squared distance between the two hex centres, in units of the distance between
        /// neighbours: 1 for a neighbour, 3 for the hexes between two neighbours, 4 two steps straight.
        /// </summary>
        public int DistanceSquared(Vector3i other)
        {
            int dx = x - other.x, dy = y - other.y, dz = z - other.z;
            return (dx * dx + dy * dy + dz * dz) / 2;
        }

        /// <summary>
        /// The world position of the hex centre on the ground.
        /// </summary>
        public static implicit operator Vector3(Vector3i v)
        {
            return HexCoordinates.HexToWorld3D(v);
        }
    }
}
