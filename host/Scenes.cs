/*
 * Builds the login scene and supplies the helpers that scene builders use. Register hands Engine
 * one factory per scene name. Each factory runs Build, which empties the shared Roots list, runs
 * the builder, and then switches on every root the builder made through Root, in the order they
 * were made. Node, Label, Field and Window hang new objects under a parent with their own active
 * flag, and Copy clones a registered prefab. BuildLogin wires each component's inspector fields by
 * hand, using BuildGold and BuildNations for the pieces it links together.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes, built as Unity would load them: every root starts inactive while its objects and
/// inspector fields are set, and is switched on at the end, so Awake sees a finished scene.
/// Build index 1 is the login scene, which Application.LoadLevel(1) reloads after a log-in.
/// </summary>
public static partial class Scenes
{
    public const string Login = "Login";
    public const string Lobby = "Multiplayer Lobby";

    /// <summary>
    /// Shared between Root and Build, this holds only the roots of the scene being built. A Root
    /// call made outside Build stays here, never switched on, until the next Build clears the list.
    /// </summary>
    static List<GameObject> Roots = new List<GameObject>();

    public static void Register()
    {
        // Prefabs are registered ahead of the scene factories because the builders fetch them
        // through Prefabs.Get.
        Prefabs.Register();
        // The lambda defers the building until Engine invokes the factory for this scene name, so
        // nothing is created at registration.
        Engine.RegisterScene(Lobby, () => Build(BuildLobby));
        Engine.RegisterScene(Login, () => Build(BuildLogin));
    }

    static void Build(System.Action builder)
    {
        // Clearing first drops the roots of a scene built earlier, so only this builder's roots
        // are switched on below.
        Roots.Clear();
        builder();
        // Roots are switched on in the order Root was called. In BuildLogin, GameSparksManager,
        // HexSelector and Globals are therefore switched on before PersistentObjects.
        foreach (GameObject root in Roots)
        {
            root.SetActive(true);
        }
    }

    public static GameObject Root(string name)
    {
        GameObject root = new GameObject(name);
        // The root is made inactive before anything is added to it or under it, so nothing below
        // it is active until Build turns it on.
        root.SetActive(false);
        Roots.Add(root);
        return root;
    }

    public static GameObject Node(GameObject parent, string name, bool active = true)
    {
        GameObject node = new GameObject(name);
        node.transform.SetParent(parent.transform);
        // A child keeps the flag given here. One created inactive (Connecting, Message, Main Menu)
        // stays off after Build switches its root on.
        node.SetActive(active);
        return node;
    }

    public static Text Label(GameObject parent, string name, string text = "")
    {
        Text label = Node(parent, name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    public static InputField Field(GameObject parent, string name)
    {
        return Node(parent, name).AddComponent<InputField>();
    }

    public static GameObject Window(GameObject parent, string name, bool shown)
    {
        GameObject window = Node(parent, name);
        // UIWindow's visibility is set while the parent chain is still inactive, so the component
        // starts with the value passed as shown.
        window.AddComponent<UIWindow>().IsVisible = shown;
        return window;
    }

    public static GameObject Copy(string prefab, GameObject parent, string name)
    {
        // Instantiate gives the clone a name derived from the prefab's, so it is renamed to the
        // name the caller asked for, then reparented under the given parent.
        GameObject copy = Object.Instantiate(Prefabs.Get(prefab));
        copy.name = name;
        copy.transform.SetParent(parent.transform);
        return copy;
    }

    /// <summary>
    /// The login scene: the backend objects, and the menus that live on across scenes under
    /// PersistentObjects (the card database, log-in window, main menu, shop and deck editor). The
    /// HexSelector and Globals here are only there because every card wakes looking for them.
    /// </summary>
    static void BuildLogin()
    {
        GameObject gameSparks = Root("GameSparksManager");
        gameSparks.AddComponent<GameSparksManager>();
        gameSparks.AddComponent<GameSparksSingleton>();
        Root("HexSelector").AddComponent<HexSelector>();
        Root("Globals").AddComponent<Globals>();

        GameObject persistent = Root("PersistentObjects");
        persistent.AddComponent<SceneTransfer>();

        GameObject database = Node(persistent, "Card Database");
        CardDatabase cards = database.AddComponent<CardDatabase>();
        cards.AllCards = CardLibrary.Build("All Cards");
        // The full card library is placed under Card Database, next to the player library and the
        // two deck libraries created below.
        cards.AllCards.transform.SetParent(database.transform);
        cards.PlayerCards = Node(database, "Player Library");
        cards.AIDeckLibrary = Node(database, "AI Decks");
        cards.PlayerDeckLibrary = Node(database, "Player Decks");

        GameObject loginWindow = Window(persistent, "Login Window", true);
        RegisterAccount account = loginWindow.AddComponent<RegisterAccount>();
        account.userNameInput = Field(loginWindow, "UserName");
        account.passwordInput = Field(loginWindow, "Password");
        account.ConnectingPanel = Node(loginWindow, "Connecting", false);
        Label(account.ConnectingPanel, "Text", "Connecting...");
        account.MsgPanel = Node(loginWindow, "Message", false);
        account.MsgText = Label(account.MsgPanel, "MsgText");
        account.FacebookLoginButton = Node(loginWindow, "FacebookLogin");
        account.PersistentObjects = persistent;
        // DeviceLogin receives the login window object itself, not its RegisterAccount component.
        Node(persistent, "DeviceLogin").AddComponent<DeviceLogin>().RegisterAccount = loginWindow;

        // Main Menu is created inactive, so everything built under it below stays hidden after
        // Build until something switches it on.
        account.MainMenu = Node(persistent, "Main Menu", false);
        GameObject menu = Node(account.MainMenu, "Menu");
        Node(menu, "ManualLogin").AddComponent<ManualLogin>().LoginDialog = loginWindow;

        GameObject gold = BuildGold(menu);
        GameObject overview = Window(menu, "PlayerOverviewWindow", false);
        Label(Node(overview, "PlayerLevel"), "Text");
        Label(overview, "PlayerStats");
        Field(overview, "PlayerNationName").gameObject.AddComponent<ChangePlayerName>();
        BuildNations(overview, gold);

        GameObject cardList = List(menu, "Cards");
        MenuCardList menuCards = cardList.AddComponent<MenuCardList>();
        menuCards.MenuCardPrefab = Prefabs.Get("MenuCardPrefab");
        menuCards.AllCards = cards.PlayerCards;
        // CardDatabase keeps the list object, not the MenuCardList component; the deck list at 164
        // is linked the same way.
        cards.MenuCardList = cardList;

        GameObject deckList = List(menu, "Decks");
        MenuDeckList menuDecks = deckList.AddComponent<MenuDeckList>();
        menuDecks.MenuDeckPrefab = Prefabs.Get("MenuDeckPrefab");
        menuDecks.PlayerDecks = cards.PlayerDeckLibrary;
        cards.MenuDeckList = deckList;
        // The add-deck entry comes first and is shaped as a deck entry (DeckEditor walks every entry's child(0).child(0)).
        GameObject addDeck = Node(Node(Node(deckList, "AddDeck"), "Deck"), "DeckButton");
        addDeck.AddComponent<RectTransform>();
        Label(addDeck, "Title", "Add Deck");
        // The add-deck entry gets the same deck library and prefab as the menu deck list, plus the
        // full card library and the main gold counter.
        DeckClick adder = addDeck.AddComponent<DeckClick>();
        adder.PlayerDeckLibrary = cards.PlayerDeckLibrary;
        adder.MenuDeckPrefab = Prefabs.Get("MenuDeckPrefab");
        adder.AllCards = cards.AllCards;
        adder.MenuDecks = deckList;
        adder.GoldIndicator = gold;

        cards.DeckEditor = BuildDeckEditor(menu, cards, deckList);
        BuildShop(menu, cards, gold);
    }

    /// <summary>The two gold counters, each refreshing the other.</summary>
    static GameObject BuildGold(GameObject menu)
    {
        GameObject display = Node(menu, "GoldDisplay");
        // The main counter's label sits under this inactive Gold child, so it stays hidden until
        // that child is switched on. The shop counter's label is placed directly under its
        // display.
        GameObject shown = Node(display, "Gold", false);
        GameObject shopDisplay = Node(menu, "ShopGoldDisplay");
        GoldIndicator first = display.AddComponent<GoldIndicator>();
        first.label = Label(shown, "Amount");
        GoldIndicator second = shopDisplay.AddComponent<GoldIndicator>();
        second.label = Label(shopDisplay, "Amount");
        // Each indicator points at the other's object, not its component. The main display is
        // returned, and BuyNation and DeckClick receive it.
        first.GoldIndicator2 = shopDisplay;
        second.GoldIndicator2 = display;
        return display;
    }

    static void BuildNations(GameObject parent, GameObject gold)
    {
        GameObject nations = Node(parent, "Nations");
        BuyNation buy = nations.AddComponent<BuyNation>();
        buy.GoldIndicator = gold;
        buy.NationFlag = Node(nations, "NationFlag");
        buy.NationFlag.AddComponent<Image>();
        buy.NationFlagDetail = Node(nations, "NationFlagDetail");
        buy.NationFlagDetail.AddComponent<Image>();
        buy.NationTitle = Label(nations, "NationTitle").gameObject;
        // Each name must match BuyNation's field names, because 218 to 221 look them up by
        // reflection. GetField returns null for a name with no matching public field, and SetValue
        // on that null throws NullReferenceException.
        foreach (string nation in new[] { "Germany", "England", "France", "Italy", "Russia", "USA" })
        {
            GameObject row = Node(nations, nation);
            GameObject buyButton = Node(row, "Buy");
            // Both buttons of a row target the Nations object that holds BuyNation. The Select
            // button starts inactive, so only Buy shows at first.
            buyButton.AddComponent<ClickTarget>().Target = nations;
            Label(buyButton, "Text", "Buy " + nation);
            GameObject selectButton = Node(row, "Select", false);
            selectButton.AddComponent<ClickTarget>().Target = nations;
            Label(selectButton, "Text", "Select " + nation);
            GameObject flag = Node(row, "Flag");
            // The sprites carry only names, "France" and "France detail" for France, which tell
            // the flags apart.
            flag.AddComponent<Image>().sprite = new Sprite { name = nation };
            GameObject detail = Node(row, "FlagDetail");
            detail.AddComponent<Image>().sprite = new Sprite { name = nation + " detail" };
            // For "France", the four lines set BuyFranceButton, SelectFranceButton, FranceFlag and
            // FranceFlagDetail on the BuyNation component.
            typeof(BuyNation).GetField("Buy" + nation + "Button").SetValue(buy, buyButton);
            typeof(BuyNation).GetField("Select" + nation + "Button").SetValue(buy, selectButton);
            typeof(BuyNation).GetField(nation + "Flag").SetValue(buy, flag);
            typeof(BuyNation).GetField(nation + "FlagDetail").SetValue(buy, detail);
        }
    }
}
