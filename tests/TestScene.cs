using System.IO;
using GameSparks.Core;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does, on a fresh engine and a new backend file.</summary>
public static class TestScene
{
    /// <summary>The host's start: the login scene with device login, against an empty backend.</summary>
    public static void Boot()
    {
        Engine.Reset();
        GameServer.StorePath = Path.Combine(Path.GetTempPath(), "gamesparks-test-" + Path.GetRandomFileName() + ".json");
        GameHost.Boot();
    }

    /// <summary>Only what a card needs to wake (HexSelector, Globals) and the active card library.</summary>
    public static GameObject CardLibrary()
    {
        Engine.Reset();
        Prefabs.Register();
        new GameObject("HexSelector").AddComponent<HexSelector>();
        new GameObject("Globals").AddComponent<Globals>();
        GameObject library = global::CardLibrary.Build("Library");
        library.SetActive(true);
        return library;
    }

    public static int IndexOf(GameObject library, string name)
    {
        return library.transform.FindChild(name).GetSiblingIndex();
    }
}
