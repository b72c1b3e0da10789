// Stand-in for the Lean Touch asset (no touch screen here): the scene's LeanTouch raises OnFingerTap in its Update
// for the taps the host makes with SimulateTap.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
    public class LeanTouch : MonoBehaviour
    {
        public static event Action<LeanFinger> OnFingerTap;

        /// <summary>True while the finger is over a GUI element; taps then leave the world alone.</summary>
        public static bool GuiInUse;

        static List<LeanFinger> taps = new List<LeanFinger>();

        /// <summary>A tap at a screen point: the mouse moves there and the tap is raised in the next Update.</summary>
        public static void SimulateTap(Vector2 screenPoint)
        {
            Input.SetMouse(new Vector3(screenPoint.x, screenPoint.y, 0), false);
            taps.Add(new LeanFinger { ScreenPosition = screenPoint });
        }

        void Update()
        {
            List<LeanFinger> raised = new List<LeanFinger>(taps);
            taps.Clear();
            foreach (LeanFinger finger in raised)
            {
                if (OnFingerTap != null)
                {
                    OnFingerTap(finger);
                }
            }
        }
    }

    public class LeanFinger
    {
        public Vector2 ScreenPosition;

        public Ray GetRay(Camera camera = null)
        {
            if (camera == null)
            {
                camera = Camera.main;
            }
            return camera.ScreenPointToRay(new Vector3(ScreenPosition.x, ScreenPosition.y, 0));
        }
    }
}
