/*
 * Loads the player's card collection and decks from GameSparks and turns them into GameObjects
 * under library parents, granting a starter set on first use. Load resets state and calls
 * LoadPlayerData, which stores the raw JSON in tDeckString and tCardString and checks for the
 * STARTER_PACK virtual good. ParsePlayerData then either goes straight to ParseDecks or, for a
 * player without the pack, builds a start deck and card list from the AllCards templates, buys the
 * pack and a random nation, saves everything and only then continues. ParseDecks creates one
 * CardDeck object per saved deck; ParseCards fills PlayerCards, refreshes the menu lists and loads
 * the lobby scene. The getters pick from the libraries this chain fills.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using SimpleJSON;
using System;
using Random = UnityEngine.Random;

public class CardDatabase : MonoBehaviour {
	//Template files
	public GameObject AllCards;

	//Player Decks
	public GameObject PlayerCards;
	/// <summary>
	/// Parents for deck objects; ParseDecks puts each deck under one of them according to its
	/// ai_only flag.
	/// </summary>
	public GameObject AIDeckLibrary;
	public GameObject PlayerDeckLibrary;
	/// <summary>
	/// ParseDecks sets this to the deck at the saved selected index, or to the first player deck if
	/// it is still null.
	/// </summary>
	public GameObject SelectedPlayerDeck;

	public GameObject MenuCardList;
	public GameObject MenuDeckList;
	public GameObject DeckEditor;

	/// <summary>
	/// Set from the STARTER_PACK count; while false, ParsePlayerData grants the starting items.
	/// </summary>
	bool StartItemsGiven;
	/// <summary>
	/// Raw JSON carried from LoadPlayerData to the parse methods, replaced with the newly saved
	/// JSON after a starter grant.
	/// </summary>
	string tDeckString = string.Empty;
	string tCardString = string.Empty;

	void Start () {
	
	}
	public void LoadPlayerData()
	{
		new GameSparks.Api.Requests.LogEventRequest()
			.SetEventKey("LOAD_PLAYER")
			.Send((response) => 
				{
					if (!response.HasErrors)
					{
						Debug.Log("Received Player Data From GameSparks...");
						// If player_Data is missing, both strings keep their earlier values; Load
						// clears only tDeckString.
						GSData data = response.ScriptData.GetGSData("player_Data");
						if(data != null)
						{
							tDeckString = data.GetString("playerDecks");            
							tCardString = data.GetString("playerCards");            
							print("Player ID: " + data.GetString("playerID"));
							print("Player Experience: " + data.GetInt("playerEXP"));
							print("Player Level: " + data.GetInt("playerLevel"));
							print("Player Deck List: " + data.GetString("playerDecks"));
							print("Player Card List: " + data.GetString("playerCards"));
						}

						new GameSparks.Api.Requests.AccountDetailsRequest()
							.Send((accountResponse) => 
								{
									if (!accountResponse.HasErrors)
									{
										// When the good is absent, StartItemsGiven stays false
										// because Load reset it, and the starter grant follows.
										if(accountResponse.VirtualGoods.ContainsKey("STARTER_PACK"))
										{
											StartItemsGiven = (int)accountResponse.VirtualGoods.GetNumber("STARTER_PACK") >= 1;
										}
										if(StartItemsGiven)
										{
											Debug.Log("Starter pack found!");
										}
										else
										{
											Debug.Log("Starter pack not found!");
										}
										// Parsing starts only after both requests succeed; on
										// failure the chain stops and no scene is loaded.
										ParsePlayerData();
									}
									else
									{
										Debug.Log("Failed to retrieve starter pack data!");
									}
								}
							);

					}
					else
					{
						Debug.Log("Error Loading Player Data...");
					}
				}
			);
	}

	public void ParsePlayerData()
	{
		JSONClass SavedPlayerDecks = new JSONClass();
		if (tDeckString.Length > 0)
		{
			// A value stored as an escaped JSON string is unescaped once, so a deck name keeps its
			// quotes and backslashes.
			if (tDeckString.StartsWith("\""))
			{
				tDeckString = JSON.Parse(tDeckString).Value;
			}
			// An empty string leaves an empty object, into which the starter content is written
			// below.
			SavedPlayerDecks = JSON.Parse(tDeckString).AsObject;
		}

		JSONClass SavedPlayerCards = new JSONClass();
		if (tCardString.Length > 0)
		{
			// Unlike the deck string, every backslash is removed and the outer quotes are trimmed
			// before parsing.
			tCardString = tCardString.Replace("\\", string.Empty);
			tCardString = tCardString.TrimStart('\"');
			tCardString = tCardString.TrimEnd('\"');
			SavedPlayerCards = JSON.Parse(tCardString).AsObject;
		}

		if(!StartItemsGiven)
		{
			Debug.Log("Giving start items");
			// The collection gets one "standard" group listing every template with its
			// NumberOfFreeCards count. ParseCards later reads this as the first group's list,
			// SavedPlayerCards[0][0].
			SavedPlayerCards["cards"]["standard"]["name"] = "Standard Cards";
			for(int i = 0; i < AllCards.transform.childCount;i++)
			{
				SavedPlayerCards["cards"]["standard"]["cards"][i]["name"] = new SimpleJSON.JSONData(AllCards.transform.GetChild(i).gameObject.name);  
				SavedPlayerCards["cards"]["standard"]["cards"][i]["count"] = new SimpleJSON.JSONData(AllCards.transform.GetChild(i).gameObject.GetComponent<CardTemplate>().NumberOfFreeCards);  

			}

			// The start deck uses the same counts and ai_only false, so ParseDecks places it in
			// the player library.
			SavedPlayerDecks["decks"]["start_deck"]["name"] = "Start Deck";
			SavedPlayerDecks["decks"]["start_deck"]["ai_only"] = new SimpleJSON.JSONData(false);
			for(int i = 0; i < AllCards.transform.childCount;i++)
			{
				SavedPlayerDecks["decks"]["start_deck"]["cards"][i]["name"] = new SimpleJSON.JSONData(AllCards.transform.GetChild(i).gameObject.name);
				SavedPlayerDecks["decks"]["start_deck"]["cards"][i]["count"] = new SimpleJSON.JSONData(AllCards.transform.GetChild(i).gameObject.GetComponent<CardTemplate>().NumberOfFreeCards);
			}

			// The steps run in order: buy STARTER_PACK, buy a nation, SAVE_PLAYER,
			// GIVE_PLAYER_EXP, then ParseDecks. Any failure only logs and stops, so no decks are
			// built.
			new BuyVirtualGoodsRequest()
				.SetCurrencyType(1)
				.SetQuantity(1)
				.SetShortCode("STARTER_PACK")
				.Send((response) => {
					if(!response.HasErrors)
					{
						// Random.Range excludes its integer maximum, so the ID is 1 to 6;
						// SELECTED_NATION stores it 0-based as 0 to 5.
						Random.seed = (int)DateTime.Now.Ticks;
						string tNation = "NATION_GERMANY";
						int RandomNationID = Random.Range(1, 6+1);
						if(RandomNationID == 1)
						{
							tNation = "NATION_GERMANY";
						}
						else if(RandomNationID == 2)
						{
							tNation = "NATION_FRANCE";
						}
						else if(RandomNationID == 3)
						{
							tNation = "NATION_ENGLAND";
						}
						else if(RandomNationID == 4)
						{
							tNation = "NATION_RUSSIA";
						}
						else if(RandomNationID == 5)
						{
							tNation = "NATION_ITALY";
						}
						else if(RandomNationID == 6)
						{
							tNation = "NATION_USA";
						}
						new BuyVirtualGoodsRequest()
							.SetCurrencyType(1)
							.SetQuantity(1)
							.SetShortCode(tNation)
							.Send((nationResponse) => {
								if(!nationResponse.HasErrors)
								{
									new GameSparks.Api.Requests.LogEventRequest()
										.SetEventKey("SAVE_PLAYER")
										.SetEventAttribute("EXP", 0)
										.SetEventAttribute("LEVEL", 1)
										.SetEventAttribute("PLAYER_DECKS", SavedPlayerDecks.ToString())
										.SetEventAttribute("PLAYER_CARDS", SavedPlayerCards.ToString())
										.SetEventAttribute("CAMPAIGN_LEVELS", string.Empty)
										.SetEventAttribute("CAMPAIGN_STARS", 0)
										.SetEventAttribute("GAMES_WON", 0)
										.SetEventAttribute("GAMES_LOST", 0)
										.SetEventAttribute("GAMES_PLAYED", 0)
										.SetEventAttribute("SELECTED_NATION", RandomNationID-1)
										.Send((saveResponse) => 
											{
												if (!saveResponse.HasErrors)
												{
													Debug.Log("Player data saved!");
													FindObjectOfType<GoldIndicator>().UpdateValue();
													// The strings are replaced with the granted JSON so
													// that ParseDecks and ParseCards read the new
													// content.
													tDeckString = SavedPlayerDecks.ToString();
													tCardString = SavedPlayerCards.ToString();
													new GameSparks.Api.Requests.LogEventRequest()
														.SetEventKey("GIVE_PLAYER_EXP")
														.SetEventAttribute("EXP", 0)
														.Send((expResponse) => 
															{
																if (!expResponse.HasErrors)
																{
																	ParseDecks();
																	Debug.Log(0 + " experience gained!");
																}
																else
																{
																	Debug.Log("Player experience gain failed!");
																}
															}
													);

												}
												else
												{
													Debug.Log("Error saving player data!");
												}
											}
										);
									// This is logged once SAVE_PLAYER is sent, before its response
									// arrives.
									Debug.Log("Starter pack given!");
								}
								else
								{
									Debug.Log("Nation gift failed!");
								}
							});
					}
					else
					{
						Debug.Log("Starter pack gift failed!");
					}
				});
		}
		else
		{
			ParseDecks();
		}
	}

	public void ParseDecks()
	{
		JSONClass SavedPlayerDecks = new JSONClass();
		if (tDeckString.Length > 0)
		{
			SavedPlayerDecks = JSON.Parse(tDeckString).AsObject;
		}

		//Add Standard Deck
		SavedPlayerDecks["decks"]["standard_deck"]["name"] = "Standard Deck";
		// standard_deck is rebuilt on every parse with ai_only true and each template's
		// NumberInDeck. It goes into the parsed object only and is never saved.
		SavedPlayerDecks["decks"]["standard_deck"]["ai_only"] = new SimpleJSON.JSONData(true);
		int RunningCount = 0;
		for(int i = 0; i < AllCards.transform.childCount;i++)
		{
			SavedPlayerDecks["decks"]["standard_deck"]["cards"][RunningCount]["name"] = new SimpleJSON.JSONData(AllCards.transform.GetChild(i).gameObject.name);  
			SavedPlayerDecks["decks"]["standard_deck"]["cards"][RunningCount]["count"] = new SimpleJSON.JSONData(AllCards.transform.GetChild(i).gameObject.GetComponent<CardTemplate>().NumberInDeck);  
			RunningCount++;
		}

		// Reads as 0 when no setting is stored, so deck index 0 is the default choice.
		int selectedDeck = SavedPlayerDecks["settings"]["selected_deck"].AsInt;
		if(SavedPlayerDecks.Count > 0)
		{
			// SavedPlayerDecks[0] is the object's first key, so the "decks" group must come before
			// "settings".
			for(int i = 0; i < SavedPlayerDecks[0].Count; i++)
			{
				GameObject newDeck = new GameObject(SavedPlayerDecks[0][i]["name"].Value);
				newDeck.AddComponent<CardDeck>();
				if(SavedPlayerDecks[0][i]["ai_only"].AsBool)
				{
					newDeck.transform.parent = AIDeckLibrary.transform;
				}
				else
				{
					newDeck.transform.parent = PlayerDeckLibrary.transform;
					if(SelectedPlayerDeck == null || selectedDeck == i)
					{
						SelectedPlayerDeck = newDeck;
					}
				}
				// Each deck gets a copy of every template. NumberInDeck comes from the saved entry
				// with the same name, or is 0; if names repeat, the last match wins.
				// TempNumberInDeck copies it.
				for(int c = 0; c < AllCards.transform.childCount;c++)
				{
					GameObject card = Instantiate(AllCards.transform.GetChild(c).gameObject);
					card.name = AllCards.transform.GetChild(c).gameObject.name;
					card.GetComponent<CardTemplate>().NumberInDeck = 0;
					for(int u = 0; u < SavedPlayerDecks[0][i]["cards"].Count;u++)
					{
						if(SavedPlayerDecks[0][i]["cards"][u]["name"].Value.CompareTo(card.name) == 0)
						{
							card.GetComponent<CardTemplate>().NumberInDeck = SavedPlayerDecks[0][i]["cards"][u]["count"].AsInt;
						}
					}
					card.GetComponent<CardTemplate>().TempNumberInDeck = card.GetComponent<CardTemplate>().NumberInDeck;
					card.transform.parent = newDeck.transform;
				}
			}
		}

		ParseCards();
	}
	public void ParseCards()
	{
		JSONClass SavedPlayerCards = new JSONClass();
		if (tCardString.Length > 0)
		{
			SavedPlayerCards = JSON.Parse(tCardString).AsObject;
		}
		for(int c = 0; c < AllCards.transform.childCount;c++)
		{
			GameObject card = Instantiate(AllCards.transform.GetChild(c).gameObject);
			card.name = AllCards.transform.GetChild(c).gameObject.name;
			card.GetComponent<CardTemplate>().NumberInDeck = 0;
			// Counts come from the first group's card list; cards not listed keep 0.
			for(int u = 0; u < SavedPlayerCards[0][0]["cards"].Count;u++)
			{
				if(SavedPlayerCards[0][0]["cards"][u]["name"].Value.CompareTo(card.name) == 0)
				{
					card.GetComponent<CardTemplate>().NumberInDeck = SavedPlayerCards[0][0]["cards"][u]["count"].AsInt;
				}
			}
			card.GetComponent<CardTemplate>().TempNumberInDeck = card.GetComponent<CardTemplate>().NumberInDeck;
			card.transform.parent = PlayerCards.transform;
		}
		// The menus load only after both libraries are filled, and then the lobby scene is loaded.
		MenuCardList.GetComponent<MenuCardList>().Load();
		MenuDeckList.GetComponent<MenuDeckList>().Load();
		
		SceneManager.LoadScene("Multiplayer Lobby");
	}

	public void Load()
	{
		// tCardString is not cleared here, so it keeps its value when the server sends no player
		// data.
		StartItemsGiven = false;
		tDeckString = string.Empty;
		LoadPlayerData();
	}
	public GameObject GetRandomAIDeck()
	{
		// Picks any child with equal chance, because the integer maximum is excluded.
		return AIDeckLibrary.transform.GetChild(Random.Range(0, AIDeckLibrary.transform.childCount)).gameObject;
	}
	public GameObject GetRandomPlayerDeck()
	{
		return PlayerDeckLibrary.transform.GetChild(Random.Range(0, PlayerDeckLibrary.transform.childCount)).gameObject;
	}
	public GameObject GetSelectedPlayerDeck()
	{
		return SelectedPlayerDeck;
	}
	void Update () {
	
	}
}
