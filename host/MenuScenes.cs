using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static GameObject BuildDeckEditor(GameObject menu, CardDatabase cards, GameObject deckList)
    {
        GameObject window = Node(menu, "DeckEditor", false);
        DeckEditor editor = window.AddComponent<DeckEditor>();
        editor.MenuCardPrefab = Prefabs.Get("MenuCardPrefab");
        editor.DeckCardPrefab = Prefabs.Get("DeckCardPrefab");
        editor.PlayerCards = cards.PlayerCards;
        editor.MasterCardDatabase = cards.gameObject;
        editor.MenuDeckList = deckList;
        editor.DeckCardCountIndicator = Label(window, "DeckCardCount").gameObject;
        editor.DeckNameInput = Field(window, "DeckName");
        editor.MsgBox = Node(window, "MsgBox", false);
        Label(editor.MsgBox, "Text", "A deck needs at least 20 cards.");
        editor.StartMenu1 = Node(menu, "StartMenu1");
        editor.StartMenu2 = Node(menu, "StartMenu2");
        editor.StartMenu3 = Node(menu, "StartMenu3");
        editor.DeckMenu1 = Node(window, "DeckMenu1", false);
        editor.DeckMenu2 = Node(window, "DeckMenu2", false);
        editor.DeckMenu3 = Node(window, "DeckMenu3", false);
        editor.DeckCardList = List(editor.DeckMenu1, "DeckCardList");
        editor.CivilianCardList = List(editor.DeckMenu2, "CivilianCardList");
        editor.MilitaryCardList = List(editor.DeckMenu2, "MilitaryCardList");
        editor.ConstructionCardList = List(editor.DeckMenu2, "ConstructionCardList");
        editor.DiplomacyCardList = List(editor.DeckMenu2, "DiplomacyCardList");
        return window;
    }

    static GameObject List(GameObject parent, string name)
    {
        GameObject list = Node(parent, name);
        list.AddComponent<RectTransform>();
        return list;
    }

    /// <summary>Card packs, free gold, ads and the two stores.</summary>
    static void BuildShop(GameObject menu, CardDatabase cards, GameObject gold)
    {
        GameObject packs = Window(menu, "CardPackWindow", false);
        BuyCardPack buyPack = packs.AddComponent<BuyCardPack>();
        buyPack.PlayerLibrary = cards.PlayerCards;
        buyPack.MenuCardList = cards.MenuCardList;
        buyPack.GoldIndicator = gold;
        buyPack.Card1 = Copy("MenuCardPrefab", packs, "Card1");
        buyPack.Card2 = Copy("MenuCardPrefab", packs, "Card2");
        buyPack.Card3 = Copy("MenuCardPrefab", packs, "Card3");
        buyPack.Card4 = Copy("MenuCardPrefab", packs, "Card4");
        buyPack.Card5 = Copy("MenuCardPrefab", packs, "Card5");

        GameObject shop = Node(menu, "Shop");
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
        Node(menu, "ShopManager").AddComponent<SIS.ShopManager>();

        GameObject config = Node(menu, "NationConfig");
        NationConfigArrow arrow = Node(config, "Arrow").AddComponent<NationConfigArrow>();
        arrow.ConfigPanel = Node(config, "ConfigPanel").AddComponent<RectTransform>();
        arrow.ConfigPanel.anchorMax = new Vector2(0.5f, 1.0f);
        arrow.TabsContent = Node(arrow.ConfigPanel.gameObject, "Tabs");
        arrow.DeckEditTabsContent = Node(arrow.ConfigPanel.gameObject, "DeckEditTabs");
        for (int i = 1; i <= 5; i++)
        {
            GameObject tab = Node(arrow.TabsContent, "Tab" + i);
            tab.AddComponent<UITab>().isOn = i == 1;
            typeof(NationConfigArrow).GetField("Tab" + i).SetValue(arrow, tab);
            if (i < 5)
            {
                typeof(NationConfigArrow).GetField("DeckEditTab" + i).SetValue(arrow, Node(arrow.DeckEditTabsContent, "DeckEditTab" + i));
            }
        }
    }
}
