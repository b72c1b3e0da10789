// Stand-in for HoneyFramework's HexMarkers (hex engine asset not available here): keeps the marker set on each hex per layer instead of drawing it.
using System.Collections.Generic;
using UnityEngine;

namespace HoneyFramework
{
    public class HexMarkers
    {
        public enum Layer { Borders, Friendly }

        public class Marker
        {
            public int type;
            public float rotation;
            public Color color;
        }

        /// <summary>
        /// The markers of the current map; World starts a fresh set for each map it generates.
        /// </summary>
        public static HexMarkers instance = new HexMarkers();

        /// <summary>
        /// The marker on each hex, by layer. Type 0 is a cleared marker.
        /// </summary>
        public Dictionary<Layer, Dictionary<Vector3i, Marker>> markers = new Dictionary<Layer, Dictionary<Vector3i, Marker>>
        {
            { Layer.Borders, new Dictionary<Vector3i, Marker>() },
            { Layer.Friendly, new Dictionary<Vector3i, Marker>() }
        };

        public void SetMarkerType(Vector3i pos, Layer layer, float rotation, int markerType, Color color)
        {
            markers[layer][pos] = new Marker { type = markerType, rotation = rotation, color = color };
        }

        public static void ClearMarkerLayer(Vector3i pos, Layer layer)
        {
            instance.markers[layer].Remove(pos);
        }
    }
}
