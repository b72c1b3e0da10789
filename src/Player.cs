/*
 * Represents one nation's seat in a networked match, whether human or AI. It registers itself with
 * the player manager, builds its card piles, tracks money, military power and owned hexes, and
 * decides defeat and victory. Start must run first: it finds the scene singletons, takes the next
 * ID, picks a nation and a deck, then creates the Library, Deck, Discard, Reserves and Hand
 * objects that every card method here reads. On the host, FixedUpdate paces the AI, which plays
 * cards through the same PlayOnTarget path a human uses. A played card goes as its name plus
 * serialized hex positions through a command to the server and back to every client, where a fresh
 * copy of the named template is played and then destroyed. Defeat and victory report rewards and
 * campaign progress to a backend service, then show the end screens.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using HoneyFramework;

/// <summary>
/// The SyncVar fields are set on the server and copied to clients by the networking layer. The
/// plain public fields stay local to each instance, so each client computes values such as Name,
/// Money and the hex dictionaries for itself.
/// </summary>
public class Player : NetworkBehaviour
{
	/// <summary>
	/// Replaced by SetupNation from NationID. It is not synced; every client derives it.
	/// </summary>
	public string Name = "Player";
    [SyncVar]
    public sbyte ID = 0;
    [SyncVar]
    public sbyte NationID = 0;
    /// <summary>
    /// One war flag per player ID. Start fills it with 16 false entries, and IsAtWar reads
    /// AtWar[other.ID].
    /// </summary>
    public SyncListBool AtWar = new SyncListBool();
    public Color PlayerColor = new Color(1.0f, 1.0f, 1.0f);
    public float IncomeTimer = 0.0f;
    /// <summary>
    /// Spent by the AI: 1 point for a draw from reserves and CardCost for a draw from the deck.
    /// AIPlayCard checks it against a card's cost before playing.
    /// </summary>
    [SyncVar]
    public int ActionPoints = 5;
    [SyncVar]
    public int MaxActionPoints = 10;
    /// <summary>
    /// The AI stops drawing once its hand holds this many card templates.
    /// </summary>
    [SyncVar]
    public int MaxCardsOnHand = 6;
    /// <summary>
    /// Action points charged for each deck draw in RunAI. Nation 5 lowers it from 2 to 1.
    /// </summary>
    [SyncVar]
    public int CardCost = 2;
    /// <summary>
    /// GiveMoney multiplies only positive amounts by this; losses are applied unscaled.
    /// </summary>
    [SyncVar]
    public float GoldModifier = 1.0f;
    [SyncVar]
    public float PopulationModifier = 1.0f;
    [SyncVar]
    public float CivilianCardModifier = 1.0f;
    [SyncVar]
    public float MilitaryCardModifier = 1.0f;
    [SyncVar]
    public float BuildingCostModifier = 1.0f;
    /// <summary>
    /// Copied from Globals for AI players in Start; nothing else in this class reads it.
    /// </summary>
    [SyncVar]
    public float DifficultyMod = 1.0f;

    public CardDatabase MasterCardDatabase;
    public GameObject DeckParent;
    /// <summary>
    /// Deck, Discard, Hand and Library are created in Start. GetTotalDeckCount counts the children
    /// of Deck, Discard and Hand, but not those of Reserves or Library.
    /// </summary>
    public GameObject Deck;
    public GameObject ReservesParent;
    public GameObject Reserves;
    public GameObject Discard;
    public GameObject Hand;
    /// <summary>
    /// Starts as a prefab reference from the card database. Start swaps it for an inactive
    /// instantiated copy, and card indices passed to AddCard refer to that copy's templates.
    /// </summary>
    public GameObject Library;

    /// <summary>
    /// True for at most the first local player registered on a client. Only that player updates the
    /// money and military labels, shows end screens and sends rewards.
    /// </summary>
    public bool IsActive = false;
    /// <summary>
    /// Set when this player sends a card play and cleared on the caster once the broadcast play has
    /// run. While it is true, FixedUpdate does not run the AI.
    /// </summary>
    public bool PlayingCard = false;
    [SyncVar]
    public bool IsDefeated = false;
    [SyncVar]
    public bool IsVictorious = false;
    [SyncVar]
    public bool IsAI = false;
    public PlayerManager PlayerList;

    public Hex CapitalCity;
    public Hex WonderLocation;

    /// <summary>
    /// Keyed by hex coordinate. An empty Cities after the capital is lost means defeat, and its
    /// Count sets how many cards one AI deck draw can bring.
    /// </summary>
    public Dictionary<Vector3i, Hex> Cities = new Dictionary<Vector3i, Hex>();
    public Dictionary<Vector3i, Hex> Buildings = new Dictionary<Vector3i, Hex>();
    public Dictionary<Vector3i, Hex> Roads = new Dictionary<Vector3i, Hex>();
    public Dictionary<Vector3i, Hex> ControlledHexes = new Dictionary<Vector3i, Hex>();

    public Dictionary<Vector3i, Hex> InsideBorderHexes = new Dictionary<Vector3i, Hex>();
    public Dictionary<Vector3i, Hex> OutsideBorderHexes = new Dictionary<Vector3i, Hex>();

    /// <summary>
    /// Kept at zero or above by GiveMoney.
    /// </summary>
    public float Money = 0.0f;
    public float NationalUnity = 0.0f;
    public float MilitaryPower = 0.0f;

    public GameManager Game;
    public Globals Globals;
    /// <summary>
    /// CheckDefeat needs this and an empty Cities before it calls Defeat.
    /// </summary>
    public bool HasLostCapital = false;

    int InactiveCycles = 0;
    Canvas HandCanvas;

    [SyncVar]
    public bool HasFinishedLoading = false;
    [SyncVar]
    public bool InGame = false;
    [SyncVar]
    public int WonderLevel = 0;
    public HexSelector WorldHexSelector;

	void Start ()
    {
        // Set here rather than where it is declared: Unity's Random is not to be called while a
        // component is constructed.
        AIStartDelay = 5.0f + UnityEngine.Random.value * 15.0f + Time.deltaTime;
        // Looks up the scene singletons by object name. GameObject.Find returns null if a name is
        // absent, and the GetComponent call would then throw.
        MasterCardDatabase = GameObject.Find("Card Database").GetComponent<CardDatabase>();
        Globals = GameObject.Find("Globals").GetComponent<Globals>();
        PlayerList = GameObject.Find("PlayerManager").GetComponent<PlayerManager>();
        WorldHexSelector = GameObject.Find("HexSelector").GetComponent<HexSelector>();

        // Gives AtWar one slot per possible player ID (0–15), all at peace.
        for(int i = 0; i < 16; i++)
        {
            AtWar.Add(false);
        }
        
        // Takes the count before adding itself, so IDs run 0, 1, 2… in the order players start on
        // this client.
        ID = (sbyte)PlayerList.Players.Count;

        PlayerList.Players.Add(this);
        
        // Parenting under the manager keeps all player objects grouped under one transform.
        transform.SetParent(PlayerList.transform);

        // The first local player to start becomes the human whose UI this client drives. Any later
        // local player, or one already flagged IsAI, is set up as an AI below.
        if (isLocalPlayer && PlayerList.ActivePlayer == null)
        {
            IsActive = true;
            PlayerList.ActivePlayer = this;
        }
        else if (isLocalPlayer || IsAI)
        {
            // The lobby's extra local players, and the AI players a hosted match spawns on the
            // server, are AIs that have loaded once they start.
            IsAI = true;
            HasFinishedLoading = true;
            InGame = true;
            DifficultyMod = Globals.DifficultyMod;
        }

        // The deck source must be chosen before the instantiate below copies it.
        if (IsAI)
        {
            Library = MasterCardDatabase.GetRandomAIDeck();
        }
        else
        {
            Library = MasterCardDatabase.GetSelectedPlayerDeck();
        }
        // Runs before SetupNation, so the 1000 starting money is scaled by the GoldModifier in
        // effect at this point, not by the nation's value set later.
        GiveMoney(1000.0f);
        AddMilitaryPower(1000.0f);
        SetNationalUnity(1.0f);

        // Replaces the prefab reference with a private inactive copy owned by this player. AddCard
        // reads card templates from this copy.
        Library = Instantiate(Library);
        Library.name = "Library";
        Library.transform.SetParent(transform);
        Library.GetComponent<CardDeck>().Owner = this;
        Library.SetActive(false);
        
        // Deck and Reserves each sit under a parent object so RpcInitCards can move the parent and
        // its visuals together. Discard and Hand are parented directly to the player.
        DeckParent = new GameObject("Deck Parent");
        DeckParent.transform.SetParent(transform);

        Deck = new GameObject("Deck");
        Deck.transform.SetParent(DeckParent.transform);
        Deck.AddComponent<PlayerDeck>();
        Deck.GetComponent<PlayerDeck>().Owner = this;

        Discard = new GameObject("Discard");
        Discard.transform.SetParent(transform);
        Discard.AddComponent<CardDeck>();
        Discard.GetComponent<CardDeck>().Owner = this;
        Discard.SetActive(false);

        ReservesParent = new GameObject("Reserves Parent");
        ReservesParent.transform.SetParent(transform);
        Reserves = new GameObject("Reserves");
        Reserves.transform.SetParent(ReservesParent.transform);
        Reserves.AddComponent<PlayerReserves>();
        Reserves.GetComponent<PlayerReserves>().Owner = this;

        Hand = new GameObject("Hand");
        Hand.transform.SetParent(transform);
        Hand.AddComponent<PlayerHand>();
        Hand.GetComponent<PlayerHand>().Owner = this;
        
        // The human's nation comes from the first BuyNation component found, including inactive
        // ones. The lookup throws if none exists.
        if (IsActive && !IsAI)
        {
            NationID = (sbyte)Resources.FindObjectsOfTypeAll<BuyNation>()[0].SelectedNation;
        }

        // An AI takes the first free nation. Removing it below after setup means the next AI's
        // FreeNations[0] is a different nation.
        if (IsAI)
        {
            NationID = (sbyte)PlayerList.FreeNations[0];
        }

        // SetupNation must run after NationID is final, and InitCards after the piles above exist.
        SetupNation();
        InitCards();
        if (PlayerList.FreeNations.Contains(NationID))
        {
            PlayerList.FreeNations.Remove(NationID);
        }
    }

    /// <summary>
    /// Applies NationID's name, color, one modifier and city names. Each numbered case and the
    /// default add 20 names. CityNames is appended to, not cleared, so a second call would double
    /// the list. The default case gives "Capital" followed by 19 entries of "City".
    /// </summary>
    public void SetupNation()
    {
        switch (NationID)
        {
            case 0:
                Name = "Germany";
                PlayerColor = UtilsColor.HSVToRGB(0, 0, 0.1f);
                MilitaryCardModifier = 0.8f;
                CityNames.Add("Berlin");
                CityNames.Add("Hamburg");
                CityNames.Add("Munich");
                CityNames.Add("Cologne");
                CityNames.Add("Frankfurt");
                CityNames.Add("Essen");
                CityNames.Add("Dortmund");
                CityNames.Add("Stuttgart");
                CityNames.Add("Düsseldorf");
                CityNames.Add("Bremen");
                CityNames.Add("Hanover");
                CityNames.Add("Duisburg");
                CityNames.Add("Nuremberg");
                CityNames.Add("Leipzig");
                CityNames.Add("Dresden");
                CityNames.Add("Bochum");
                CityNames.Add("Wuppertal");
                CityNames.Add("Bielefeld");
                CityNames.Add("Bonn");
                CityNames.Add("Mannheim");
                break;

            case 1:
                Name = "France";
                PlayerColor = UtilsColor.HSVToRGB(0.6f, 1.0f, 0.7f);
                CivilianCardModifier = 0.8f;
                CityNames.Add("Paris");
                CityNames.Add("Marseille");
                CityNames.Add("Lyon");
                CityNames.Add("Toulouse");
                CityNames.Add("Nice");
                CityNames.Add("Nantes");
                CityNames.Add("Strasbourg");
                CityNames.Add("Montpellier");
                CityNames.Add("Bordeaux");
                CityNames.Add("Lille");
                CityNames.Add("Rennes");
                CityNames.Add("Reims");
                CityNames.Add("Le Havre");
                CityNames.Add("Saint-Étienne");
                CityNames.Add("Toulon");
                CityNames.Add("Grenoble");
                CityNames.Add("Dijon");
                CityNames.Add("Angers");
                CityNames.Add("Nîmes");
                CityNames.Add("Villeurbanne");
                break;

            case 2:
                Name = "England";
                PlayerColor = UtilsColor.HSVToRGB(0, 1.0f, 0.8f);
                GoldModifier = 1.4f;
                CityNames.Add("London");
                CityNames.Add("Birmingham");
                CityNames.Add("Manchester");
                CityNames.Add("Liverpool");
                CityNames.Add("Leeds");
                CityNames.Add("Sheffield");
                CityNames.Add("Teesside");
                CityNames.Add("Bristol");
                CityNames.Add("Bournemouth");
                CityNames.Add("Stoke");
                CityNames.Add("Leicester");
                CityNames.Add("Wirral");
                CityNames.Add("Coventry");
                CityNames.Add("Nottingham");
                CityNames.Add("Bradford");
                CityNames.Add("Newcastle");
                CityNames.Add("Bolton");
                CityNames.Add("Brighton");
                CityNames.Add("Plymouth");
                CityNames.Add("Hull");
                break;

            case 3:
                Name = "Russia";
                PlayerColor = UtilsColor.HSVToRGB(0.0f, 0.0f, 0.9f);
                PopulationModifier = 1.25f;
                CityNames.Add("Moscow");
                CityNames.Add("Petrograd");
                CityNames.Add("Novosibirsk");
                CityNames.Add("Yekaterinburg");
                CityNames.Add("Novgorod");
                CityNames.Add("Samara");
                CityNames.Add("Omsk");
                CityNames.Add("Kazan");
                CityNames.Add("Chelyabinsk");
                CityNames.Add("Rostov");
                CityNames.Add("Ufa");
                CityNames.Add("Volgograd");
                CityNames.Add("Perm");
                CityNames.Add("Krasnoyarsk");
                CityNames.Add("Voronezh");
                CityNames.Add("Saratov");
                CityNames.Add("Krasnodar");
                CityNames.Add("Tolyatti");
                CityNames.Add("Izhevks");
                CityNames.Add("Ulyanovsk");
                break;

            case 4:
                Name = "Italy";
                PlayerColor = UtilsColor.HSVToRGB(0.3f, 1.0f, 0.7f);
                BuildingCostModifier = 0.7f;
                CityNames.Add("Rome");
                CityNames.Add("Milan");
                CityNames.Add("Naples");
                CityNames.Add("Turin");
                CityNames.Add("Venice");
                CityNames.Add("Florence");
                CityNames.Add("Bari");
                CityNames.Add("Palermo");
                CityNames.Add("Catania");
                CityNames.Add("Brescia");
                CityNames.Add("Genoa");
                CityNames.Add("Messina");
                CityNames.Add("Rimini");
                CityNames.Add("Bologna");
                CityNames.Add("Modena");
                CityNames.Add("Verona");
                CityNames.Add("Pisa");
                CityNames.Add("Pescara");
                CityNames.Add("Versilia");
                CityNames.Add("Vicenza");
                break;

            case 5:
                Name = "USA";
                PlayerColor = UtilsColor.HSVToRGB(0.8f, 1.0f, 0.7f);
                CardCost = 1;
                CityNames.Add("Washington");
                CityNames.Add("New York");
                CityNames.Add("Chicago");
                CityNames.Add("Houston");
                CityNames.Add("Philadelphia");
                CityNames.Add("Phoenix");
                CityNames.Add("San Antonio");
                CityNames.Add("San Diego");
                CityNames.Add("Dallas");
                CityNames.Add("San Jose");
                CityNames.Add("Austin");
                CityNames.Add("Jacksonville");
                CityNames.Add("San Fransisco");
                CityNames.Add("Indianapolis");
                CityNames.Add("Columbus");
                CityNames.Add("Fort Worth");
                CityNames.Add("Charlotte");
                CityNames.Add("Detroit");
                CityNames.Add("El Paso");
                CityNames.Add("Seattle");
                break;

            default:
                Name = "Unknown";
                CityNames.Add("Capital");
                CityNames.Add("City");
                CityNames.Add("City");
                CityNames.Add("City");
                CityNames.Add("City");
                CityNames.Add("City");
                CityNames.Add("City");
                CityNames.Add("City");
                CityNames.Add("City");
                CityNames.Add("City");
                CityNames.Add("City");
                CityNames.Add("City");
                CityNames.Add("City");
                CityNames.Add("City");
                CityNames.Add("City");
                CityNames.Add("City");
                CityNames.Add("City");
                CityNames.Add("City");
                CityNames.Add("City");
                CityNames.Add("City");
                break;
        }
    }

    /// <summary>
    /// Builds and shuffles the deck from the Library, then gives a five-card opening hand.
    /// </summary>
    public void InitCards()
    {
        InitDeck(Library);
        // With num 5 this draws 3 random cards, then adds the Wonder and PlaceStartCity cards,
        // making 5 in all.
        InitHand(Library, Deck, 5);
        RpcInitCards();
    }

    /// <summary>
    /// Sets up pile visuals, then hides the piles. A player that is not active also hides its hand
    /// and pile parents. The active player's piles are moved in front of the camera.
    /// </summary>
    public void RpcInitCards()
    {
        Deck.GetComponent<PlayerDeck>().SetupVisuals("Deck");
        Deck.SetActive(false);

        Reserves.GetComponent<PlayerReserves>().SetupVisuals("Store");
        Reserves.SetActive(false);

        if (!IsActive)
        {
            Hand.SetActive(false);
            DeckParent.SetActive(false);
            ReservesParent.SetActive(false);
        }
        else
        {
            Hand.transform.localPosition = new Vector3(0, -6.5f, 23);
            DeckParent.transform.localPosition = new Vector3(0, -6.5f, 23);
            ReservesParent.transform.localPosition = new Vector3(0, -6.5f, 23);
            // Child 0 of each parent is Deck or Reserves. This moves the parent's second child
            // sideways, so it must exist once SetupVisuals has run, or GetChild(1) throws.
            DeckParent.transform.GetChild(1).transform.localPosition = new Vector3(-11.0f, 0.0f, 0.0f);
            ReservesParent.transform.GetChild(1).transform.localPosition = new Vector3(-8.0f, 0.0f, 0.0f);
        }
    }

    /// <summary>
    /// Seconds until the next AI tick. It starts at 5–20 s, then each tick resets it to 0.5–1.0 s.
    /// </summary>
    float AIStartDelay;
    public List<Player> ControlledCapitals = new List<Player>();
    /// <summary>
    /// Starts at 10, so the first tick already raises it to 11 and passes the check. Nothing here
    /// lowers it again.
    /// </summary>
    int AICounter = 10;

    void FixedUpdate()
    {
        // The countdown runs only on the host with a live server, so AI decisions are made in one
        // place. Inside FixedUpdate, Time.deltaTime is the fixed step.
        if (Globals.IsHost && Globals.GameRunning && NetworkServer.active)
        {
            if (AIStartDelay > 0.0f)
            {
                AIStartDelay -= Time.deltaTime;
            }
            else
            {
                AICounter++;
                AIStartDelay = 0.5f + UnityEngine.Random.value * 0.5f;
                // The tick counts for every player, but only an AI that is not waiting on a card
                // play and is still in the game acts.
                if (IsAI && AICounter > 10 && !PlayingCard && !IsDefeated && !IsVictorious)
                {
                    RunAI();
                }
            }
        }

        // Only the active player's pile counters are refreshed each step.
        if (IsActive)
        {
            Deck.GetComponent<PlayerDeck>().SetNumCards(Deck.transform.childCount);
            Deck.GetComponent<PlayerDeck>().SetMaxCards(GetTotalDeckCount());
            Reserves.GetComponent<PlayerReserves>().SetNumCards(Reserves.transform.childCount);
        }

        // Defeat is checked first. A player defeated this step then fails the second guard and
        // cannot also be declared the winner.
        if (!IsDefeated && !IsVictorious)
        {
            CheckDefeat();
        }
        if (!IsDefeated && !IsVictorious)
        {
            CheckVictory();
        }
    }

    /// <summary>
    /// Counts cards held in Deck, Discard and Hand. For example, 12 in the deck, 6 in the discard
    /// and 4 in hand give 22, above the AI's threshold of 20.
    /// </summary>
    public int GetTotalDeckCount()
    {
        return Deck.transform.childCount + Discard.transform.childCount + Hand.transform.childCount;
    }

    void CheckDefeat()
    {
        // Losing the capital alone is not defeat; the player must also hold no city.
        if(HasLostCapital && Cities.Count <= 0)
        {
            Defeat(0);
        }
    }

    /// <summary>
    /// Victory needs every other registered player to be defeated. With one player in the list, the
    /// loop finds no opponent and victory follows at once.
    /// </summary>
    void CheckVictory()
    {
        foreach(Player tPlayer in PlayerList.Players)
        {
            if(!tPlayer.IsDefeated && tPlayer != this)
            {
                return;
            }
        }
        Victory(0);
    }

    /// <summary>
    /// Marks the player defeated on every instance. Only the active player's instance asks the
    /// backend for rewards. The experience and gold requests are sent independently, so either can
    /// fail alone.
    /// </summary>
    public void Defeat(int DefeatType)
    {
        IsDefeated = true;
        
        if (IsActive)
        {
            // Scales with the number of players: with 4 players, 200 + 50 × 4 = 400 experience.
            int exp_gain = 200 + 50 * PlayerList.Players.Count;
            int gold_gain = 50;
            new GameSparks.Api.Requests.LogEventRequest()
                .SetEventKey("GIVE_PLAYER_EXP")
                .SetEventAttribute("EXP", exp_gain)
                .Send((response) =>
                {
                    if (!response.HasErrors)
                    {
                        Debug.Log(exp_gain.ToString() + " experience gained!");
                        // The end screen is shown only after the experience request succeeds. A
                        // failed request leaves the game UI in place.
                        PlayerList.InterfaceCamera.GetComponent<Camera>().enabled = false;
                        PlayerList.GameUI.GetComponent<Canvas>().enabled = false;
                        PlayerList.DefeatScreen.transform.GetChild(0).gameObject.SetActive(true);
                        GameObject.Find("DefeatExpGain").GetComponent<Text>().text = "+" + exp_gain.ToString();
                        // Type 1 means an opponent finished a wonder; any other value means no
                        // cities were left.
                        if (DefeatType == 1)
                        {
                            GameObject.Find("DefeatText").GetComponent<Text>().text = "Your glorious nation was defeated!\nAn opponents wonder was completed";
                        }
                        else
                        {
                            GameObject.Find("DefeatText").GetComponent<Text>().text = "Your glorious nation was defeated!\nAt the end you controlled no cities";
                        }
                    }
                    else
                    {
                        Debug.Log("Player experience gain failed!");
                    }
                });
            new GameSparks.Api.Requests.BuyVirtualGoodsRequest()
                .SetCurrencyType(1)
                .SetQuantity(1)
                .SetShortCode("DEFEAT_GOLD")
                .Send((response) =>
                {
                    if (!response.HasErrors)
                    {
                        GameObject.Find("DefeatGoldGain").GetComponent<Text>().text = "+" + gold_gain.ToString();
                        Debug.Log("Defeat Gold Given Successfully...");
                    }
                    else
                    {
                        Debug.Log("Error Giving Free Gold...");
                    }
                });
        }
    }

    /// <summary>
    /// Marks the player victorious. For the active player it first registers the win, and sends the
    /// experience and gold requests only after that succeeds. Campaign progress is loaded and saved
    /// separately, whether or not the registration works.
    /// </summary>
    public void Victory(int VictoryType)
    {
        IsVictorious = true;

        if (IsActive)
        {
            new GameSparks.Api.Requests.LogEventRequest()
                .SetEventKey("REGISTER_VICTORY")
                .Send((response) =>
                {
                    if (!response.HasErrors)
                    {
                        Debug.Log("Player victory saved!");
                        // With 4 players, 500 + 250 × 4 = 1500 experience.
                        int exp_gain = 500 + 250 * PlayerList.Players.Count;
                        int gold_gain = 100;
                        new GameSparks.Api.Requests.LogEventRequest()
                            .SetEventKey("GIVE_PLAYER_EXP")
                            .SetEventAttribute("EXP", exp_gain)
                            .Send((response2) =>
                            {
                                if (!response2.HasErrors)
                                {
                                    Debug.Log(exp_gain.ToString() + " experience gained!");
                                    PlayerList.InterfaceCamera.GetComponent<Camera>().enabled = false;
                                    PlayerList.GameUI.GetComponent<Canvas>().enabled = false;
                                    PlayerList.VictoryScreen.transform.GetChild(0).gameObject.SetActive(true);
                                    GameObject.Find("VictoryExpGain").GetComponent<Text>().text = "+" + exp_gain.ToString();
                                    // Type 1 means this player's wonder was completed; any other
                                    // value means every enemy was defeated.
                                    if (VictoryType == 1)
                                    {
                                        GameObject.Find("VictoryText").GetComponent<Text>().text = "Your glorious nation was victorious!\nYour wonder has been completed";
                                    }
                                    else
                                    {
                                        GameObject.Find("VictoryText").GetComponent<Text>().text = "Your glorious nation was victorious!\nAll enemies have been defeated";
                                    }
                                }
                                else
                                {
                                    Debug.Log("Player experience gain failed!");
                                }
                            });
                        new GameSparks.Api.Requests.BuyVirtualGoodsRequest()
                            .SetCurrencyType(1)
                            .SetQuantity(1)
                            .SetShortCode("VICTORY_GOLD")
                            .Send((response2) =>
                            {
                                if (!response2.HasErrors)
                                {
                                    GameObject.Find("VictoryGoldGain").GetComponent<Text>().text = "+" + gold_gain.ToString();
                                    Debug.Log("Victory Gold Given Successfully...");
                                }
                                else
                                {
                                    Debug.Log("Error Giving Free Gold...");
                                }
                            });
                    }
                    else
                    {
                        Debug.Log("Player victory saved failed!");
                    }
                });

            // A value of -1 marks a match outside the campaign, so no progress is saved.
            if (Globals.CampaignLevelNum != -1)
            {
                new GameSparks.Api.Requests.LogEventRequest()
                .SetEventKey("LOAD_PLAYER_CAMPAIGN")
                .Send((response) =>
                {
                    if (!response.HasErrors)
                    {
                        Debug.Log("Received Player Data From GameSparks...");
                        string tData = response.ScriptData.GetString("playerCampaignLevels");

                        if (null != tData)
                        {
                            // The stored value comes back as an escaped string. Removing the
                            // backslashes and outer quotes leaves text that parses as a JSON
                            // object keyed "1", "2", and so on.
                            var tCampaignText = response.ScriptData.GetString("playerCampaignLevels");
                            tCampaignText = tCampaignText.Replace("\\", string.Empty);
                            tCampaignText = tCampaignText.TrimStart(new char[] { '"' });
                            tCampaignText = tCampaignText.TrimEnd(new char[] { '"' });
                            var tCampaignJSON = SimpleJSON.JSON.Parse(tCampaignText).AsObject;

                            // The rating starts at 1 and rises as the match's total action points
                            // fall. With 4 players, a TotalAP of 1000 or more gives 1, below 1000
                            // gives 2, and below 500 gives 3.
                            int tResult = 1;
                            if (Globals.TotalAP < (400 + (PlayerList.Players.Count - 1) * 200))
                            {
                                tResult = 2;
                            }

                            if (Globals.TotalAP < (200 + (PlayerList.Players.Count - 1) * 100))
                            {
                                tResult = 3;
                            }

                            // Keeps the better of the new rating and the one already saved for
                            // this level, so replaying never lowers it. Levels are stored
                            // one-based, hence CampaignLevelNum + 1.
                            if (tResult < tCampaignJSON[(Globals.CampaignLevelNum + 1).ToString()]["progress"].AsInt)
                            {
                                tResult = tCampaignJSON[(Globals.CampaignLevelNum + 1).ToString()]["progress"].AsInt;
                            }

                            tCampaignJSON[(Globals.CampaignLevelNum + 1).ToString()]["progress"] = new SimpleJSON.JSONData(tResult);

                            // Sums progress over keys "1" to Count, which assumes the levels are
                            // numbered without gaps.
                            int tTotalStars = 0;
                            for (int tIndex = 0; tIndex < tCampaignJSON.Count; tIndex++)
                            {
                                tTotalStars += tCampaignJSON[(tIndex + 1).ToString()]["progress"].AsInt;
                            }

                            new GameSparks.Api.Requests.LogEventRequest()
                                .SetEventKey("SAVE_CAMPAIGN")
                                .SetEventAttribute("CAMPAIGN_LEVELS", tCampaignJSON.ToString())
                                .SetEventAttribute("CAMPAIGN_STARS", tTotalStars)
                                .Send((response2) =>
                                {
                                    if (!response2.HasErrors)
                                    {
                                        Debug.Log("Campaign data saved!");
                                    }
                                    else
                                    {
                                        Debug.Log("Error saving campaign data!");
                                    }
                                });
                        }
                    }
                    else
                    {
                        Debug.Log("Error Loading Campaign Data...");
                    }
                });
            }
        }
    }

    /// <summary>
    /// Positive amounts are scaled: 1000 with a GoldModifier of 1.4 adds 1400. Negative amounts are
    /// taken as they are, and the result is clamped at zero, so a 500 charge against 300 money
    /// leaves 0.
    /// </summary>
    public void GiveMoney(float Amount)
    {
        if(Amount > 0)
        {
            Money += Amount * GoldModifier;
        }
        else
        {
            Money += Amount;
        }
        if(Money < 0.0f)
        {
            Money = 0.0f;
        }
        if (IsActive)
        {
            PlayerList.MoneyIndicator.GetComponent<Text>().text = ((int)Money).ToString();
        }
    }

    /// <summary>
    /// Unlike money, changes are never scaled. The total is clamped at zero.
    /// </summary>
    public void AddMilitaryPower(float Amount)
    {
        MilitaryPower += Amount;
        if (MilitaryPower < 0.0f)
        {
            MilitaryPower = 0.0f;
        }
        if (IsActive)
        {
            PlayerList.MilitaryIndicator.GetComponent<Text>().text = ((int)MilitaryPower).ToString();
        }
    }

    /// <summary>
    /// Overwrites the value with no clamping.
    /// </summary>
    public void SetNationalUnity(float Amount)
    {
        NationalUnity = Amount;
    }

    /// <summary>
    /// For each card template in the Library, including inactive ones, adds NumberInDeck copies to
    /// the deck, using the template's position in the component list as its index. It then shuffles
    /// once all copies are in.
    /// </summary>
    public void InitDeck(GameObject Library)
    {
        int i = 0;

        var tLibraryCards = Library.GetComponentsInChildren<CardTemplate>(true);
        foreach (var tLibraryCard in tLibraryCards)
        {
            AddCardsToDeck(i, tLibraryCard.NumberInDeck);
            i++;
        }
        ShuffleDeck();
    }

    /// <summary>
    /// Draws num - 2 random cards first, then appends every Library child named "Wonder" and then
    /// "PlaceStartCity" by child index. The draw therefore happens before those two fixed cards
    /// join the hand.
    /// </summary>
    public void InitHand(GameObject StartCards, GameObject Deck, int num)
    {
        // Refreshes the manager reference, so this also works if it is called before Start sets
        // PlayerList.
        PlayerList = FindObjectOfType<PlayerManager>();
        DrawCardsToHand(num - 2);
        for (int i = 0; i < StartCards.transform.childCount; i++)
        {
            if (StartCards.transform.GetChild(i).name == "Wonder")
            {
                AddCardsToHand(i, 1);
            }
        }
        for (int i = 0; i < StartCards.transform.childCount; i++)
        {
            if (StartCards.transform.GetChild(i).name == "PlaceStartCity")
            {
                AddCardsToHand(i, 1);
            }
        }
    }

    /// <summary>
    /// Shuffles the given player's deck in place. ShuffleDeck passes this player's own object.
    /// </summary>
    public void RpcShuffleDeck(GameObject tPlayer)
    {
        tPlayer.GetComponent<Player>().Deck.GetComponent<CardDeck>().Shuffle();
    }

    public void ShuffleDeck()
    {
        RpcShuffleDeck(gameObject);
    }

    /// <summary>
    /// Adds num copies of the Library card at CardIndex to the given player's deck. The cards come
    /// from this player's Library, and the wrapper below passes this player's own object, so both
    /// belong to the same player.
    /// </summary>
    public void RpcAddCardsToDeck(GameObject tPlayer, int CardIndex, int num)
    {
        for (int i = 0; i < num; i++)
        {
            tPlayer.GetComponent<Player>().Deck.GetComponent<CardDeck>().AddCard(Library, CardIndex);
        }
    }

    public void AddCardsToDeck(int CardIndex, int num)
    {
        RpcAddCardsToDeck(gameObject, CardIndex, num);
    }

    /// <summary>
    /// Puts num fresh copies of a card into the discard pile. Each is named after its card, placed
    /// at the pile offset, flipped face down and deactivated.
    /// </summary>
    public void GiveCardsToDiscard(GameObject Card, int num)
    {
        for (int i = 0; i < num; i++)
        {
            GameObject tTempCard = Instantiate(Card);
            tTempCard.name = tTempCard.GetComponent<CardTemplate>().CardName;
            // The visuals are set up while the copy is still active: under the inactive Discard,
            // GetComponentsInChildren would find none of the card's texts.
            tTempCard.GetComponent<CardTemplate>().SetupVisuals();
            tTempCard.transform.SetParent(Discard.transform);
            tTempCard.transform.localPosition = new Vector3(-8.65f, 1.675f, 0.0f);
            tTempCard.transform.Rotate(Vector3.left, 180.0f);
            tTempCard.SetActive(false);
        }
    }

    /// <summary>
    /// Does the same as GiveCardsToDiscard for a single copy, and returns it so the caller can keep
    /// working with that card.
    /// </summary>
    public GameObject GiveCardToDiscard(GameObject Card)
    {
        GameObject tTempCard = Instantiate(Card);
        tTempCard.name = tTempCard.GetComponent<CardTemplate>().CardName;
        tTempCard.GetComponent<CardTemplate>().SetupVisuals();
        tTempCard.transform.SetParent(Discard.transform);
        tTempCard.transform.localPosition = new Vector3(-8.65f, 1.675f, 0.0f);
        tTempCard.transform.Rotate(Vector3.left, 180.0f);
        tTempCard.SetActive(false);
        return tTempCard;
    }


    /// <summary>
    /// Adds num copies of the Library card at CardIndex to the given player's hand.
    /// </summary>
    public void RpcAddCardsToHand(GameObject tPlayer, int CardIndex, int num)
    { 
        for (int i = 0; i < num; i++)
        {
            tPlayer.GetComponent<Player>().Hand.GetComponent<PlayerHand>().AddCard(Library, CardIndex);
        }
    }

    public void AddCardsToHand(int CardIndex, int num)
    {
        RpcAddCardsToHand(gameObject, CardIndex, num);
    }

    /// <summary>
    /// Draws num cards one at a time from this player's deck into the given player's hand.
    /// </summary>
    public void RpcDrawCardsToHand(GameObject tPlayer, int num)
    {
        for(int i = 0; i < num; i++)
        {
            tPlayer.GetComponent<Player>().Hand.GetComponent<PlayerHand>().DrawCard(Deck);
        }
    }

    public void DrawCardsToHand(int num)
    {
        RpcDrawCardsToHand(gameObject, num);
    }

    /// <summary>
    /// True if any other player this one is marked at war with is still undefeated. Defeated
    /// enemies no longer count as a war.
    /// </summary>
    public bool IsAtWar()
    {
        foreach(Player tPlayer in PlayerList.Players)
        {
            if(tPlayer != this)
            {
                if (AtWar[tPlayer.ID] && !tPlayer.IsDefeated)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Runs one AI step and takes at most one main action. The order is: sort the hand by war
    /// state, draw if the hand has room, otherwise play the best-valued card, and otherwise draw
    /// one card or discard one.
    /// </summary>
    void RunAI()
    {
        bool tIsAtWar = IsAtWar();

        CardTemplate[] tCards = Hand.GetComponentsInChildren<CardTemplate>(true);
        foreach (CardTemplate tCard in tCards)
        {
            // Only once more than 20 cards are held does the AI store war cards in peacetime and
            // destroy peace cards in wartime, so a small deck is never thinned further.
            if(!tIsAtWar)
            {
                if(tCard.IsWarCard && GetTotalDeckCount() > 20)
                {
                    tCard.Store(this);
                }
            }
            else
            {
                if(tCard.IsPeaceCard && GetTotalDeckCount() > 20)
                {
                    tCard.Destroy(this);
                }
            }
        }

        if (Hand.GetComponent<PlayerHand>().GetComponentsInChildren<CardTemplate>(true).Length < MaxCardsOnHand)
        {
            // In wartime with reserves available, a card from the reserves costs just 1 point and
            // ends the step.
            if(tIsAtWar && Reserves.transform.childCount > 0 && ActionPoints >= 1)
            {
                Hand.GetComponent<PlayerHand>().DrawCard(Reserves);
                ActionPoints = ActionPoints - 1;
                return;
            }
            // Without a city a draw brings no card, so none is paid for.
            else if (ActionPoints >= CardCost && Cities.Count > 0 && Hand.GetComponent<PlayerHand>().GetComponentsInChildren<CardTemplate>(true).Length <= MaxCardsOnHand - Cities.Count)
            {
                // Draws one card per city for a single CardCost, stopping early if the hand fills.
                // For example, with MaxCardsOnHand 6, 2 cities and 4 cards in hand, the condition
                // 4 ≤ 6 - 2 holds and 2 cards are drawn.
                for (int i = 0; i < Cities.Count; i++)
                {
                    if (Hand.GetComponent<PlayerHand>().GetComponentsInChildren<CardTemplate>().Length < MaxCardsOnHand)
                    {
                        Hand.GetComponent<PlayerHand>().DrawCard(Deck);
                    }
                }
                ActionPoints = ActionPoints - CardCost;
                return;
            }
        }

        // The best value starts at -1, so only cards that evaluate to 0 or more can be picked. On
        // a tie, the earlier card wins.
        int tBestCard = -1;
        int tBestValue = -1;
        int tCardIndex = 0;
        foreach (CardTemplate tCard in Hand.GetComponentsInChildren<CardTemplate>(true))
        {
            if(!tCard.IsPlayed)
            {
                int tValue = tCard.AIEvaluate(this);
                if (tValue > tBestValue)
                {
                    tBestValue = tValue;
                    tBestCard = tCardIndex;
                }
            }
            // The index counts played cards as well, so it matches the position in the hand array
            // fetched again for AIPlayCard.
            tCardIndex++;
        }

        if (tBestCard != -1)
        {
            // AIPlayCard does nothing if the card costs more points than the player has. The step
            // then ends without any other action.
            AIPlayCard(Hand.GetComponentsInChildren<CardTemplate>(true)[tBestCard]);
        }
        else
        {
            if (Hand.GetComponent<PlayerHand>().GetComponentsInChildren<CardTemplate>(true).Length < MaxCardsOnHand)
            {
                // A draw is paid for like a player's, so the points never go below zero.
                if (ActionPoints >= CardCost)
                {
                    Hand.GetComponent<PlayerHand>().DrawCard(Deck);
                    ActionPoints = ActionPoints - CardCost;
                }
            }
            else
            {
                // With a full hand and nothing worth playing, the discard pile draws from the hand
                // to free a slot. This is skipped when the hand's first child is the Capital card.
                if (Hand.transform.GetChild(0).gameObject.GetComponent<CardTemplate>().CardName.CompareTo("Capital") != 0)
                {
                    Discard.GetComponent<CardDeck>().DrawCard(Hand);
                }
            }
        }
    }

    /// <summary>
    /// Plays the card through the normal network path only if its action point cost fits the
    /// current points, and reports whether it did.
    /// </summary>
    bool AIPlayCard(CardTemplate Card)
    {
        if (Card.ActionPointCost <= ActionPoints)
        {
            PlayOnTarget(Card.gameObject, Card.TargetPosition);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Runs on every client. It rebuilds the positions from the bytes PlayOnTarget wrote: a 32-bit
    /// count followed by x, y and z for each position. BinaryReader throws if the array is shorter
    /// than the count says.
    /// </summary>
    [ClientRpc]
    public void RpcPlayOnTarget(GameObject CastingPlayer, string CardName, byte[] sPosition)
    {
        BinaryReader tReader = new BinaryReader(new MemoryStream(sPosition));
        int tCount = tReader.ReadInt32();
        List<Vector3i> Position = new List<Vector3i>();
        for (int i = 0; i < tCount; i++)
        {
            Position.Add(new Vector3i(tReader.ReadInt32(), tReader.ReadInt32(), tReader.ReadInt32()));
        }
        PlayOnTarget(CastingPlayer, CardName, Position);
    }

    /// <summary>
    /// Plays each AllCards template whose CardName matches, using a throwaway copy so the template
    /// itself is left as it was. If no name matches, nothing is played, but the caster's
    /// PlayingCard flag is still cleared.
    /// </summary>
    public void PlayOnTarget(GameObject CastingPlayer, string CardName, List<Vector3i> Position)
    {
        for (int i = 0; i < PlayerList.AllCards.transform.childCount; i++)
        {
            if (PlayerList.AllCards.transform.GetChild(i).GetComponent<CardTemplate>().CardName.CompareTo(CardName) == 0)
            {
                GameObject tChosenCard = Instantiate(PlayerList.AllCards.transform.GetChild(i).gameObject);

                // A card needs at least one target, so an empty list becomes the single position
                // (0, 0, 0). This adds to the caller's list.
                if (Position.Count == 0)
                {
                    Position.Add(new Vector3i(0, 0, 0));
                }

                if (!tChosenCard.GetComponent<CardTemplate>().PlayOnTarget(CastingPlayer.GetComponent<Player>(), Position))
                {
                    Debug.Log("Failed to play card:" + tChosenCard.GetComponent<CardTemplate>().CardName);
                }

                Destroy(tChosenCard);

                // The played card may have changed the board, so the local player's selected card
                // is deselected and selected again to refresh it. The saved reference puts the
                // card back in case Deselect cleared ActiveCard.
                if (WorldHexSelector.ActiveCard)
                {
                    GameObject tSavedRef = WorldHexSelector.ActiveCard;
                    WorldHexSelector.ActiveCard.GetComponent<CardTemplate>().Deselect(PlayerList.ActivePlayer);
                    WorldHexSelector.ActiveCard = tSavedRef;
                    WorldHexSelector.ActiveCard.GetComponent<CardTemplate>().Select(PlayerList.ActivePlayer);
                }
            }
        }
        CastingPlayer.GetComponent<Player>().PlayingCard = false;
    }

    /// <summary>
    /// Sent from a client to the server, which sets the synced flag so every instance sees that
    /// this player has loaded.
    /// </summary>
    [Command]
    public void CmdFinishedLoading(GameObject CastingPlayer)
    {
        // A client may only act for its own player.
        if (CastingPlayer != gameObject) { return; }
        CastingPlayer.GetComponent<Player>().HasFinishedLoading = true;
    }

    /// <summary>
    /// Runs on the server and forwards the play unchanged to all clients through RpcPlayOnTarget.
    /// </summary>
    [Command]
    public void CmdPlayOnTarget(GameObject CastingPlayer, string CardName, byte[] sPosition)
    {
        // A client may only play for its own player.
        if (CastingPlayer != gameObject) { return; }
        RpcPlayOnTarget(CastingPlayer, CardName, sPosition);
    }

    /// <summary>
    /// Entry point for both human and AI plays. It writes the position count and each coordinate as
    /// 32-bit ints; for example, one position gives 4 + 12 = 16 bytes, and a null list gives a
    /// count of 0. It then sends the card by name. The local card is removed or discarded right
    /// away, without waiting for the broadcast.
    /// </summary>
    public void PlayOnTarget(GameObject Card, List<Vector3i> Position)
    {
        MemoryStream tWriteStream = new MemoryStream();
        BinaryWriter tSerializer = new BinaryWriter(tWriteStream);
        tSerializer.Write(Position != null ? Position.Count : 0);
        if (Position != null)
        {
            foreach (Vector3i tPosition in Position)
            {
                tSerializer.Write(tPosition.x);
                tSerializer.Write(tPosition.y);
                tSerializer.Write(tPosition.z);
            }
        }
        tSerializer.Flush();
        // Set before the command is sent, so the AI cannot start another play until the broadcast
        // copy clears the flag.
        PlayingCard = true;
        CmdPlayOnTarget(gameObject, Card.GetComponent<CardTemplate>().CardName, tWriteStream.ToArray());

        if (Card.GetComponent<CardTemplate>().DestroyOnPlay)
        {
            Card.GetComponent<CardTemplate>().Destroy(this);
        }
        else
        {
            Card.GetComponent<CardTemplate>().Discard(this);
        }
    }

    /// <summary>
    /// Filled by SetupNation in order, one list per player.
    /// </summary>
    public List<string> CityNames = new List<string>();

    /// <summary>
    /// Setting a synced field through one of these properties calls SetSyncVar with that field's
    /// dirty bit. This marks the field changed, so the server sends it to clients. Assigning the
    /// field directly skips that marking.
    /// </summary>
    public int NetworkActionPoints
    {
        get { return ActionPoints; }
        set { SetSyncVar(value, ref ActionPoints, 4u); }
    }
    public bool NetworkIsAI
    {
        get { return IsAI; }
        set { SetSyncVar(value, ref IsAI, 16384u); }
    }
    public bool NetworkHasFinishedLoading
    {
        get { return HasFinishedLoading; }
        set { SetSyncVar(value, ref HasFinishedLoading, 32768u); }
    }
    public bool NetworkInGame
    {
        get { return InGame; }
        set { SetSyncVar(value, ref InGame, 65536u); }
    }
    public int NetworkWonderLevel
    {
        get { return WonderLevel; }
        set { SetSyncVar(value, ref WonderLevel, 131072u); }
    }

    /// <summary>
    /// A public wrapper that lets other code send the finished-loading command for this player.
    /// </summary>
    public void CallCmdFinishedLoading(GameObject CastingPlayer)
    {
        CmdFinishedLoading(CastingPlayer);
    }
}
