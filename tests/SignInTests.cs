/*
 * Boots the game on backend files and checks the lobby each account reaches. It covers a new
 * device account's starter cards, decks and single nation, and a second boot on the same file that
 * must load them again. It also covers the register and log-in messages, a Facebook log-in, and
 * the main menu's gold, stats and saved name. Each test begins with TestScene.Boot, which resets
 * the engine and returns the file, so a test can boot again on the same account.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Starting the game, signing in, and the main menu's account details.</summary>
public class SignInTests
{
    /// <summary>
    /// FindObjectsOfTypeAll also finds inactive objects, and the first BuyNation is used. A nation
    /// counts as owned when its "Select"+name button is active, and the result keeps
    /// TestScene.Nations order.
    /// </summary>
    static string[] OwnedNations()
    {
        BuyNation nations = Resources.FindObjectsOfTypeAll<BuyNation>()[0];
        return TestScene.Nations.Where(n => TestScene.NationButton(nations, "Select" + n).activeSelf).ToArray();
    }

    [Fact]
    public void ANewDeviceAccountGetsItsStarterItemsAndASecondStartLoadsThem()
    {
        // No file is given, so a new temporary backend file is made; keeping it lets the second
        // boot below reload this account.
        string store = TestScene.Boot();

        Assert.Equal(Scenes.Lobby, Engine.CurrentScene);
        CardDatabase database = Object.FindObjectOfType<CardDatabase>();
        CardTemplate[] templates = database.AllCards.GetComponentsInChildren<CardTemplate>(true);
        CardTemplate[] owned = database.PlayerCards.GetComponentsInChildren<CardTemplate>(true);
        // Compared position by position, so AllCards and PlayerCards must list their templates in
        // the same order for each owned count to match its template's free count.
        Assert.Equal(templates.Select(c => c.NumberOfFreeCards), owned.Select(c => c.NumberInDeck));
        GameObject startDeck = database.PlayerDeckLibrary.transform.FindChild("Start Deck").gameObject;
        Assert.Equal(startDeck, database.SelectedPlayerDeck);
        // The start deck's copies, summed over all its templates, must reach at least 20.
        Assert.True(startDeck.GetComponentsInChildren<CardTemplate>(true).Sum(c => c.NumberInDeck) >= 20);
        Assert.NotNull(database.AIDeckLibrary.transform.FindChild("Standard Deck"));
        // The menu lists one entry per card template, and exactly two decks.
        Assert.Equal(templates.Length, database.MenuCardList.transform.childCount);
        Assert.Equal(2, database.MenuDeckList.transform.childCount);
        string[] nations = OwnedNations();
        Assert.Single(nations);
        // SelectedNation is an index into TestScene.Nations, so the one owned nation must be the
        // selected one.
        Assert.Equal(nations[0], TestScene.Nations[Resources.FindObjectsOfTypeAll<BuyNation>()[0].SelectedNation]);

        // The counts in owned were read from the first boot's objects, so they can be compared
        // with the reloaded database.
        TestScene.Boot(store);

        Assert.Equal(Scenes.Lobby, Engine.CurrentScene);
        Assert.Equal(nations, OwnedNations());
        Assert.Equal(owned.Select(c => c.NumberInDeck),
            Object.FindObjectOfType<CardDatabase>().PlayerCards.GetComponentsInChildren<CardTemplate>(true).Select(c => c.NumberInDeck));
        Assert.Equal("500", TestScene.Text("GoldDisplay/Gold/Amount"));
    }

    [Fact]
    public void TheGiftedNationIsTheOneSelected()
    {
        // Ten fresh accounts are each checked, so a mismatch that shows on only some boots is
        // caught.
        for (int i = 0; i < 10; i++)
        {
            TestScene.Boot();
            Assert.Equal(OwnedNations().Single(), TestScene.Nations[Resources.FindObjectsOfTypeAll<BuyNation>()[0].SelectedNation]);
        }
    }

    [Fact]
    public void RegisterAndLogInShowTheirMessagesAndALogInReloadsThatAccount()
    {
        TestScene.Boot();
        // Register is clicked before the log-in dialog is shown; the scene stays in the lobby and
        // no message object appears.
        TestScene.Do("click Login+Window RegisterAccount.Register");
        Assert.Equal(Scenes.Lobby, Engine.CurrentScene);
        Assert.False(GameObject.Find("Login Window/Message"));
        TestScene.Do("click ManualLogin ManualLogin.ShowLoginDialog");

        // Each row gives user name, password and expected message, with names of at least 3
        // characters and passwords of at least 6. Order matters: the third row registers alice, so
        // the fourth hits the existing account.
        string[][] registrations =
        {
            new[] { "ab", "secret1", "Error: User name must be at least 3 characters long." },
            new[] { "alice", "short", "Error: Password must be at least 6 characters long." },
            new[] { "alice", "secret1", "Account registered!" },
            new[] { "alice", "secret1", "Account already exists!" },
        };
        foreach (string[] attempt in registrations)
        {
            TestScene.Do("type Login+Window/UserName " + attempt[0]);
            TestScene.Do("type Login+Window/Password " + attempt[1]);
            TestScene.Do("click Login+Window RegisterAccount.Register");
            Assert.Equal(attempt[2], TestScene.Text("Login Window/Message/MsgText"));
        }

        // The password field still holds secret1, so only the short name fails; log-in messages
        // carry no "Error: " prefix, unlike registration's.
        TestScene.Do("type Login+Window/UserName al");
        TestScene.Do("click Login+Window RegisterAccount.Login");
        Assert.Equal("User name must be at least 3 characters long.", TestScene.Text("Login Window/Message/MsgText"));
        TestScene.Do("type Login+Window/UserName alice");
        TestScene.Do("type Login+Window/Password secret2");
        TestScene.Do("click Login+Window RegisterAccount.Login");
        Assert.Equal("Incorrect login!", TestScene.Text("Login Window/Message/MsgText"));

        TestScene.Do("type Login+Window/Password secret1");
        TestScene.Do("click Login+Window RegisterAccount.Login");
        // After the log-in, alice's name shows, the window hides, only one CardDatabase exists and
        // alice owns one nation.
        Engine.Run(3.0f);
        Assert.Equal(Scenes.Lobby, Engine.CurrentScene);
        Assert.Equal("alice", TestScene.Text("PlayerNationName"));
        Assert.False(GameObject.Find("Login Window").GetComponent<UIWindow>().IsVisible);
        Assert.Single(Object.FindObjectsOfType<CardDatabase>());
        Assert.Single(OwnedNations());
    }

    [Fact]
    public void FacebookLogInReachesTheMenusWithItsOwnAccount()
    {
        TestScene.Boot();
        // The device account is renamed first, so the "New Player" seen after the Facebook log-in
        // shows another account was loaded.
        TestScene.Do("type PlayerNationName Device+Player");
        TestScene.Do("click PlayerNationName ChangePlayerName.SavePlayerName");
        TestScene.Do("click ManualLogin ManualLogin.ShowLoginDialog");

        TestScene.Do("click Login+Window RegisterAccount.FacebookLogin");
        Engine.Run(3.0f);

        Assert.Equal(Scenes.Lobby, Engine.CurrentScene);
        Assert.Equal("New Player", TestScene.Text("PlayerNationName"));
        Assert.Single(OwnedNations());
    }

    [Fact]
    public void TheMainMenuShowsTheAccountAndSavesItsName()
    {
        // Boot(null) only creates a file with a device account. The boot is then repeated by hand
        // with a one-second run, so the gold is caught partway to 500 before reaching it by three
        // seconds.
        string store = TestScene.Boot(null);
        Engine.Reset();
        GameSparks.Core.GameServer.StorePath = store;
        GameHost.Boot();
        Engine.Run(1.0f);
        int shown = int.Parse(TestScene.Text("GoldDisplay/Gold/Amount"));
        Assert.InRange(shown, 1, 499);
        Engine.Run(2.0f);
        Assert.Equal("500", TestScene.Text("GoldDisplay/Gold/Amount"));

        Assert.Equal("1", TestScene.Text("PlayerLevel/Text"));
        // Counts the card kinds with at least one copy, which the Cards stat shows.
        int distinct = Object.FindObjectOfType<CardDatabase>().PlayerCards.GetComponentsInChildren<CardTemplate>(true).Count(c => c.NumberInDeck > 0);
        Assert.Equal("Experience:\n\n 0 / 2500\n\n\nCampaign Stars:\n\n0\n\n\nWins:\n\n0\n\n\nCards:\n\n" + distinct + "\n\n\nNations:\n\n1 / 6\n\n\n",
            TestScene.Text("PlayerStats"));
        Assert.Equal("New Player", TestScene.Text("PlayerNationName"));
        // The display name is written into the backend file's JSON.
        Assert.Contains("\"DisplayName\": \"New Player\"", File.ReadAllText(store));

        // The new name is saved and must survive a reboot on the same file.
        TestScene.Do("type PlayerNationName Kaiserreich");
        TestScene.Do("click PlayerNationName ChangePlayerName.SavePlayerName");
        TestScene.Boot(store);
        Assert.Equal("Kaiserreich", TestScene.Text("PlayerNationName"));
    }
}
