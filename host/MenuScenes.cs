/*
 * Builds the main menu's deck editor and shop under a given menu object, filling each script's
 * inspector fields with new nodes and registered prefabs (Prefabs.Get throws if a prefab is not
 * registered). Both builders share the CardDatabase's PlayerCards and MenuCardList, so the editor
 * and the pack window work on the same collection. Button makes a label that carries a
 * ClickTarget, which GameHost.Click follows to the object holding the handling script.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>A UI button whose click calls a method on another object, as a Unity Button's onClick target does.</summary>
public class ClickTarget : MonoBehaviour
{
    /// <summary>
    /// The object whose components GameHost.Click searches in place of the clicked label.
    /// </summary>
    public GameObject Target;
}

public static partial class Scenes
{
    /// <summary>
    /// The deck editor: its script object stays active (the Save and Revert buttons in its name panel call it); Show swaps the main
    /// menu's card and deck lists (StartMenu1, 2) for the deck list, the collection lists and the name panel.
    /// </summary>
    static GameObject BuildDeckEditor(GameObject menu, CardDatabase cards, GameObject deckList)
    {
        GameObject window = Node(menu, "DeckEditor");
        DeckEditor editor = window.AddComponent<DeckEditor>();
        editor.MenuCardPrefab = Prefabs.Get("MenuCardPrefab");
        editor.DeckCardPrefab = Prefabs.Get("DeckCardPrefab");
        editor.PlayerCards = cards.PlayerCards;
        editor.MasterCardDatabase = cards.gameObject;
        editor.MenuDeckList = deckList;
        editor.StartMenu1 = cards.MenuCardList;
        editor.StartMenu2 = deckList;
        // StartMenu3 is made under the menu, not the editor window, so it stays outside what the
        // editor's window holds.
        editor.StartMenu3 = Node(menu, "StartMenu3");
        editor.DeckMenu1 = Node(window, "DeckMenu1", false);
        editor.DeckMenu2 = Node(window, "DeckMenu2", false);
        editor.DeckMenu3 = Node(window, "DeckMenu3", false);
        // The indicator is the label's GameObject rather than its Text component.
        editor.DeckCardCountIndicator = Label(editor.DeckMenu1, "DeckCardCount").gameObject;
        editor.DeckCardList = List(editor.DeckMenu1, "DeckCardList");
        editor.CivilianCardList = List(editor.DeckMenu2, "CivilianCardList");
        editor.MilitaryCardList = List(editor.DeckMenu2, "MilitaryCardList");
        editor.ConstructionCardList = List(editor.DeckMenu2, "ConstructionCardList");
        editor.DiplomacyCardList = List(editor.DeckMenu2, "DiplomacyCardList");
        editor.DeckNameInput = Field(editor.DeckMenu3, "DeckName");
        editor.MsgBox = Node(editor.DeckMenu3, "MsgBox", false);
        Label(editor.MsgBox, "Text", "A deck needs at least 20 cards.");
        // Both buttons forward clicks to the window, where the DeckEditor component is.
        Button(editor.DeckMenu3, "Save", window);
        Button(editor.DeckMenu3, "Revert", window);
        return window;
    }

    static GameObject List(GameObject parent, string name)
    {
        GameObject list = Node(parent, name);
        list.AddComponent<RectTransform>();
        return list;
    }

    static void Button(GameObject parent, string name, GameObject target)
    {
        // The label's text is its own name, so Screen shows the button as "name: name".
        Label(parent, name, name).gameObject.AddComponent<ClickTarget>().Target = target;
    }

    /// <summary>Card packs (the shop's buttons open the pack window), free gold, ads and the two stores.</summary>
    static void BuildShop(GameObject menu, CardDatabase cards, GameObject gold)
    {
        GameObject shop = Node(menu, "Shop");
        GameObject packs = Window(menu, "CardPackWindow", false);
        BuyCardPack buyPack = packs.AddComponent<BuyCardPack>();
        buyPack.PlayerLibrary = cards.PlayerCards;
        buyPack.MenuCardList = cards.MenuCardList;
        buyPack.GoldIndicator = gold;
        // Five pack cards named Card1 to Card5 are made under the pack window from MenuCardPrefab.
        buyPack.Card1 = Copy("MenuCardPrefab", packs, "Card1");
        buyPack.Card2 = Copy("MenuCardPrefab", packs, "Card2");
        buyPack.Card3 = Copy("MenuCardPrefab", packs, "Card3");
        buyPack.Card4 = Copy("MenuCardPrefab", packs, "Card4");
        buyPack.Card5 = Copy("MenuCardPrefab", packs, "Card5");
        // All three pack buttons forward clicks to the pack window, which holds BuyCardPack.
        Button(shop, "CivilianPack", packs);
        Button(shop, "MilitaryPack", packs);
        Button(shop, "MixedPack", packs);

        // Every gold script in the shop shares the one gold indicator.
        shop.AddComponent<FreeGold>().GoldIndicator = gold;
        shop.AddComponent<Ads>().GoldIndicator = gold;
        shop.AddComponent<BuyGold>().GoldIndicator = gold;
        UnityIAPMaster store = shop.AddComponent<UnityIAPMaster>();
        store.GoldIndicator = gold;
        store.PriceString1 = Label(shop, "Price1").gameObject;
        store.PriceString2 = Label(shop, "Price2").gameObject;
        store.PriceString3 = Label(shop, "Price3").gameObject;
        store.PriceString4 = Label(shop, "Price4").gameObject;

        GameObject sis = Node(menu, "IAPManager");
        sis.AddComponent<SIS.IAPListener>();
        sis.AddComponent<SIS.IAPManager>();
        GameObject shopManager = Node(menu, "ShopManager");
        shopManager.AddComponent<SIS.ShopManager>();
        Label(shopManager, "Message");

        GameObject config = Node(menu, "NationConfig");
        NationConfigArrow arrow = Node(config, "Arrow").AddComponent<NationConfigArrow>();
        arrow.ConfigPanel = Node(config, "ConfigPanel").AddComponent<RectTransform>();
        // An anchorMax of (0.5, 1) puts the panel's upper-right anchor at the middle of its
        // parent's top edge.
        arrow.ConfigPanel.anchorMax = new Vector2(0.5f, 1.0f);
        arrow.TabsContent = Node(arrow.ConfigPanel.gameObject, "Tabs");
        arrow.DeckEditTabsContent = Node(arrow.ConfigPanel.gameObject, "DeckEditTabs");
        // i runs from 1 to 5, which makes Tab1 to Tab5, with only Tab1 starting on, and
        // DeckEditTab1 to DeckEditTab4.
        for (int i = 1; i <= 5; i++)
        {
            GameObject tab = Label(arrow.TabsContent, "Tab" + i, "Tab " + i).gameObject;
            tab.AddComponent<UITab>().isOn = i == 1;
            // Fields are found by name, so NationConfigArrow needs public fields with exactly
            // these names; GetField returns null for a missing one.
            typeof(NationConfigArrow).GetField("Tab" + i).SetValue(arrow, tab);
            if (i < 5)
            {
                typeof(NationConfigArrow).GetField("DeckEditTab" + i).SetValue(arrow, Label(arrow.DeckEditTabsContent, "DeckEditTab" + i, "Deck tab " + i).gameObject);
            }
        }
    }
}
