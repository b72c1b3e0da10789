using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The lobby scene: the cameras, the game menu, the lobby and campaign, and the match
    /// (BuildMatch).
    /// </summary>
    static void BuildLobby()
    {
        GameObject enter = Root("MainMenuEnter");
        enter.AddComponent<MainMenuEnter>();
        GameObject worldCamera = Root("WorldCamera");
        worldCamera.tag = "MainCamera";
        worldCamera.AddComponent<Camera>();
        worldCamera.AddComponent<UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusion>();

        GameObject sounds = Root("SoundEffects");
        Node(sounds, "Click").AddComponent<AudioSource>();
        GameObject gameMenu = Root("Game Menu");
        gameMenu.AddComponent<UIWindow>();
        Label(gameMenu, "Text", "Game Menu");
        Root("GameSettingsButton").AddComponent<GameSettingsButton>();
        BuildNetwork();
        BuildMatch(worldCamera);
    }

    /// <summary>
    /// The lobby: its manager (the host of a campaign level, with the hook it calls for each player),
    /// the network game manager (host a match against three AI players, or join one), the lobby's
    /// panels and the campaign's level list. The match is played in this scene, so the managers
    /// need not outlive it: they go with it, and a scene loaded again brings its own.
    /// </summary>
    static void BuildNetwork()
    {
        GameObject player = Prefabs.Get("PlayerPrefab");
        GameObject lobbyObject = Root("LobbyManager");
        var lobby = lobbyObject.AddComponent<UnityStandardAssets.Network.LobbyManager>();
        lobbyObject.AddComponent<NetworkLobbyHook>();
        lobby.gamePlayerPrefab = player;
        lobby.dontDestroyOnLoad = false;
        NetworkGameManager network = Root("NetworkGameManager").AddComponent<NetworkGameManager>();
        network.playerPrefab = player;
        network.PlayerPrefab = player;
        network.dontDestroyOnLoad = false;

        GameObject lobbyWindow = Root("LobbyWindow");
        foreach (string panel in new[] { "ServerListPanel", "LobbyPanel", "CountdownPanel" })
        {
            Node(lobbyWindow, panel);
        }
        GameObject campaignWindow = Root("CampaignWindow");
        GameObject levels = Node(campaignWindow, "Campaign");
        levels.AddComponent<ToggleGroup>();
        Campaign campaign = levels.AddComponent<Campaign>();
        campaign.LevelPrefab = Prefabs.Get("LevelPrefab");
        campaign.LevelLocked = Node(levels, "LevelLocked");
        campaign.CampaignWindow = campaignWindow;
        campaign.LobbyWindow = lobbyWindow;
        campaign.lobbyManager = lobby;
    }

    /// <summary>
    /// The match, which shares the lobby scene: the map (World, HexSelector), the master card
    /// "Library", the players' manager and the heads-up display. The library comes last, as its
    /// cards wake looking for the rest.
    /// </summary>
    static void BuildMatch(GameObject worldCamera)
    {
        // The world camera looks straight down on the map, from far enough south that the whole map
        // lies on the upper half of the screen, above the hand and the piles; the interface camera
        // looks along +z at the cards the players hold below it.
        worldCamera.transform.position = new Vector3(0, 90, -29);
        worldCamera.transform.Rotate(Vector3.right, 90);
        GameObject interfaceCamera = Root("InterfaceCamera");
        interfaceCamera.AddComponent<Camera>();

        Globals globals = Root("Globals").AddComponent<Globals>();
        globals.Wonders = new System.Collections.Generic.List<GameObject>();
        for (int i = 0; i < Prefabs.WonderCount; i++)
        {
            globals.Wonders.Add(Prefabs.Get("WonderBuilding" + i));
        }
        Root("World").AddComponent<World>();
        Root("GameManager").AddComponent<GameManager>();
        Root("StaticBatchingController").AddComponent<StaticBatchingController>();
        Root("LeanTouch").AddComponent<Lean.LeanTouch>();

        PlayerManager players = Root("PlayerManager").AddComponent<PlayerManager>();
        players.AppControlPrefab = Prefabs.Get("AppControlPrefab");
        players.InterfaceCamera = interfaceCamera;

        // GameUI is the canvas the menus and the end of a match switch off; the match's heads-up
        // display and the result screens are canvases of their own.
        Root("GameUI").AddComponent<Canvas>();
        GameObject ui = Root("HUD");
        ui.AddComponent<Canvas>();
        Label(ui, "Money");
        Label(ui, "MilitaryPower");
        Label(ui, "NationalUnity");
        Text points = Label(ui, "ActionPoints");
        points.gameObject.AddComponent<ActionPointsUI>().Players = players;
        Node(ui, "ActionPointsSlider").AddComponent<ActionPointsSlider>().gameObject.AddComponent<UIProgressBar>();
        GameObject message = Node(ui, "GameMessage");
        message.AddComponent<GameMessage>();
        Node(message, "Panel", false).AddComponent<Text>();
        GameObject description = Window(ui, "CardDescription", false);
        Label(description, "Text");
        GameObject actions = Window(ui, "CardActions", false);
        GameObject tileInfo = Window(ui, "TileInfo", false);
        Label(tileInfo, "Text");
        Node(tileInfo, "Image").AddComponent<RawImage>();
        ResultScreen("Victory");
        ResultScreen("Defeat");
        Node(ui, "FadeIn").AddComponent<FadeIn>().Fader = Node(ui, "Fader").AddComponent<Image>();
        Node(ui, "FPSDisplay").AddComponent<FPSDisplay>();

        HexSelector selector = Root("HexSelector").AddComponent<HexSelector>();
        Node(selector.gameObject, "Sound").AddComponent<AudioSource>();
        selector.TileInfo = tileInfo;
        selector.CardInfo = description;
        selector.SelectionParticles = Prefabs.Get("Fx_Selection");

        CardGUI cardGui = Root("CardGUI").AddComponent<CardGUI>();
        Node(cardGui.gameObject, "Sound").AddComponent<AudioSource>();
        cardGui.WorldHexSelector = selector;
        cardGui.Globals = globals;
        Button(actions, "Discard", cardGui.gameObject);
        Button(actions, "Store", cardGui.gameObject);
        Button(actions, "Destroy", cardGui.gameObject);
        FingerTap tap = Root("FingerTap").AddComponent<FingerTap>();
        tap.CardSelect = Node(tap.gameObject, "Sound").AddComponent<AudioSource>();

        GameObject library = CardLibrary.Build("Library");
        library.SetActive(false);
        Roots.Add(library);
    }

    /// <summary>A result screen: its child(0) is shown at the end, holding the EXP, gold and title texts.</summary>
    static void ResultScreen(string result)
    {
        GameObject screen = Root(result + "Screen");
        screen.AddComponent<Canvas>();
        GameObject panel = Node(screen, "Panel", false);
        Label(panel, result + "ExpGain");
        Label(panel, result + "GoldGain");
        Label(panel, result + "Text");
    }
}
