using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs the scripts instantiate, load by name or hold in inspector fields, with the child structure their
/// users index. They are built as assets (Engine.BuildingPrefab: no lifecycle, not in the scene) and registered
/// under their names, so Resources.Load finds them too. Art is left blank.
/// </summary>
public static class Prefabs
{
    /// <summary>Particle kinds named in data/cards.json: "Fx_" + kind, and "Fx_" + kind + "_Mobile" for quality level 0.</summary>
    static readonly string[] Effects = { "Conquest", "Land", "Build", "Gold", "Troops", "CardPlay" };
    static readonly string[] Buildings = { "Cathedral", "Church", "Farm", "Fishery", "Fort", "Fortress", "Woodcutter" };

    /// <summary>Wonder buildings "WonderBuilding0".."WonderBuilding5": one per player ID for Globals.Wonders.</summary>
    public const int WonderCount = 6;

    public static void Register()
    {
        Engine.BuildingPrefab = true;
        Engine.RegisterPrefab("VisualCardTemplate", VisualCard());
        Engine.RegisterPrefab("VisualDeckTemplate", VisualDeck());
        Engine.RegisterPrefab("City", Batched(City()));
        foreach (string name in Buildings)
        {
            Engine.RegisterPrefab(name, Batched(new GameObject(name)));
        }
        for (int i = 0; i < WonderCount; i++)
        {
            Engine.RegisterPrefab("WonderBuilding" + i, new GameObject("WonderBuilding" + i));
        }
        foreach (string kind in Effects)
        {
            Engine.RegisterPrefab("Fx_" + kind, Particles("Fx_" + kind));
            Engine.RegisterPrefab("Fx_" + kind + "_Mobile", Particles("Fx_" + kind + "_Mobile"));
        }
        Engine.RegisterPrefab("Fx_Selection", Particles("Fx_Selection"));
        Engine.RegisterPrefab("MenuCardPrefab", MenuCard());
        Engine.RegisterPrefab("MenuDeckPrefab", MenuDeck());
        Engine.RegisterPrefab("DeckCardPrefab", DeckCard());
        Engine.RegisterPrefab("LevelPrefab", Level());
        // The match's controller carries the game's post-processing, which it switches on when the match starts.
        GameObject control = Single<ApplicationControl>("ApplicationController");
        control.AddComponent<ScionEngine.ScionPostProcess>().enabled = false;
        control.AddComponent<InGamePostProcessing>();
        Engine.RegisterPrefab("AppControlPrefab", control);
        Engine.RegisterPrefab("PlayerPrefab", Single<Player>("Player"));
        Engine.BuildingPrefab = false;
    }

    public static GameObject Get(string name)
    {
        GameObject prefab = Resources.Load<GameObject>(name);
        if (prefab == null)
        {
            throw new KeyNotFoundException("No prefab named " + name + " (Prefabs.Register first)");
        }
        return prefab;
    }

    static T Add<T>(string name, Transform parent) where T : Component
    {
        return Scenes.Node(parent.gameObject, name).AddComponent<T>();
    }

    static GameObject Single<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        go.AddComponent<T>();
        return go;
    }

    /// <summary>A building's model, batched with the other buildings of its map chunk (its parent's parent).</summary>
    static GameObject Batched(GameObject building)
    {
        building.tag = "Building";
        building.AddComponent<MeshRenderer>();
        building.AddComponent<StaticBatching>();
        return building;
    }

    static GameObject Particles(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<ParticleSystem>();
        return go;
    }

    /// <summary>
    /// A card face: the art first (the menus take the first Image as the art), the texts in the order name, action
    /// points, top description (and quantity on menu cards), then the cost circles, each a hidden child(0) with its
    /// Text, so their texts come after the others.
    /// </summary>
    static void Face(Transform face, bool menu)
    {
        Add<Image>("CardImage", face);
        Add<Image>("Front", face);
        Add<Text>("Name", face);
        Add<Text>("ActionPoints", face);
        Add<Text>("Description", face);
        if (menu)
        {
            Add<Text>("Quantity", face);
            Add<Image>("Owned", face).gameObject.SetActive(false);
        }
        foreach (string cost in new[] { "CardGoldCost", "CardMPCost" })
        {
            Add<Text>("Circle", Scenes.Node(face.gameObject, cost).transform).gameObject.SetActive(false);
        }
        if (!menu)
        {
            Add<Image>("Invalid", face).enabled = false;
        }
    }

    /// <summary>
    /// Root (renamed "Visual", the card's child 0) / Card (child 0: CardGUI scales it; its Collider is what FingerTap
    /// hits, a card-sized box) / Canvas / the face.
    /// </summary>
    static GameObject VisualCard()
    {
        var root = new GameObject("VisualCardTemplate");
        GameObject card = Scenes.Node(root, "Card");
        Collider hit = card.AddComponent<Collider>();
        hit.size = new Vector3(2.6f, 3.6f, 0.2f);
        Face(Add<Canvas>("Canvas", card.transform).transform, false);
        return root;
    }

    /// <summary>
    /// Root (renamed "Visual", child 1 of the pile's parent) / (0) Pile with the Collider, so the collider's
    /// parent.parent is "Deck Parent" or "Reserves Parent" / (1) Labels with the Texts label, count and "(max)".
    /// </summary>
    static GameObject VisualDeck()
    {
        var root = new GameObject("VisualDeckTemplate");
        Collider pile = Scenes.Node(root, "Pile").AddComponent<Collider>();
        pile.size = new Vector3(2.6f, 1f, 3.6f);
        Transform labels = Add<Canvas>("Labels", root.transform).transform;
        Add<Text>("Label", labels);
        Add<Text>("Count", labels);
        Add<Text>("Max", labels);
        return root;
    }

    static GameObject City()
    {
        var root = new GameObject("City");
        root.AddComponent<City>();
        Transform canvas = Add<Canvas>("Canvas", root.transform).transform;
        Add<Image>("CityLabel", canvas);
        Add<Text>("CityName", canvas);
        Add<Text>("CityPop", canvas);
        Add<Image>("CityCapitalIndicator", canvas).gameObject.SetActive(false);
        return root;
    }

    /// <summary>Root / Card / Face (DeckEditorLibraryCard, the button, and no Image of its own) / the face.</summary>
    static GameObject MenuCard()
    {
        var root = new GameObject("MenuCard");
        Transform face = Add<DeckEditorLibraryCard>("Face", Scenes.Node(root, "Card").transform).transform;
        Face(face, true);
        return root;
    }

    /// <summary>Root / Deck / DeckButton (DeckClick) with Title and Quantity (Texts 0 and 1) and a hidden Owned mark.</summary>
    static GameObject MenuDeck()
    {
        var root = new GameObject("MenuDeck");
        Transform button = Add<DeckClick>("DeckButton", Scenes.Node(root, "Deck").transform).transform;
        Add<Text>("Title", button);
        Add<Text>("Quantity", button);
        Add<Image>("Owned", button).gameObject.SetActive(false);
        return root;
    }

    /// <summary>Root / Row / RowButton (DeckEditorDeckCard) with the Texts name and count.</summary>
    static GameObject DeckCard()
    {
        var root = new GameObject("DeckCard");
        Transform button = Add<DeckEditorDeckCard>("RowButton", Scenes.Node(root, "Row").transform).transform;
        Add<Text>("Name", button);
        Add<Text>("Count", button);
        return root;
    }

    /// <summary>A Toggle with a Text child and the five star marks under Stars.</summary>
    static GameObject Level()
    {
        var root = new GameObject("Level");
        root.AddComponent<Toggle>();
        Add<Text>("Text", root.transform);
        Transform stars = Scenes.Node(root, "Stars").transform;
        foreach (string star in new[] { "Active", "Unfinished", "StarClear", "StarExtra1", "StarExtra2" })
        {
            Add<Image>(star, stars);
        }
        return root;
    }
}
