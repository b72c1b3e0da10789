// Stand-in for Unity's engine services and media components (engine not available here): time, logging, resources,
// application, GUI; sound, particles and rendering keep their state and draw or play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>One fixed step per frame, also inside FixedUpdate.</summary>
        public static float deltaTime { get { return Engine.Step; } }
        public static float time { get { return (float)Engine.now; } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message ?? "Null");
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine("Error: " + message);
        }
    }

    public static class Resources
    {
        /// <summary>The prefab the host registered under that name (Engine.RegisterPrefab), or a component on it.</summary>
        public static T Load<T>(string path) where T : Object
        {
            GameObject prefab = Engine.Prefab(path);
            if (prefab is null)
            {
                return null;
            }
            return prefab is T asT ? asT : prefab.GetComponent<T>();
        }

        /// <summary>Scene objects including inactive ones (prefab assets are left out: no caller wants them).</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Engine.FindAll<T>(true).ToArray();
        }
    }

    public static class QualitySettings
    {
        /// <summary>Unity 5's default desktop level ("Fantastic"); 0 would be the mobile level.</summary>
        public static int GetQualityLevel()
        {
            return 5;
        }
    }

    public enum RuntimePlatform
    {
        WindowsPlayer,
        LinuxPlayer
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isMobilePlatform { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The scene registered index-th (Engine.RegisterScene), loaded at the end of the frame.</summary>
        public static void LoadLevel(int index)
        {
            Engine.LoadLevel(index);
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }

    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
    }

    public static class GUI
    {
        /// <summary>The labels drawn in this frame's OnGUI (there is no screen to draw on), so the host can print them.</summary>
        public static readonly List<string> Labels = new List<string>();

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Labels.Add(text);
        }
    }

    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }
    }

    public class Renderer : Component
    {
        public bool receiveShadows { get; set; } = true;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Canvas : Behaviour
    {
    }
}
