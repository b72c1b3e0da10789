/*
 * Exercises a player's card piles, the timed game message and the colour conversions on engine
 * objects alone, with no match running. NewPlayer builds a player with a nation, its own copy of
 * the card library and three child pile objects, each holding a CardDeck-derived component owned
 * by that player. Each test adds cards by their index in the library and reads a pile back through
 * Names, which lists its children in order. Tests that shuffle set Random.seed first, so the order
 * they compare against is the same on every run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A player's card piles, the game message and the colour helpers, on the engine alone.</summary>
public class CardPileTests
{
    /// <summary>
    /// NationID is set before SetupNation is called. The library copy hangs under the player, and
    /// the three piles are added after it, so every card the player adds comes from that player's
    /// own copy.
    /// </summary>
    static Player NewPlayer(GameObject library, sbyte nation)
    {
        Player player = new GameObject("Player").AddComponent<Player>();
        player.NationID = nation;
        player.SetupNation();
        player.IsActive = true;
        // Instantiate copies the library's children in the same order, so an index from
        // TestScene.IndexOf on the shared library names the same card in this copy.
        player.Library = Object.Instantiate(library);
        player.Library.transform.SetParent(player.transform);
        player.Deck = Pile<PlayerDeck>(player, "Deck");
        player.Hand = Pile<PlayerHand>(player, "Hand");
        player.Discard = Pile<CardDeck>(player, "Discard");
        return player;
    }

    /// <summary>
    /// The constraint lets one helper make a PlayerDeck, a PlayerHand or a plain CardDeck pile,
    /// each with its Owner set to the player.
    /// </summary>
    static GameObject Pile<T>(Player owner, string name) where T : CardDeck
    {
        GameObject pile = new GameObject(name);
        pile.transform.SetParent(owner.transform);
        pile.AddComponent<T>().Owner = owner;
        return pile;
    }

    /// <summary>
    /// Sibling order is kept, so comparing two of these arrays checks the order of the cards as
    /// well as which cards there are.
    /// </summary>
    static string[] Names(GameObject pile)
    {
        return Enumerable.Range(0, pile.transform.childCount).Select(i => pile.transform.GetChild(i).name).ToArray();
    }

    [Fact]
    public void AddCardAppliesTheNationsModifierAndReplacementCard()
    {
        GameObject library = TestScene.CardLibrary();
        Player germany = NewPlayer(library, 0);
        CardTemplate breakthrough = library.transform.FindChild("Breakthrough").GetComponent<CardTemplate>();
        CardTemplate blitzkrieg = library.transform.FindChild("Blitzkrieg").GetComponent<CardTemplate>();
        CardTemplate farm = library.transform.FindChild("Farm").GetComponent<CardTemplate>();
        // Breakthrough names nation 0 as the one whose copy is replaced, so germany is built with
        // nation 0 and france, with nation 1, shows the card left as it is.
        Assert.Equal(0, breakthrough.ReplacedCardNationID);

        CardDeck deck = germany.Deck.GetComponent<CardDeck>();
        deck.AddCard(germany.Library, TestScene.IndexOf(library, "Breakthrough"));
        deck.AddCard(germany.Library, TestScene.IndexOf(library, "Farm"));

        CardTemplate[] added = germany.Deck.GetComponentsInChildren<CardTemplate>(true);
        Assert.Equal(blitzkrieg.CardName, added[0].CardName);
        Assert.Equal(blitzkrieg.CardName, added[0].name);
        // The replacement's manpower cost is scaled by 0.8 and truncated: a cost of 125 would
        // become 100.
        Assert.Equal((int)(blitzkrieg.ManpowerCost * 0.8f), added[0].ManpowerCost);
        Assert.Equal(farm.GoldCost, added[1].GoldCost);
        // A card added to the deck is expected to be inactive and to keep its "Visual" child,
        // while a card added to a hand (below) stays active.
        Assert.False(added[0].gameObject.activeSelf);
        Assert.Equal("Visual", added[0].transform.GetChild(0).name);

        Player france = NewPlayer(library, 1);
        france.Hand.GetComponent<CardDeck>().AddCard(france.Library, TestScene.IndexOf(library, "Breakthrough"));
        CardTemplate kept = france.Hand.GetComponentInChildren<CardTemplate>(true);
        Assert.Equal(breakthrough.CardName, kept.CardName);
        Assert.Equal(breakthrough.ManpowerCost, kept.ManpowerCost);
        Assert.True(kept.gameObject.activeSelf);
    }

    [Fact]
    public void DrawingFromAnEmptyDeckRefillsItFromTheDiscardPileShuffled()
    {
        GameObject library = TestScene.CardLibrary();
        Player player = NewPlayer(library, 2);
        CardDeck discard = player.Discard.GetComponent<CardDeck>();
        for (int i = 0; i < 10; i++)
        {
            discard.AddCard(player.Library, i);
        }
        // The names are read before the draw, so they can be compared with where the cards end up.
        string[] discarded = Names(player.Discard);
        Random.seed = 7;

        player.Hand.GetComponent<CardDeck>().DrawCard(player.Deck);

        Assert.Empty(Names(player.Discard));
        Assert.Single(Names(player.Hand));
        Assert.Equal(9, player.Deck.transform.childCount);
        string[] all = Names(player.Hand).Concat(Names(player.Deck)).ToArray();
        // Sorted, the names must match the ten that were discarded, so no card is lost or
        // duplicated.
        Assert.Equal(discarded.OrderBy(n => n), all.OrderBy(n => n));
        // Seed 7 makes the shuffle repeatable, so this inequality fails the same way on every run
        // if the order comes out unshuffled.
        Assert.NotEqual(discarded.Reverse(), all);
        Assert.True(player.Hand.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void ShuffleKeepsEveryCardAndMoveAllTakesThemAll()
    {
        GameObject library = TestScene.CardLibrary();
        Player player = NewPlayer(library, 3);
        CardDeck deck = player.Deck.GetComponent<CardDeck>();
        for (int i = 0; i < 12; i++)
        {
            deck.AddCard(player.Library, i);
        }
        string[] before = Names(player.Deck);
        // Seed 11 fixes the shuffle, so the NotEqual check below does not depend on chance.
        Random.seed = 11;

        deck.Shuffle();

        string[] after = Names(player.Deck);
        Assert.Equal(before.OrderBy(n => n), after.OrderBy(n => n));
        Assert.NotEqual(before, after);

        // MoveAll is called on the destination pile, with the source pile as its argument.
        player.Discard.GetComponent<CardDeck>().MoveAll(player.Deck);
        Assert.Equal(0, player.Deck.transform.childCount);
        // The cards reach the discard pile in reverse order, so MoveAll takes them from the end of
        // the source.
        Assert.Equal(after.Reverse(), Names(player.Discard));
    }

    [Fact]
    public void GameMessageShowsItsTextAndHidesAfterItsTime()
    {
        // Reset clears the engine's objects and its clock, so only this test's timers run.
        Engine.Reset();
        GameObject holder = new GameObject("GameMessage");
        GameMessage message = holder.AddComponent<GameMessage>();
        GameObject panel = new GameObject("Panel");
        panel.transform.SetParent(holder.transform);
        Text text = panel.AddComponent<Text>();
        // GameMessage is expected to find this "Panel" child under its own object and to show it.
        panel.SetActive(false);

        message.ShowMsg("Berlin was founded!", 1.0f);
        Engine.Run(0.5f);
        Assert.True(panel.activeSelf);
        Assert.Equal("Berlin was founded!", text.text);

        // The second message comes 0.5 s in and restarts the timer. At 1.2 s the first message
        // would already have expired, yet the panel is still shown; by 1.6 s the second message's
        // second has passed, and the panel is hidden.
        message.ShowMsg("Again", 1.0f);
        Engine.Run(0.7f);
        Assert.True(panel.activeSelf);
        Engine.Run(0.4f);
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void ColoursConvertBetweenRgbAndHsv()
    {
        Color red = UtilsColor.HSVToRGB(0.0f, 1.0f, 0.8f);
        Assert.Equal(0.8f, red.r, 4);
        Assert.Equal(0.0f, red.g, 4);
        Assert.Equal(0.0f, red.b, 4);
        // With zero saturation the hue plays no part: every channel equals the value.
        Color grey = UtilsColor.HSVToRGB(0.6f, 0.0f, 0.9f);
        Assert.Equal(new[] { 0.9f, 0.9f, 0.9f }, new[] { grey.r, grey.g, grey.b });

        float h, s, v;
        UtilsColor.RGBToHSV(new Color(0, 1, 0), out h, out s, out v);
        // Hue is on a 0 to 1 scale, so pure green sits at one third.
        Assert.Equal(1 / 3f, h, 4);
        Assert.Equal(1f, s, 4);
        Assert.Equal(1f, v, 4);

        // Converting to RGB and back must give back the hue, saturation and value to three
        // decimals, across hues spread over the whole circle.
        foreach (float hue in new[] { 0.1f, 0.3f, 0.6f, 0.8f })
        {
            UtilsColor.RGBToHSV(UtilsColor.HSVToRGB(hue, 0.5f, 0.7f), out h, out s, out v);
            Assert.Equal(hue, h, 3);
            Assert.Equal(0.5f, s, 3);
            Assert.Equal(0.7f, v, 3);
        }
    }
}
