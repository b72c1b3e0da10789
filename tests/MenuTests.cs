/*
 * Exercises the main menu's shop and deck screens by sending click and type commands to object
 * paths in the persistent menu, then reading back gold, button states, list sizes and the
 * CardDatabase. Several tests boot again from the same store file to show that purchases, the
 * selected nation and decks are kept. On-screen gold is read through Gold(), which waits for the
 * counter animation, and Click builds a command from a component's full object path. Paid store
 * purchases are declined unless StoreStandIn.PayNextPurchase is set beforehand, and the test sets
 * it again before each paid buy.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The menus' shop and deck jobs: nations, card packs, decks, free gold, ads, the stores and the panels.</summary>
public class MenuTests
{
    /// <summary>
    /// Command prefixes for menu clicks; spaces in object names are written as +, as in Main+Menu.
    /// </summary>
    const string Menu = "click PersistentObjects/Main+Menu/Menu/";
    const string Editor = Menu + "DeckEditor/DeckMenu3/";

    /// <summary>Presses a nation's Buy or Select button.</summary>
    static void Nation(string action, string nation)
    {
        // Clicks the nation's button named by the action (Buy or Select) and calls the BuyNation
        // method named by that action followed by the nation's name.
        TestScene.Do(Menu + "PlayerOverviewWindow/Nations/" + nation + "/" + action + " BuyNation." + action + nation);
    }

    /// <summary>The gold shown once its count animation has run.</summary>
    static int Gold()
    {
        // Waits 2.1 seconds so the animated count has reached its final value; int.Parse throws if
        // the text is not a plain number.
        Engine.Run(2.1f);
        return int.Parse(TestScene.Text("GoldDisplay/Gold/Amount"));
    }

    /// <summary>Clicks a component's method through the host, by the object's path.</summary>
    static void Click(Component target, string method)
    {
        string path = target.name;
        // Walks up the parents to build the path from the root: a Farm under Deck under Menu gives
        // Menu/Deck/Farm.
        for (Transform t = target.transform.parent; t != null; t = t.parent)
        {
            path = t.name + "/" + path;
        }
        // The command's parts are separated by spaces, so spaces inside names become +.
        TestScene.Do("click " + path.Replace(' ', '+') + " " + target.GetType().Name + "." + method);
    }

    /// <summary>Moves into the edited deck a copy of the first collection card that has one available.</summary>
    static void AddAvailableCopy()
    {
        // DecreaseCardCount on a collection card moves one copy into the deck. First throws when
        // no linked card has a copy left, so adding more copies than owned fails here.
        Click(Object.FindObjectsOfType<DeckEditorLibraryCard>().First(c => c.LinkedLibraryCard && c.LinkedLibraryCard.TempNumberInDeck > 0), "DecreaseCardCount");
    }

    [Fact]
    public void NationsAreBoughtWithGoldAndTheSelectedOneComesBackAtTheNextStart()
    {
        string store = TestScene.Boot();
        BuyNation buy = Resources.FindObjectsOfTypeAll<BuyNation>()[0];
        // Five of the six nations show a Buy button at boot, so exactly one is owned from the
        // start.
        string[] toBuy = TestScene.Nations.Where(n => TestScene.NationButton(buy, "Buy" + n).activeSelf).ToArray();
        Assert.Equal(5, toBuy.Length);
        int first = buy.SelectedNation;
        // An unowned nation's Select button is hidden, and so is an owned one's Buy button.
        Nation("Select", toBuy[0]);
        Nation("Buy", TestScene.Nations[first]);
        // Neither click changes anything: the selection stays, and the gold stays at its starting
        // 500.
        Assert.Equal(first, buy.SelectedNation);
        Assert.Equal(500, Gold());

        Nation("Buy", toBuy[0]);
        // A nation costs 500, so the first buy empties the gold; the next buy with 0 gold is
        // refused, and its Buy button stays visible.
        Assert.Equal(0, Gold());
        Nation("Buy", toBuy[1]);
        Assert.True(TestScene.NationButton(buy, "Buy" + toBuy[1]).activeSelf);
        Assert.False(TestScene.NationButton(buy, "Select" + toBuy[1]).activeSelf);
        Assert.EndsWith("Nations:\n\n2 / 6\n\n\n", TestScene.Text("PlayerStats"));
        TestScene.Do(Menu + "Shop FreeGold.GiveFreeAlphaGold");
        // Two free grants of 1000 each pay for the remaining four nations at 500 apiece, leaving 0
        // again.
        TestScene.Do(Menu + "Shop FreeGold.GiveFreeAlphaGold");
        foreach (string nation in toBuy.Skip(1))
        {
            Nation("Buy", nation);
        }
        Assert.Equal(0, Gold());
        Assert.EndsWith("Nations:\n\n6 / 6\n\n\n", TestScene.Text("PlayerStats"));
        Assert.All(TestScene.Nations, n => Assert.True(TestScene.NationButton(buy, "Select" + n).activeSelf && !TestScene.NationButton(buy, "Buy" + n).activeSelf));

        for (int i = 1; i <= 6; i++)
        {
            // Selects every nation in turn with (first+i+1)%6. With first = 0 the order is 2, 3,
            // 4, 5, 0, 1, so the last one selected is (first+1)%6, the nation expected back after
            // the reboot.
            int nation = (first + i + 1) % 6;
            Nation("Select", TestScene.Nations[nation]);
            Assert.Equal(nation, buy.SelectedNation);
            Assert.Equal(TestScene.Nations[nation], buy.NationFlag.GetComponent<Image>().sprite.name);
        }

        TestScene.Boot(store);
        buy = Resources.FindObjectsOfTypeAll<BuyNation>()[0];
        Assert.Equal((first + 1) % 6, buy.SelectedNation);
        Assert.Equal(TestScene.Nations[(first + 1) % 6], buy.NationFlag.GetComponent<Image>().sprite.name);
        Assert.All(TestScene.Nations, n => Assert.True(TestScene.NationButton(buy, "Select" + n).activeSelf && !TestScene.NationButton(buy, "Buy" + n).activeSelf));
    }

    [Fact]
    public void CardPacksDrawFiveCardsOfTheirCategoriesIntoTheSavedCollection()
    {
        string store = TestScene.Boot();
        CardDatabase database = Object.FindObjectOfType<CardDatabase>();
        CardTemplate[] owned = database.PlayerCards.GetComponentsInChildren<CardTemplate>(true);
        UIWindow window = GameObject.Find("CardPackWindow").GetComponent<UIWindow>();
        int total = owned.Sum(c => c.NumberInDeck);
        // Each tuple holds a pack, the categories its cards may come from, and the gold left
        // afterwards. From 500, Civilian leaves 250 and Military 0. Mixed is then refused for lack
        // of gold, a free 1000 is granted, and Mixed leaves 750.
        var packs = new[] { ("Civilian", new[] { 0, 1, 3 }, 250), ("Military", new[] { 2, 3 }, 0), ("Mixed", new[] { 0, 1, 2, 3 }, 750) };
        foreach ((string pack, int[] categories, int gold) in packs)
        {
            if (pack == "Mixed")
            {
                TestScene.Do(Menu + "Shop/MixedPack BuyCardPack.BuyMixedCardPack");
                Assert.False(window.IsVisible);
                Assert.Equal(total, owned.Sum(c => c.NumberInDeck));
                TestScene.Do(Menu + "Shop FreeGold.GiveFreeAlphaGold");
            }
            TestScene.Do(Menu + "Shop/" + pack + "Pack BuyCardPack.Buy" + pack + "CardPack");
            Assert.True(window.IsVisible);
            for (int i = 1; i <= 5; i++)
            {
                Transform face = GameObject.Find("CardPackWindow/Card" + i + "/Card/Face").transform;
                // Single finds the owned card whose name is on the face, and throws if none or
                // more than one match.
                CardTemplate card = owned.Single(c => c.CardName == face.FindChild("Name").GetComponent<Text>().text);
                Assert.Contains(card.Category, categories);
                // The cost circles show only for a card with a flat or per-target cost.
                Assert.Equal(card.GoldCost > 0 || card.GoldCostPerTarget > 0, face.FindChild("CardGoldCost/Circle").gameObject.activeSelf);
                Assert.Equal(card.ManpowerCost > 0 || card.ManpowerCostPerTarget > 0, face.FindChild("CardMPCost/Circle").gameObject.activeSelf);
            }
            total += 5;
            Assert.Equal(total, owned.Sum(c => c.NumberInDeck));
            // The Owned marks in the menu card list follow, card by card in order, whether any
            // copy is owned.
            Assert.Equal(owned.Select(c => c.NumberInDeck > 0), database.MenuCardList.GetComponentsInChildren<DeckEditorLibraryCard>(true)
                .Select(c => c.transform.FindChild("Owned").gameObject.activeSelf));
            Assert.Equal(gold, Gold());
            TestScene.Do(Menu + "CardPackWindow BuyCardPack.CloseWindow");
            Assert.False(window.IsVisible);
        }

        TestScene.Boot(store);
        // After the reboot every owned count matches what the packs left.
        Assert.Equal(owned.Select(c => c.NumberInDeck),
            Object.FindObjectOfType<CardDatabase>().PlayerCards.GetComponentsInChildren<CardTemplate>(true).Select(c => c.NumberInDeck));
    }

    [Fact]
    public void TheDeckEditorMovesCopiesRevertsAndSavesOnlyDecksOfTwentyOrMore()
    {
        string store = TestScene.Boot();
        const string Farm = "DeckCardList/Farm/Row/RowButton";
        TestScene.Do(Menu + "Decks/MenuDeck(Clone)/Deck/DeckButton DeckClick.ClickDeck");
        // The start deck holds 33 cards, 2 of them Farms, so neither owned Farm copy is free
        // (0/2).
        Assert.Equal(new[] { "33", "2", "0/2" }, new[] { "DeckCardCount", Farm + "/Count", "ConstructionCardList/Farm/Card/Face/Quantity" }.Select(TestScene.Text));
        DeckEditor editor = Object.FindObjectOfType<DeckEditor>();
        Func<Vector2[]> sizes = () => new[] { editor.DeckCardList, editor.CivilianCardList, editor.MilitaryCardList, editor.ConstructionCardList, editor.DiplomacyCardList }
            .Select(l => l.GetComponent<RectTransform>().sizeDelta).ToArray();
        Vector2[] shown = sizes();
        Assert.Null(GameObject.Find("Decks"));
        TestScene.Do(Menu + "DeckEditor/DeckMenu1/" + Farm + " DeckEditorDeckCard.DecreaseCardCount");
        TestScene.Do(Menu + "DeckEditor/DeckMenu1/" + Farm + " DeckEditorDeckCard.DecreaseCardCount");
        // Taking both Farms out removes their row and frees both copies, leaving 31 cards and 2/2
        // free.
        Assert.Null(GameObject.Find(Farm));
        Assert.Equal(new[] { "31", "2/2" }, new[] { "DeckCardCount", "Farm/Card/Face/Quantity" }.Select(TestScene.Text));
        TestScene.Do(Menu + "DeckEditor/DeckMenu2/ConstructionCardList/Farm/Card/Face DeckEditorLibraryCard.DecreaseCardCount");
        // Decreasing the collection card puts one Farm back: 32 cards, 1 in the deck, 1/2 free.
        Assert.Equal(new[] { "32", "1", "1/2" }, new[] { "DeckCardCount", Farm + "/Count", "Farm/Card/Face/Quantity" }.Select(TestScene.Text));

        TestScene.Do(Editor + "Revert DeckEditor.RevertDeck");
        // Revert closes the editor and drops the edits, so on reopening the deck is back at 33
        // with 2 Farms.
        Assert.Null(GameObject.Find("DeckMenu1"));
        TestScene.Do(Menu + "Decks/MenuDeck(Clone)/Deck/DeckButton DeckClick.ClickDeck");
        Assert.Equal(new[] { "33", "2", "0/2" }, new[] { "DeckCardCount", Farm + "/Count", "Farm/Card/Face/Quantity" }.Select(TestScene.Text));
        // Shown again, the lists are sized for their new rows alone.
        Assert.Equal(shown, sizes());

        // Fourteen removals take 33 down to 19, one under the minimum, so the save is refused with
        // a message box and the editor stays open.
        for (int i = 0; i < 14; i++)
        {
            Click(Object.FindObjectOfType<DeckEditorDeckCard>(), "DecreaseCardCount");
        }
        TestScene.Do(Editor + "Save DeckEditor.SaveDeck");
        Assert.Equal("19", TestScene.Text("DeckCardCount"));
        Assert.NotNull(GameObject.Find("DeckMenu3/MsgBox"));
        AddAvailableCopy();
        // A name with quotes and a backslash must come back exactly, both from the save and after
        // the reboot.
        const string Name = "\"Twenty\" \\o/";
        TestScene.Do("type PersistentObjects/Main+Menu/Menu/DeckEditor/DeckMenu3/DeckName " + Name);
        TestScene.Do(Editor + "Save DeckEditor.SaveDeck");
        Assert.Null(GameObject.Find("DeckMenu1"));
        Assert.Equal(Name, Object.FindObjectOfType<CardDatabase>().SelectedPlayerDeck.name);
        // Once saved, the editor is closed, so a further save click finds no active object.
        Assert.Contains("no active object", TestScene.Logged(() => TestScene.Do(Editor + "Save DeckEditor.SaveDeck")));

        TestScene.Boot(store);
        Assert.Equal(new[] { Name, "20" }, new[] { "Title", "Quantity" }.Select(t => TestScene.Text("Decks/MenuDeck(Clone)/Deck/DeckButton/" + t)));
        // A deck that holds more copies than are owned offers none of them; it is saved again, its name read back.
        CardTemplate farm = Object.FindObjectOfType<CardDatabase>().SelectedPlayerDeck.transform.FindChild("Farm").GetComponent<CardTemplate>();
        farm.NumberInDeck = farm.TempNumberInDeck = 3;
        TestScene.Do(Menu + "Decks/MenuDeck(Clone)/Deck/DeckButton DeckClick.ClickDeck");
        Assert.Equal("0/2", TestScene.Text("Farm/Card/Face/Quantity"));
        // Saving must not throw while the deck claims 3 Farms.
        Assert.DoesNotContain("Exception", TestScene.Logged(() => { TestScene.Do(Editor + "Save DeckEditor.SaveDeck"); Engine.Run(1f); }));
    }

    [Fact]
    public void AddDeckBuysASlotForAnEmptyDeckThatIsFilledSelectedAndKept()
    {
        string store = TestScene.Boot();
        CardDatabase database = Object.FindObjectOfType<CardDatabase>();
        TestScene.Do(Menu + "Decks/AddDeck/Deck/DeckButton DeckClick.AddDeck");
        TestScene.Do(Menu + "Decks/AddDeck/Deck/DeckButton DeckClick.AddDeck");
        // Starting from 500 gold, two AddDeck clicks end at 0 gold and add a single deck, Deck 2.
        Assert.Equal(0, Gold());
        Assert.Equal(new[] { "Start Deck", "Deck 2" }, database.PlayerDeckLibrary.GetComponentsInChildren<CardDeck>().Select(d => d.name));
        GameObject deck = database.PlayerDeckLibrary.transform.GetChild(1).gameObject;
        // The new deck holds every card from AllCards, each at zero copies.
        Assert.Equal(database.AllCards.transform.childCount, deck.GetComponentsInChildren<CardTemplate>(true).Count(c => c.NumberInDeck == 0));
        Transform entry = database.MenuDeckList.transform.GetChild(2);
        Assert.Equal(new[] { "Deck 2", "0" }, entry.GetComponentsInChildren<Text>().Select(t => t.text));

        TestScene.Do(Menu + "Decks/MenuDeck(Clone)#2/Deck/DeckButton DeckClick.ClickDeck");
        for (int i = 0; i < 20; i++)
        {
            // Twenty copies reach the minimum, so the save succeeds and makes this the selected
            // deck.
            AddAvailableCopy();
        }
        Assert.Equal("20", TestScene.Text("DeckCardCount"));
        TestScene.Do(Editor + "Save DeckEditor.SaveDeck");
        Assert.Equal(deck, database.SelectedPlayerDeck);
        // Only the new deck's entry shows its Owned mark.
        Assert.Equal(new[] { false, true }, new[] { 1, 2 }.Select(i => database.MenuDeckList.transform.GetChild(i).GetChild(0).GetChild(0).FindChild("Owned").gameObject.activeSelf));

        TestScene.Boot(store);
        database = Object.FindObjectOfType<CardDatabase>();
        Assert.Equal("Deck 2", database.SelectedPlayerDeck.name);
        Assert.Equal(20, database.SelectedPlayerDeck.GetComponentsInChildren<CardTemplate>(true).Sum(c => c.NumberInDeck));
    }

    [Fact]
    public void FreeGoldAndRewardedAdsCreditTheirPacksAndAnAdFreeAccountSeesNoAd()
    {
        string store = TestScene.Boot();
        TestScene.Do(Menu + "Shop FreeGold.GiveFreeAlphaGold");
        Assert.Equal(1500, Gold());
        TestScene.Do(Menu + "Shop FreeGold.GiveFreeGold");
        // Alpha gold adds 1000 to the starting 500, and the plain free gold adds 100.
        Assert.Equal(1600, Gold());
        Assert.Contains("Ad Finished!", TestScene.Logged(() => TestScene.Do(Menu + "Shop Ads.ShowAd")));

        // Writes ADS_DISABLED into the saved account next to the STARTER_PACK entry; Replace
        // changes nothing if that exact text is absent.
        File.WriteAllText(store, File.ReadAllText(store).Replace("\"STARTER_PACK\": 1", "\"STARTER_PACK\": 1, \"ADS_DISABLED\": 1"));
        TestScene.Boot(store);
        string log = TestScene.Logged(() => TestScene.Do(Menu + "Shop Ads.ShowAd"));
        Assert.Contains("Ads disabled by purchase!", log);
        Assert.DoesNotContain("Showing ad", log);
    }

    [Fact]
    public void TheStoresShowPricesAndCreditGoldOnlyForAPaidPurchase()
    {
        TestScene.Boot();
        Assert.Equal(new[] { "$0.99", "$1.99", "$4.99", "$9.99" }, Enumerable.Range(1, 4).Select(i => TestScene.Text("Shop/Price" + i)));
        foreach (string pack in new[] { "1000", "2000", "5000", "10000" })
        {
            Assert.Contains("PaymentDeclined", TestScene.Logged(() => TestScene.Do(Menu + "Shop UnityIAPMaster.Buy" + pack + "Gold")));
            StoreStandIn.PayNextPurchase = true;
            TestScene.Do(Menu + "Shop UnityIAPMaster.Buy" + pack + "Gold");
        }
        // Each pack is tried once declined and once paid, and only the paid buys add gold: 500 +
        // 1000 + 2000 + 5000 + 10000 = 18500.
        Assert.Equal(500 + 18000, Gold());

        // This path credits SIS's own Gold funds, checked directly: a paid gold_pack2 adds 2500,
        // and a declined one adds nothing.
        int funds = SIS.DBManager.GetFunds("Gold");
        TestScene.Do(Menu + "IAPManager IAPManager.PurchaseProduct gold_pack2");
        Assert.Equal("Purchase failed: payment declined.", TestScene.Text("ShopManager/Message"));
        StoreStandIn.PayNextPurchase = true;
        TestScene.Do(Menu + "IAPManager IAPManager.PurchaseProduct gold_pack2");
        Assert.Equal("2500 Gold has been added to your account!", TestScene.Text("ShopManager/Message"));
        Assert.Equal(funds + 2500, SIS.DBManager.GetFunds("Gold"));
    }

    [Fact]
    public void TheNationPanelSlidesOpenAndShutAndTheGameMenuToggles()
    {
        TestScene.Boot();
        NationConfigArrow arrow = Object.FindObjectOfType<NationConfigArrow>();
        GameObject[] tabs = { arrow.Tab1, arrow.Tab2, arrow.Tab3, arrow.Tab5, arrow.DeckEditTab1, arrow.DeckEditTab2, arrow.DeckEditTab3, arrow.DeckEditTab4 };
        arrow.TogglePanel();
        // Opening shows only Tab1 and DeckEditTab1 at once; the other tabs appear when the slide
        // ends.
        Assert.Equal(new[] { true, false, false, false, true, false, false, false }, tabs.Select(t => t.activeSelf));
        Engine.Run(0.1f);
        Assert.InRange(arrow.ConfigPanel.anchorMax.x, 0.6f, 0.8f);
        Engine.Run(0.2f);
        // The slide is gradual: at 0.1 seconds the panel edge sits between 0.6 and 0.8, and at 0.3
        // seconds it reaches 0.99.
        Assert.Equal(0.99f, arrow.ConfigPanel.anchorMax.x, 4);
        Assert.All(tabs, t => Assert.True(t.activeSelf));
        TestScene.Do(Menu + "NationConfig/Arrow NationConfigArrow.TogglePanel");
        // Toggling again shuts the panel at once to 0.5 and leaves the same two tabs shown.
        Assert.Equal(0.5f, arrow.ConfigPanel.anchorMax.x, 4);
        Assert.Equal(new[] { true, false, false, false, true, false, false, false }, tabs.Select(t => t.activeSelf));

        UIWindow gameMenu = GameObject.Find("Game Menu").GetComponent<UIWindow>();
        Assert.False(gameMenu.IsVisible);
        // Each click on the settings button flips the game menu's visibility.
        TestScene.Do("click GameSettingsButton GameSettingsButton.ToggleMenu");
        Assert.True(gameMenu.IsVisible);
        TestScene.Do("click GameSettingsButton GameSettingsButton.ToggleMenu");
        Assert.False(gameMenu.IsVisible);
    }
}
