/*
 * Sells card packs through GameSparks virtual-goods purchases and reveals five random cards from
 * the player's library. Each buy method filters the library's CardTemplate children by Category
 * into a pool, draws five entries with replacement, and passes each one to UpdateCard. UpdateCard
 * draws the card face on one of the five display slots and raises that template's owned count.
 * SaveCardDatabase then uploads every count as JSON, refreshes the profile stats text from two
 * more asynchronous requests, toggles the Owned marker on each menu card and updates the gold
 * display. The popup window opens on a successful purchase and CloseWindow hides it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using SimpleJSON;

using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class BuyCardPack : MonoBehaviour
{
    /// <summary>
    /// Parent whose children each carry a CardTemplate; child order is the card index used both
    /// when saving and when matching menu cards.
    /// </summary>
    public GameObject PlayerLibrary;
    /// <summary>
    /// Menu entries paired by child index with PlayerLibrary, so its child count must not exceed
    /// PlayerLibrary's or the loop at the end of SaveCardDatabase reads past the library.
    /// </summary>
    public GameObject MenuCardList;

    /// <summary>
    /// The five display slots that UpdateCard fills; every successful purchase overwrites all five.
    /// </summary>
    public GameObject Card1;
    public GameObject Card2;
    public GameObject Card3;
    public GameObject Card4;
    public GameObject Card5;

    /// <summary>
    /// Holds the GoldIndicator component whose UpdateValue runs at the end of SaveCardDatabase.
    /// </summary>
    public GameObject GoldIndicator;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public void CloseWindow()
    {
        // Requires a UIWindow on this same object; the buy methods show this same window.
        GetComponent<UIWindow>().Hide();
    }

    /// <summary>
    /// Runs after every successful purchase, once all five UpdateCard calls have raised the counts,
    /// so the upload includes the new cards. Three network requests are sent without waiting; only
    /// the menu markers and gold display update synchronously here.
    /// </summary>
    void SaveCardDatabase()
    {
        // Save the card collection for this player

        JSONClass playerCardDatabase = new JSONClass();

        // Builds {cards:{standard:{name, cards:[{name,count},...]}}}; SimpleJSON creates the
        // nested nodes on assignment, so writing through the chain produces the nesting.
        playerCardDatabase["cards"]["standard"]["name"] = "Standard Cards";
        for (int i = 0; i < PlayerLibrary.transform.childCount; i++)
        {
            // Entry i uses the library child's GameObject name as the card identifier; cards with
            // a count of zero are saved too.
            playerCardDatabase["cards"]["standard"]["cards"][i]["name"] = new JSONData(PlayerLibrary.transform.GetChild(i).gameObject.name);
            playerCardDatabase["cards"]["standard"]["cards"][i]["count"] = new JSONData(PlayerLibrary.transform.GetChild(i).gameObject.GetComponent<CardTemplate>().NumberInDeck);

        }
        // The whole collection goes as one JSON string attribute; the result is only logged, so a
        // failed save leaves the local counts already incremented.
        new LogEventRequest().SetEventKey("SAVE_CARDS").SetEventAttribute("PLAYER_CARDS", playerCardDatabase.ToString()).Send((response) =>
        {
            if (!response.HasErrors)
            {
                Debug.Log("Card database saved!");
            }
            else
            {
                Debug.Log("Error saving card database!");
            }
        });

        // unique card count
        int UniqueCardCount = 0;
        // Counts distinct cards owned at least once, e.g. counts 2, 0, 1 give 2; this value feeds
        // the Cards line of the stats text.
        for (int i = 0; i < PlayerLibrary.transform.childCount; i++)
        {
            if (PlayerLibrary.transform.GetChild(i).GetComponent<CardTemplate>().NumberInDeck > 0)
                UniqueCardCount++;
        }

        // get all player stats

        // number of nations owned
        int numNations = 0;
        // The six nation checks add at most 6, matching the "/ 6" shown below. Both callbacks
        // capture numNations, so the stats text uses whatever value it holds when the stats
        // response is handled.
        new AccountDetailsRequest().Send((response) =>
        {
            if (!response.HasErrors)
            {
                if(response.VirtualGoods.ContainsKey("NATION_GERMANY"))
                    numNations++;
                if(response.VirtualGoods.ContainsKey("NATION_ENGLAND"))
                    numNations++;
                if(response.VirtualGoods.ContainsKey("NATION_FRANCE"))
                    numNations++;
                if(response.VirtualGoods.ContainsKey("NATION_ITALY"))
                    numNations++;
                if(response.VirtualGoods.ContainsKey("NATION_RUSSIA"))
                    numNations++;
                if(response.VirtualGoods.ContainsKey("NATION_USA"))
                    numNations++;
            }
            else
            {
                Debug.Log("Error Retrieving Account Details...");
            }
        });

        // On success the ScriptData values fill the level badge and the multi-line stats text;
        // UniqueCardCount is already final because it was computed synchronously above.
        new LogEventRequest().SetEventKey("LOAD_PLAYER_STATS").Send((response) =>
        {
            if (!response.HasErrors)
            {
                Debug.Log("Received Player Data From GameSparks...");

                string stats = response.ScriptData.ToString();
                if (stats != null)
                {
                    // wins, games played, exp, campaign stars,

                    int playerCampaignStars = 0;
                    
                    int playerLevel = response.ScriptData.GetInt("playerLevel").Value;
                    int playerExp = response.ScriptData.GetInt("playerEXP").Value;
                    int playerGamesPlayed = response.ScriptData.GetInt("playerGamesPlayed").Value;
                    int playerGamesWon = response.ScriptData.GetInt("playerGamesWon").Value;
                    playerCampaignStars = response.ScriptData.GetInt("playerCampaignStars").Value;

                    // GameObject.Find only finds active objects by name, so objects named
                    // PlayerLevel and PlayerStats must be active when this response arrives.
                    GameObject.Find("PlayerLevel").GetComponentInChildren<Text>().text = "" + playerLevel;
                    GameObject.Find("PlayerStats").GetComponent<Text>().text = "Experience:\n\n " + playerExp + " / 2500" + "\n" + "\n\nCampaign Stars:" + "\n\n" + playerCampaignStars
                        + "\n" + "\n\nWins:" + "\n\n" + playerGamesWon + "\n" + "\n\nCards:" + "\n\n" + UniqueCardCount + "\n" + "\n\nNations:" + "\n\n" + numNations + " / 6" + "\n\n" + "\n";

                }
            }
            else
            {
                Debug.Log("Error Loading Player Data...");
            }
        });
        // update owned values on the card list...
        for (int i = 0; i < MenuCardList.transform.childCount; i++)
        {
            // Menu child i is taken to show the same card as library child i; the Owned marker
            // sits under the first child's first child.
            GameObject TemplateCard = MenuCardList.transform.GetChild(i).gameObject;
            int NumberUnlocked = PlayerLibrary.transform.GetChild(i).GetComponent<CardTemplate>().NumberInDeck;

            // Zero or negative counts hide the marker; any positive count shows it.
            if (NumberUnlocked <= 0)
            {
                TemplateCard.transform.GetChild(0).GetChild(0).FindChild("Owned").gameObject.SetActive(false);
            }
            else
            {
                TemplateCard.transform.GetChild(0).GetChild(0).FindChild("Owned").gameObject.SetActive(true);
            }

        }

        GoldIndicator.GetComponent<GoldIndicator>().UpdateValue();

    }

    /// <summary>
    /// Buys one pack in currency type 1; all card work happens in the callback, and only after the
    /// server reports no errors.
    /// </summary>
    public void BuyCivilianCardPack()
    {
        new BuyVirtualGoodsRequest()
                 .SetCurrencyType(1)
                 .SetQuantity(1)
                 .SetShortCode("CIVILIAN_CARD_PACK")
                 .Send((response) => {
                     
                     if (!response.HasErrors)
                     {
                         GetComponent<UIWindow>().Show();

                         List<GameObject> cards = new List<GameObject>();
                         for (int i = 0; i < PlayerLibrary.transform.childCount; i++)
                         {
                             // Categories 0, 1 and 3 form this pool; category 3 also appears in
                             // the military pool.
                             int category = PlayerLibrary.transform.GetChild(i).gameObject.GetComponent<CardTemplate>().Category;

                             // choose only civilian cards for pack

                             // civ, both and event cards
                             if (category == 0 || category == 1 || category == 3)
                             {

                                 cards.Add(PlayerLibrary.transform.GetChild(i).gameObject);
                             }
                         }

                         // Draws with replacement: Random.Range with int bounds excludes the
                         // maximum, so a pool of 8 gives indices 0 to 7. The same card can fill
                         // several slots and gains one count each time. The pool must hold at
                         // least one card, or cards[0] is out of range.
                         UpdateCard(Card1, cards[Random.Range(0, cards.Count)]);
                         UpdateCard(Card2, cards[Random.Range(0, cards.Count)]);
                         UpdateCard(Card3, cards[Random.Range(0, cards.Count)]);
                         UpdateCard(Card4, cards[Random.Range(0, cards.Count)]);
                         UpdateCard(Card5, cards[Random.Range(0, cards.Count)]);
                         // Called after all five draws so that the saved counts include them.
                         SaveCardDatabase();
                         
                         Debug.Log("Civilian Card Pack Bought Successfully...");
                        
                     }
                     else
                     {
                         Debug.Log("Error Buying Civilian Card Pack...");
                     }
                 });
    }
    /// <summary>
    /// Same flow as the civilian pack, with only categories 2 and 3 in the pool.
    /// </summary>
    public void BuyMilitaryCardPack()
    {
        new BuyVirtualGoodsRequest()
             .SetCurrencyType(1)
             .SetQuantity(1)
             .SetShortCode("MILITARY_CARD_PACK")
             .Send((response) => {

                 if (!response.HasErrors)
                 {
                     GetComponent<UIWindow>().Show();

                     List<GameObject> cards = new List<GameObject>();
                     for (int i = 0; i < PlayerLibrary.transform.childCount; i++)
                     {
                         int category = PlayerLibrary.transform.GetChild(i).gameObject.GetComponent<CardTemplate>().Category;

                         // choose only mil cards for pack
                         // mil and event cards
                         if (category == 2 || category == 3)
                         {

                             cards.Add(PlayerLibrary.transform.GetChild(i).gameObject);
                         }
                     }

                     // Same five independent draws as the civilian pack, so duplicates are
                     // possible here too.
                     UpdateCard(Card1, cards[Random.Range(0, cards.Count)]);
                     UpdateCard(Card2, cards[Random.Range(0, cards.Count)]);
                     UpdateCard(Card3, cards[Random.Range(0, cards.Count)]);
                     UpdateCard(Card4, cards[Random.Range(0, cards.Count)]);
                     UpdateCard(Card5, cards[Random.Range(0, cards.Count)]);
                     SaveCardDatabase();

                     Debug.Log("Military Card Pack Bought Successfully...");
                     
                 }
                 else
                 {
                     Debug.Log("Error Buying Military Card Pack...");
                 }
             });
    }
    /// <summary>
    /// Same flow; the pool accepts any non-negative category, so only negative categories are left
    /// out.
    /// </summary>
    public void BuyMixedCardPack()
    {
        new BuyVirtualGoodsRequest()
             .SetCurrencyType(1)
             .SetQuantity(1)
             .SetShortCode("MIXED_CARD_PACK")
             .Send((response) => {

                 if (!response.HasErrors)
                 {
                     GetComponent<UIWindow>().Show();

                     List<GameObject> cards = new List<GameObject>();
                     for (int i = 0; i < PlayerLibrary.transform.childCount; i++)
                     {
                         int category = PlayerLibrary.transform.GetChild(i).gameObject.GetComponent<CardTemplate>().Category;
                         
                         // mil, event and civillian cards
                         if (category >= 0)
                         {

                             cards.Add(PlayerLibrary.transform.GetChild(i).gameObject);
                         }
                     }

                     // With the widest pool, each draw is spread over every non-negative-category
                     // card in the library.
                     UpdateCard(Card1, cards[Random.Range(0, cards.Count)]);
                     UpdateCard(Card2, cards[Random.Range(0, cards.Count)]);
                     UpdateCard(Card3, cards[Random.Range(0, cards.Count)]);
                     UpdateCard(Card4, cards[Random.Range(0, cards.Count)]);
                     UpdateCard(Card5, cards[Random.Range(0, cards.Count)]);
                     SaveCardDatabase();

                     Debug.Log("Mixed Card Pack Bought Successfully...");
                     
                 }
                 else
                 {
                     Debug.Log("Error Buying Mixed Card Pack...");
                 }
             });
    }

    // display the front of the card
    void UpdateCard(GameObject GivenCard, GameObject TemplateCard)
    {
        // get text components
        Text[] tx = GivenCard.transform.GetChild(0).GetChild(0).GetComponentsInChildren<Text>();
        // tx holds the Text components in hierarchy order under the slot's face. The first three
        // are used as name, action point cost and top description, so reordering the prefab's text
        // children shifts these fields.
        tx[0].text = TemplateCard.GetComponent<CardTemplate>().CardName;
        tx[1].text = TemplateCard.GetComponent<CardTemplate>().ActionPointCost.ToString();
        tx[2].text = TemplateCard.GetComponent<CardTemplate>().CardDescriptionTop;

        int extrarows = 0;
        // Both cost icons are hidden first because a slot is reused across purchases and would
        // otherwise keep the previous card's icon.
        GivenCard.transform.GetChild(0).GetChild(0).FindChild("CardGoldCost").GetChild(0).gameObject.SetActive(false);
        GivenCard.transform.GetChild(0).GetChild(0).FindChild("CardMPCost").GetChild(0).gameObject.SetActive(false);

        // Gold text: costs 3 and 2 per target give "3 + 2X", a cost of 3 alone gives "3", and a
        // per-target cost of 2 alone gives "2x".
        if (TemplateCard.GetComponent<CardTemplate>().GoldCost > 0 || TemplateCard.GetComponent<CardTemplate>().GoldCostPerTarget > 0)
        {
            GameObject GoldCR = GivenCard.transform.GetChild(0).GetChild(0).FindChild("CardGoldCost").gameObject;
            GoldCR.transform.GetChild(0).gameObject.SetActive(true);
            if (TemplateCard.GetComponent<CardTemplate>().GoldCost > 0 && TemplateCard.GetComponent<CardTemplate>().GoldCostPerTarget > 0)
            {
                GoldCR.GetComponentInChildren<Text>().text = TemplateCard.GetComponent<CardTemplate>().GoldCost.ToString() + " + " + TemplateCard.GetComponent<CardTemplate>().GoldCostPerTarget + "X";
            }
            else if (TemplateCard.GetComponent<CardTemplate>().GoldCost > 0)
            {
                GoldCR.GetComponentInChildren<Text>().text = TemplateCard.GetComponent<CardTemplate>().GoldCost.ToString();
            }
            else if (TemplateCard.GetComponent<CardTemplate>().GoldCostPerTarget > 0)
            {
                GoldCR.GetComponentInChildren<Text>().text = TemplateCard.GetComponent<CardTemplate>().GoldCostPerTarget + "x";
            }
            // extrarows records that the gold row took the first position, which pushes the
            // manpower row down.
            extrarows++;
        }
        if (TemplateCard.GetComponent<CardTemplate>().ManpowerCost > 0 || TemplateCard.GetComponent<CardTemplate>().ManpowerCostPerTarget > 0)
        {
            GameObject ManpowerCR = GivenCard.transform.GetChild(0).GetChild(0).FindChild("CardMPCost").gameObject;
            ManpowerCR.transform.GetChild(0).gameObject.SetActive(true);
            if (TemplateCard.GetComponent<CardTemplate>().ManpowerCost > 0 && TemplateCard.GetComponent<CardTemplate>().ManpowerCostPerTarget > 0)
            {
                ManpowerCR.GetComponentInChildren<Text>().text = TemplateCard.GetComponent<CardTemplate>().ManpowerCost.ToString() + " + " + TemplateCard.GetComponent<CardTemplate>().ManpowerCostPerTarget + "X";
            }
            else if (TemplateCard.GetComponent<CardTemplate>().ManpowerCost > 0)
            {
                ManpowerCR.GetComponentInChildren<Text>().text = TemplateCard.GetComponent<CardTemplate>().ManpowerCost.ToString();
            }
            else if (TemplateCard.GetComponent<CardTemplate>().ManpowerCostPerTarget > 0)
            {
                ManpowerCR.GetComponentInChildren<Text>().text = TemplateCard.GetComponent<CardTemplate>().ManpowerCostPerTarget + "x";
            }
            // The manpower icon sits at y 26 with no gold row, or at 26 + 40 = 66 when gold is
            // shown; the gold icon keeps its prefab position.
            ManpowerCR.transform.GetChild(0).localPosition = new Vector3(42, 26 + (40 * extrarows), 0);
            extrarows++;
        }

        // GetComponentInChildren returns the first Image it finds, checking the face object itself
        // first, so the artwork must be that first Image.
        GivenCard.transform.GetChild(0).GetChild(0).GetComponentInChildren<Image>().sprite = TemplateCard.GetComponent<CardTemplate>().CardImage;
        GivenCard.transform.GetChild(0).GetChild(0).FindChild("Front").GetComponent<Image>().color = TemplateCard.GetComponent<CardTemplate>().CardColor;

        // The pack grants the card here: the template's owned count rises by one and
        // TempNumberInDeck is set to match it.
        TemplateCard.GetComponent<CardTemplate>().NumberInDeck++;
        TemplateCard.GetComponent<CardTemplate>().TempNumberInDeck = TemplateCard.GetComponent<CardTemplate>().NumberInDeck;

    }
}
