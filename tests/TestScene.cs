using System;
using System.IO;
using GameSparks.Core;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does, on a fresh engine and a new backend file.</summary>
public static class TestScene
{
    /// <summary>
    /// The host's start: the login scene with device login, against the given backend file (a new
    /// one if none), then waits for the lobby. Returns the file, so a test can start again on it.
    /// </summary>
    public static string Boot(string store = null)
    {
        Engine.Reset();
        GameServer.StorePath = store ?? Path.Combine(Path.GetTempPath(), "gamesparks-test-" + Path.GetRandomFileName() + ".json");
        GameHost.Boot();
        Engine.Run(3.0f);
        return GameServer.StorePath;
    }

    public static void Do(string command)
    {
        GameHost.Execute(command);
    }

    /// <summary>
    /// Boots and starts the selected campaign level as its Start button does, on a free port, with Random seeded
    /// so the hands and the AI's moves are the same at every run.
    /// </summary>
    public static string StartLevel(string store = null)
    {
        store = Boot(store);
        UnityEngine.Object.FindObjectOfType<UnityStandardAssets.Network.LobbyManager>().networkPort = 0;
        UnityEngine.Random.seed = 0;
        Do("click Campaign Campaign.LoadCampaign");
        Do("click Campaign Campaign.StartLevel");
        Engine.Run(1f);
        return store;
    }

    /// <summary>What the game prints while the action runs.</summary>
    public static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    /// <summary>The nations in the order of their index (SELECT_NATION, Player.NationID).</summary>
    public static readonly string[] Nations = { "Germany", "France", "England", "Russia", "Italy", "USA" };

    /// <summary>A nation's Buy or Select button, e.g. "SelectFrance".</summary>
    public static GameObject NationButton(BuyNation buy, string name)
    {
        return (GameObject)typeof(BuyNation).GetField(name + "Button").GetValue(buy);
    }

    public static string Text(string path)
    {
        GameObject found = GameObject.Find(path);
        return found.GetComponent<UnityEngine.UI.Text>() != null ? found.GetComponent<UnityEngine.UI.Text>().text : found.GetComponent<UnityEngine.UI.InputField>().text;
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
