// Stand-in for the GameSparks backend, which no longer exists: the game's accounts, currency, virtual goods and cloud events, kept in one JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameSparks.Core
{
    /// <summary>
    /// The game's backend as the scripts use it. Accounts (device, user name and password, Facebook token) are kept in
    /// the JSON file StorePath names (environment variable GAMESPARKS_STORE, else "gamesparks.json" in the current
    /// directory), written after every request, so a later run finds them. A new account starts with StartGold gold
    /// (currency 1). The session (who is logged in) lasts for the run.
    /// </summary>
    public static class GameServer
    {
        public const long StartGold = 1000;

        /// <summary>
        /// Virtual goods: price in gold and gold granted. A good that grants gold is turned into gold at once; any
        /// other is counted in the account's goods. The gold packs grant what their names say; the alpha pack grants
        /// 1000 and a watched ad 100, defeat 50 and victory 100 (the figures Player shows).
        /// </summary>
        static readonly Dictionary<string, (long price, long grant)> catalogue = new Dictionary<string, (long, long)>
        {
            ["STARTER_PACK"] = (0, 0),
            ["NATION_GERMANY"] = (500, 0),
            ["NATION_FRANCE"] = (500, 0),
            ["NATION_ENGLAND"] = (500, 0),
            ["NATION_RUSSIA"] = (500, 0),
            ["NATION_ITALY"] = (500, 0),
            ["NATION_USA"] = (500, 0),
            ["CIVILIAN_CARD_PACK"] = (250, 0),
            ["MILITARY_CARD_PACK"] = (250, 0),
            ["MIXED_CARD_PACK"] = (250, 0),
            ["DECK_SLOT"] = (500, 0),
            ["ALPHA_GOLD_PACK"] = (0, 1000),
            ["AD_GOLD_PACK"] = (0, 100),
            ["DEFEAT_GOLD"] = (0, 50),
            ["VICTORY_GOLD"] = (0, 100),
            ["1000_GOLD_PACK"] = (0, 1000),
            ["2000_GOLD_PACK"] = (0, 2000),
            ["5000_GOLD_PACK"] = (0, 5000),
            ["10000_GOLD_PACK"] = (0, 10000),
        };

        /// <summary>The attributes each saving event stores, under their own names.</summary>
        static readonly Dictionary<string, string[]> saves = new Dictionary<string, string[]>
        {
            ["SAVE_PLAYER"] = new[] { "EXP", "LEVEL", "PLAYER_DECKS", "PLAYER_CARDS", "CAMPAIGN_LEVELS", "CAMPAIGN_STARS", "GAMES_WON", "GAMES_LOST", "GAMES_PLAYED", "SELECTED_NATION" },
            ["SAVE_CARDS"] = new[] { "PLAYER_CARDS" },
            ["SAVE_DECKS"] = new[] { "PLAYER_DECKS" },
            ["SAVE_CAMPAIGN"] = new[] { "CAMPAIGN_LEVELS", "CAMPAIGN_STARS" },
            ["SELECT_NATION"] = new[] { "SELECTED_NATION" },
        };

        /// <summary>Experience for one level; the rest carries over (the menus show "EXP / 2500").</summary>
        const long ExpPerLevel = 2500;

        static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static string storePath;
        static List<Account> accounts;

        class Account
        {
            public string Id, DeviceId, UserName, PasswordHash, FacebookToken, DisplayName;
            public long Gold;
            public Dictionary<string, long> Goods = new Dictionary<string, long>();
            public Dictionary<string, long> Numbers = new Dictionary<string, long>();
            public Dictionary<string, string> Texts = new Dictionary<string, string>();
        }

        /// <summary>The account file. Setting it (tests point it at a temporary file) starts afresh, as a new run would: read again, logged out, and the connection restarted (GS).</summary>
        public static string StorePath
        {
            get { return storePath ??= Environment.GetEnvironmentVariable("GAMESPARKS_STORE") ?? "gamesparks.json"; }
            set
            {
                storePath = value;
                accounts = null;
                GS.Restart();
            }
        }

        static Account current;

        internal static bool LoggedIn
        {
            get { return current != null; }
        }

        internal static void LogOut()
        {
            current = null;
        }

        internal static Dictionary<string, object> Handle(string type, GSData request)
        {
            if (accounts == null)
            {
                accounts = File.Exists(StorePath) ? JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(StorePath), json) : new List<Account>();
            }
            Dictionary<string, object> response = Run(type, request);
            File.WriteAllText(StorePath, JsonSerializer.Serialize(accounts, json));
            return response;
        }

        static Dictionary<string, object> Run(string type, GSData q)
        {
            switch (type)
            {
                case "RegistrationRequest":
                    if (accounts.Exists(a => a.UserName == q.GetString("userName")))
                    {
                        return Error("USERNAME", "TAKEN");
                    }
                    return LogIn(NewAccount(a =>
                    {
                        a.UserName = q.GetString("userName");
                        a.PasswordHash = Hash(q.GetString("password"));
                        a.DisplayName = q.GetString("displayName");
                    }), true);
                case "AuthenticationRequest":
                    Account known = accounts.Find(a => a.UserName != null && a.UserName == q.GetString("userName") && a.PasswordHash == Hash(q.GetString("password")));
                    return known == null ? Error("DETAILS", "UNRECOGNISED") : LogIn(known, false);
                // Only deviceId is read here, whereas the service's DeviceAuthenticationRequest
                // also takes deviceOS; any later request with the same ID reaches the account made
                // by the first.
                case "DeviceAuthenticationRequest":
                    Account device = accounts.Find(a => a.DeviceId == q.GetString("deviceId"));
                    return device != null ? LogIn(device, false) : LogIn(NewAccount(a => a.DeviceId = q.GetString("deviceId")), true);
                case "FacebookConnectRequest":
                    string token = q.GetString("accessToken");
                    if (string.IsNullOrEmpty(token))
                    {
                        return Error("accessToken", "REQUIRED");
                    }
                    // The service checked the token with Facebook and tied the account to the
                    // Facebook user; here the token text itself is the key, so a fresh token for
                    // the same Facebook user makes a new account and answers newPlayer true.
                    Account facebook = accounts.Find(a => a.FacebookToken == token);
                    return facebook != null ? LogIn(facebook, false) : LogIn(NewAccount(a => a.FacebookToken = token), true);
            }
            if (current == null)
            {
                return Error("authentication", "NOTAUTHORIZED");
            }
            switch (type)
            {
                case "AccountDetailsRequest":
                    var goods = new Dictionary<string, object>();
                    foreach (KeyValuePair<string, long> good in current.Goods)
                    {
                        if (good.Value >= 1)
                        {
                            goods[good.Key] = good.Value;
                        }
                    }
                    // The service's answer also carried currencies 2 to 6 and more; this stub
                    // sends only these four fields, and lists only goods whose count is at least
                    // 1.
                    return Answer(("userId", current.Id), ("displayName", current.DisplayName), ("currency1", current.Gold), ("virtualGoods", goods));
                case "ChangeUserDetailsRequest":
                    current.DisplayName = q.GetString("displayName");
                    return Answer(("displayName", current.DisplayName));
                case "BuyVirtualGoodsRequest":
                    return Buy(q.GetString("shortCode") ?? "", q.GetNumber("currencyType"), q.GetNumber("quantity") ?? 1);
                default:
                    // Any other type is handled as a logged event; the service ran the game's
                    // cloud code for each event key, while here the fixed saves and events below
                    // stand for it.
                    return LogEvent(q.GetString("eventKey") ?? "", q);
            }
        }

        static Dictionary<string, object> Buy(string shortCode, long? currencyType, long quantity)
        {
            if (!catalogue.TryGetValue(shortCode, out (long price, long grant) good))
            {
                return Error("shortCode", "UNRECOGNISED");
            }
            // The service accepted currency types 1 to 6, each priced in its catalogue; this stub
            // prices goods in currency 1 only and answers INVALID for any other type, a missing
            // one included.
            if (currencyType != 1)
            {
                return Error("currencyType", "INVALID");
            }
            if (current.Gold < good.price * quantity)
            {
                return Error("currency1", "INSUFFICIENT_FUNDS");
            }
            current.Gold += (good.grant - good.price) * quantity;
            if (good.grant == 0)
            {
                current.Goods[shortCode] = current.Goods.GetValueOrDefault(shortCode) + quantity;
            }
            return Answer(("currency1", current.Gold));
        }

        static Dictionary<string, object> LogEvent(string eventKey, GSData q)
        {
            Dictionary<string, long> numbers = current.Numbers;
            if (saves.TryGetValue(eventKey, out string[] attributes))
            {
                foreach (string attribute in attributes)
                {
                    if (q.GetString(attribute) is string text)
                    {
                        current.Texts[attribute] = text;
                    }
                    else if (q.GetNumber(attribute) is long number)
                    {
                        numbers[attribute] = number;
                    }
                }
                return Answer();
            }
            switch (eventKey)
            {
                case "GIVE_PLAYER_EXP":
                    numbers["EXP"] = numbers.GetValueOrDefault("EXP") + (q.GetNumber("EXP") ?? 0);
                    numbers["LEVEL"] = numbers.GetValueOrDefault("LEVEL", 1);
                    while (numbers["EXP"] >= ExpPerLevel)
                    {
                        numbers["EXP"] -= ExpPerLevel;
                        numbers["LEVEL"]++;
                    }
                    return Answer();
                case "REGISTER_VICTORY":
                    numbers["GAMES_WON"] = numbers.GetValueOrDefault("GAMES_WON") + 1;
                    return Answer();
                case "REGISTER_MATCH_STARTED":
                    numbers["GAMES_PLAYED"] = numbers.GetValueOrDefault("GAMES_PLAYED") + 1;
                    return Answer();
                case "LOAD_PLAYER":
                    // No player data until the first save: the client then gives the start items.
                    if (!current.Texts.ContainsKey("PLAYER_DECKS") && !current.Texts.ContainsKey("PLAYER_CARDS"))
                    {
                        return Script();
                    }
                    return Script(("player_Data", Answer(("playerID", current.Id), ("playerDecks", current.Texts.GetValueOrDefault("PLAYER_DECKS", "")),
                        ("playerCards", current.Texts.GetValueOrDefault("PLAYER_CARDS", "")), ("playerEXP", numbers.GetValueOrDefault("EXP")),
                        ("playerLevel", numbers.GetValueOrDefault("LEVEL", 1)))));
                case "LOAD_PLAYER_STATS":
                    return Script(("playerLevel", numbers.GetValueOrDefault("LEVEL", 1)), ("playerEXP", numbers.GetValueOrDefault("EXP")),
                        ("playerGamesPlayed", numbers.GetValueOrDefault("GAMES_PLAYED")), ("playerGamesWon", numbers.GetValueOrDefault("GAMES_WON")),
                        ("playerCampaignStars", numbers.GetValueOrDefault("CAMPAIGN_STARS")), ("playerSelectedNation", numbers.GetValueOrDefault("SELECTED_NATION")));
                case "LOAD_PLAYER_DECKS":
                    // An account that never saved decks has an empty deck document.
                    return Script(("playerDecks", current.Texts.GetValueOrDefault("PLAYER_DECKS", "{}")));
                case "LOAD_PLAYER_CAMPAIGN":
                    return Script(("playerCampaignLevels", current.Texts.GetValueOrDefault("CAMPAIGN_LEVELS")));
            }
            return Error("eventKey", "INVALID");
        }

        static Account NewAccount(Action<Account> fill)
        {
            var account = new Account { Id = Guid.NewGuid().ToString("N"), Gold = StartGold };
            fill(account);
            accounts.Add(account);
            return account;
        }

        static Dictionary<string, object> LogIn(Account account, bool newPlayer)
        {
            current = account;
            return Answer(("userId", account.Id), ("displayName", account.DisplayName), ("newPlayer", newPlayer));
        }

        static string Hash(string password)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? "")));
        }

        /// <summary>A JSON object of the given fields; null values are left out.</summary>
        static Dictionary<string, object> Answer(params (string key, object value)[] fields)
        {
            var answer = new Dictionary<string, object>();
            foreach ((string key, object value) in fields)
            {
                if (value != null)
                {
                    answer[key] = value;
                }
            }
            return answer;
        }

        static Dictionary<string, object> Script(params (string key, object value)[] fields)
        {
            return Answer(("scriptData", Answer(fields)));
        }

        static Dictionary<string, object> Error(string key, string value)
        {
            return Answer(("error", Answer((key, value))));
        }
    }
}
