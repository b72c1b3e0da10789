/*
 * Runs the deck-building screen: Show swaps the start menus for the editor panels, clears the old
 * UI, builds one library entry per owned card and one deck row per deck card, and sizes the scroll
 * areas. Library and deck entries are paired by child index, so PlayerCards and CurrentDeck must
 * list the same cards in the same order. Edits change only TempNumberInDeck on the linked
 * CardTemplate objects. SaveDeck commits them to NumberInDeck and uploads the deck, while
 * RevertDeck restores them from NumberInDeck. Between sessions each library card's
 * TempNumberInDeck equals its owned count, and LoadDatabase works out the free copies from it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using SimpleJSON;
using System;

public class DeckEditor : MonoBehaviour {

	public GameObject MenuCardPrefab;
	public GameObject DeckCardPrefab;
	/// <summary>
	/// PlayerCards holds one CardTemplate per owned card, and its NumberInDeck is the owned count.
	/// CurrentDeck holds one per card in the edited deck, and LoadDatabase also looks its children
	/// up by name.
	/// </summary>
	public GameObject PlayerCards, CurrentDeck, MasterCardDatabase;
	public GameObject DeckListObject, DeckCardCountIndicator;
	public GameObject StartMenu1, StartMenu2, StartMenu3, DeckMenu1, DeckMenu2, DeckMenu3;
	public GameObject DeckCardList, MenuDeckList;
	public GameObject ConstructionCardList, CivilianCardList, MilitaryCardList, DiplomacyCardList;
	public GameObject MsgBox;
	public InputField DeckNameInput;
	/// <summary>
	/// LoadDeck and LoadDatabase fill these lists in PlayerCards order, so index i in either list
	/// refers to the same card; Reset empties both before each rebuild.
	/// </summary>
	private List<DeckEditorDeckCard> deckCardData = new List<DeckEditorDeckCard>();
	private List<DeckEditorLibraryCard> libraryCardData = new List<DeckEditorLibraryCard>();
	/// <summary>
	/// Running total of copies in the deck, kept by LoadDeck and the two count methods; SaveDeck
	/// needs it to be at least 20.
	/// </summary>
	public int DeckCardCount;
	/// <summary>
	/// Selects the backend entry: 0 or less writes "start_deck", and any positive value writes
	/// "deck" followed by the number.
	/// </summary>
	public int DeckID;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// The order matters: LoadDeck reads libraryCardData by index, so LoadDatabase must fill it
	/// first, and the scroll size is measured last, once LoadDeck has hidden its empty rows.
	/// </summary>
	public void Show(){
		StartMenu1.SetActive (false);
		StartMenu2.SetActive (false);
		StartMenu3.SetActive (false);
		DeckMenu1.SetActive(true);
		DeckMenu2.SetActive(true);
		DeckMenu3.SetActive(true);
		Reset ();
		LoadDatabase ();
		LoadDeck ();
		UpdateDeckScrollSize ();
	}

	/// <summary>
	/// The height is 51 units per visible row less one, e.g. three active rows give 3 × 51 − 1 =
	/// 152; hidden rows for cards with no copies are skipped so they leave no gap.
	/// </summary>
	public void UpdateDeckScrollSize(){
		int currentChildCount = 0;
		for (int i = 0; i < DeckCardList.transform.childCount; i++) {
			if (DeckCardList.transform.GetChild (i).gameObject.activeSelf) {
				currentChildCount++;
			}
		}
		DeckCardList.GetComponent<RectTransform> ().sizeDelta = new Vector2 (280, (currentChildCount * 51) - 1);
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so childCount and the index stay stable while
	/// looping; the children are then detached, so the lists rebuilt in this frame hold only the
	/// new ones.
	/// </summary>
	public void Reset(){
		for (int i = 0; i < DeckCardList.transform.childCount; i++) {
			Destroy (DeckCardList.transform.GetChild (i).gameObject);
		}
		DeckCardList.transform.DetachChildren ();
		for (int i = 0; i < CivilianCardList.transform.childCount; i++) {
			Destroy (CivilianCardList.transform.GetChild (i).gameObject);
		}
		CivilianCardList.transform.DetachChildren ();
		for (int i = 0; i < MilitaryCardList.transform.childCount; i++) {
			Destroy (MilitaryCardList.transform.GetChild (i).gameObject);
		}
		MilitaryCardList.transform.DetachChildren ();
		for (int i = 0; i < ConstructionCardList.transform.childCount; i++) {
			Destroy (ConstructionCardList.transform.GetChild (i).gameObject);
		}
		ConstructionCardList.transform.DetachChildren ();
		for (int i = 0; i < DiplomacyCardList.transform.childCount; i++) {
			Destroy (DiplomacyCardList.transform.GetChild (i).gameObject);
		}
		DiplomacyCardList.transform.DetachChildren ();
		// Emptying both lists keeps their indices aligned with the fresh entries that LoadDatabase
		// and LoadDeck add.
		deckCardData.Clear ();
		libraryCardData.Clear ();
	}

	/// <summary>
	/// This only swaps the panels back and neither commits nor reverts counts, so callers do that
	/// first, as SaveDeck and RevertDeck do.
	/// </summary>
	public void Hide(){
		StartMenu1.SetActive (true);
		StartMenu2.SetActive (true);
		StartMenu3.SetActive (true);
		DeckMenu1.SetActive(false);
		DeckMenu2.SetActive(false);
		DeckMenu3.SetActive(false);
	}

	public void SaveDeck(){
		// A deck with fewer than 20 copies is not saved; the message box is shown and the editor
		// stays open with its edits.
		if (DeckCardCount >= 20) {
			// Commit step: the deck's working counts become its saved counts, and each library
			// card's working count goes back to its owned count, the resting state LoadDatabase
			// expects on the next Show. This must run before SaveDeckToAccount, which uploads
			// NumberInDeck.
			foreach (DeckEditorDeckCard element in deckCardData) {
				element.LinkedDeckCard.NumberInDeck = element.LinkedDeckCard.TempNumberInDeck;
				element.LinkedLibraryCard.TempNumberInDeck = element.LinkedLibraryCard.NumberInDeck;
			}
			SaveDeckToAccount ();
			DeckListObject.transform.FindChild("Quantity").GetComponent<Text>().text = DeckCardCount.ToString();
			DeckListObject.transform.FindChild ("Title").GetComponent<Text> ().text = DeckNameInput.text;
			CurrentDeck.name = DeckNameInput.text;
			MasterCardDatabase.GetComponent<CardDatabase> ().SelectedPlayerDeck = CurrentDeck;

			// Clears the "Owned" marker on every menu deck entry that has one and then sets it on
			// this deck's entry, so only the deck just saved carries it, matching
			// SelectedPlayerDeck. FindChild returns null for entries without the marker, hence the
			// check.
			for (int i = 0; i < MenuDeckList.transform.childCount; i++) {
				if (MenuDeckList.transform.GetChild (i).GetChild (0).GetChild (0).FindChild ("Owned")) {
					MenuDeckList.transform.GetChild (i).GetChild (0).GetChild (0).FindChild ("Owned").gameObject.SetActive (false);
				}
			}
			DeckListObject.transform.FindChild("Owned").gameObject.SetActive(true);

			Hide ();
		} else {
			MsgBox.SetActive(true);
		}
	}

	/// <summary>
	/// Fetches the player's full deck document, rewrites this deck's entry and the selected-deck
	/// setting, and sends the whole document back. Both requests are asynchronous, and a failure in
	/// either is only logged.
	/// </summary>
	public void SaveDeckToAccount(){
		// The deck is read now, as another one may be opened before the backend answers.
		int tDeckID = DeckID;
		string tDeckName = DeckNameInput.text;
		GameObject tDeck = CurrentDeck;
		// The sibling index of the deck list entry's grandparent, less one, is stored as
		// settings.selected_deck.
		int tSelectedDeck = DeckListObject.transform.parent.parent.GetSiblingIndex() - 1;

		LogEventRequest playerDataRequest = new LogEventRequest ().SetEventKey ("LOAD_PLAYER_DECKS");
		playerDataRequest.Send((response) => {
			if (!response.HasErrors) {
				Debug.Log("Received Player Data From GameSparks...");
				string playerData = response.ScriptData.ToString();
				if(playerData != null){
					string playerJSON = response.ScriptData.GetString("playerDecks");
					// A value stored as an escaped JSON string is unescaped once before parsing.
					if (playerJSON.StartsWith("\"")) {
						playerJSON = JSON.Parse(playerJSON).Value;
					}

					var savedDecks = JSON.Parse(playerJSON).AsObject;
					savedDecks["settings"]["selected_deck"] = new JSONData(tSelectedDeck);

					string deckPath = "start_deck";

					// E.g. DeckID 3 gives the path "deck3", while DeckID 0 keeps "start_deck".
					if (tDeckID > 0) {
						deckPath = "deck" + tDeckID.ToString ();
					}

					savedDecks["decks"][deckPath]["name"] = tDeckName;
					savedDecks["decks"][deckPath]["ai_only"] = new JSONData(false);
					// Every card in the deck is written by position with its NumberInDeck, zero
					// counts included; these are the counts SaveDeck committed just before calling
					// this method.
					int cardCount = 0;
					for(int i = 0; i < tDeck.transform.childCount; i++){
						savedDecks["decks"][deckPath]["cards"][cardCount]["name"] = new JSONData(tDeck.transform.GetChild(i).gameObject.name);
						savedDecks["decks"][deckPath]["cards"][cardCount]["count"] = new JSONData(tDeck.transform.GetChild(i).gameObject.GetComponent<CardTemplate>().NumberInDeck);
						cardCount++;
					}

					// The modified document goes back as a single serialized string in one event
					// attribute.
					LogEventRequest saveDataRequest = new LogEventRequest().SetEventKey ("SAVE_DECKS").SetEventAttribute ("PLAYER_DECKS", savedDecks.ToString ());
					saveDataRequest.Send ((saveResponse) => {
						if (!saveResponse.HasErrors) {
							Debug.Log ("Deck data saved!");
						} else {
							Debug.Log ("Error saving deck data!");
						}

					});
				}
				            
			}else{
				Debug.Log("Error Loading Player Data...");
			}
		});
	}

	/// <summary>
	/// Discards edits by restoring each working count from NumberInDeck, which for the library
	/// cards is the owned count.
	/// </summary>
	public void RevertDeck(){
		foreach (DeckEditorDeckCard element in deckCardData) {
			element.LinkedDeckCard.TempNumberInDeck = element.LinkedDeckCard.NumberInDeck;
			element.LinkedLibraryCard.TempNumberInDeck = element.LinkedLibraryCard.NumberInDeck;
		}
		Hide ();
	}

	/// <summary>
	/// Builds one row per deck card and links it to the CardTemplate in CurrentDeck and to the
	/// library card and library entry at the same index. It also stores the row on that library
	/// entry, so adding a copy from the library can show the row again.
	/// </summary>
	public void LoadDeck(){
		for (int i = 0; i < CurrentDeck.transform.childCount; i++) {

			GameObject deckCard = Instantiate (DeckCardPrefab);
			deckCard.name = CurrentDeck.transform.GetChild (i).name;
			deckCard.transform.SetParent (DeckCardList.transform);
			deckCard.transform.localScale = Vector3.one;
			deckCard.transform.localPosition = new Vector3 (deckCard.transform.localPosition.x,deckCard.transform.localPosition.y,0);

			DeckEditorDeckCard deckEditorDeckCard = deckCard.GetComponentInChildren<DeckEditorDeckCard> ();
			deckEditorDeckCard.LinkedDeckCard = CurrentDeck.transform.GetChild (i).GetComponent<CardTemplate>();
			deckEditorDeckCard.LinkedDeckCardUI = deckCard;
			deckEditorDeckCard.LinkedLibraryCard = PlayerCards.transform.GetChild (i).GetComponent<CardTemplate>();
			deckEditorDeckCard.LinkedLibraryCardUI = libraryCardData[i].LinkedLibraryCardUI;
			deckEditorDeckCard.MasterDeckEditor = gameObject;
			libraryCardData [i].LinkedDeckCardUI = deckEditorDeckCard.LinkedDeckCardUI;

			deckCardData.Add (deckEditorDeckCard);
			// Rows for cards with no saved copies are kept but hidden, so DeckEditorLibraryCard
			// can show them when a first copy is added.
			if (deckEditorDeckCard.LinkedDeckCard.NumberInDeck > 0) {
				Text[] cardDescriptions = deckCard.transform.GetChild (0).GetChild (0).GetComponentsInChildren<Text> ();
				cardDescriptions [0].text = CurrentDeck.transform.GetChild (i).GetComponent<CardTemplate> ().CardName;
				cardDescriptions [1].text = CurrentDeck.transform.GetChild (i).GetComponent<CardTemplate> ().NumberInDeck.ToString ();
			} else {
				deckCard.SetActive (false);
			}
		}

		// The total is summed from NumberInDeck, e.g. counts of 3, 0 and 2 give 5.
		DeckCardCount = 0;
		for (int i = 0; i < CurrentDeck.transform.childCount; i++) {
			DeckCardCount = DeckCardCount + CurrentDeck.transform.GetChild (i).gameObject.GetComponent<CardTemplate> ().NumberInDeck;
		}
		DeckCardCountIndicator.GetComponent<Text> ().text = DeckCardCount.ToString ();
	}

	/// <summary>
	/// Called by DeckEditorLibraryCard after it moves a copy into the deck; the scroll size is
	/// redone because the move may have shown a row.
	/// </summary>
	public void IncreaseDeckCardCount(){
		DeckCardCount = DeckCardCount + 1;
		DeckCardCountIndicator.GetComponent<Text> ().text = DeckCardCount.ToString ();
		UpdateDeckScrollSize();
	}

	/// <summary>
	/// Called by DeckEditorDeckCard after it moves a copy out of the deck; the row may have been
	/// hidden, so the scroll size is redone.
	/// </summary>
	public void DecreaseDeckCardCount(){
		DeckCardCount = DeckCardCount - 1;
		DeckCardCountIndicator.GetComponent<Text> ().text = DeckCardCount.ToString ();
		UpdateDeckScrollSize();
	}

	/// <summary>
	/// Builds one library entry per owned card and sorts it into the tab list for its Category.
	/// Each entry gets the card's name, action point cost, description, cost icons, image and
	/// colour, and is linked to the deck card at the same index.
	/// </summary>
	public void LoadDatabase(){
		for (int i = 0; i < PlayerCards.transform.childCount; i++) {
			
			GameObject card = Instantiate (MenuCardPrefab);
			card.name = PlayerCards.transform.GetChild (i).name;
			// Categories -1 and 1 both go to the civilian list; 0, 2 and 3 go to the construction,
			// military and diplomacy lists.
			if (PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().Category == -1) {
				card.transform.SetParent (CivilianCardList.transform);
			}
			if (PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().Category == 1) {
				card.transform.SetParent (CivilianCardList.transform);
			}
			if (PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().Category == 2) {
				card.transform.SetParent (MilitaryCardList.transform);
			}
			if (PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().Category == 0) {
				card.transform.SetParent (ConstructionCardList.transform);
			}
			if (PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().Category == 3) {
				card.transform.SetParent (DiplomacyCardList.transform);
			}
			card.transform.localScale = Vector3.one;
			card.transform.localPosition = new Vector3 (card.transform.localPosition.x,card.transform.localPosition.y,0);

			DeckEditorLibraryCard deckEditorLibraryCard = card.GetComponentInChildren<DeckEditorLibraryCard> ();
			deckEditorLibraryCard.LinkedLibraryCard = PlayerCards.transform.GetChild (i).GetComponent<CardTemplate>();
			deckEditorLibraryCard.LinkedLibraryCardUI = card;
			deckEditorLibraryCard.LinkedDeckCard = CurrentDeck.transform.GetChild (i).GetComponent<CardTemplate>();
			deckEditorLibraryCard.MasterDeckEditor = gameObject;
			libraryCardData.Add (deckEditorLibraryCard);

			Text[] cardDescriptions = card.transform.GetChild (0).GetChild (0).GetComponentsInChildren<Text>();
			cardDescriptions[0].text = PlayerCards.transform.GetChild(i).GetComponent<CardTemplate>().CardName;
			cardDescriptions[1].text = PlayerCards.transform.GetChild(i).GetComponent<CardTemplate>().ActionPointCost.ToString();
			cardDescriptions[2].text = PlayerCards.transform.GetChild(i).GetComponent<CardTemplate>().CardDescriptionTop;
			// Counts the cost icons shown so far, which sets the height of the manpower icon.
			int currentCosts = 0;
			if ((PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().GoldCost > 0) || (PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().GoldCostPerTarget > 0)) {
				GameObject goldIcon = card.transform.GetChild (0).GetChild (0).FindChild ("CardGoldCost").gameObject;
				goldIcon.transform.GetChild (0).gameObject.SetActive (true);
				if ((PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().GoldCost > 0) && (PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().GoldCostPerTarget > 0)) {
					// Both costs together show as e.g. "3 + 2X"; a per-target cost alone shows as
					// "2x".
					goldIcon.GetComponentInChildren<Text> ().text = PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().GoldCost.ToString () + " + " + PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().GoldCostPerTarget.ToString () + "X";
				} else if (PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().GoldCost > 0) {
					goldIcon.GetComponentInChildren<Text> ().text = PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().GoldCost.ToString ();
				} else if (PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().GoldCostPerTarget > 0) {
					goldIcon.GetComponentInChildren<Text> ().text = PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().GoldCostPerTarget.ToString () + "x";
				}
				currentCosts++;
			}
			if ((PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().ManpowerCost > 0) || (PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().ManpowerCostPerTarget > 0)) {
				GameObject mpIcon = card.transform.GetChild (0).GetChild (0).FindChild ("CardMPCost").gameObject;
				mpIcon.transform.GetChild (0).gameObject.SetActive (true);
				if ((PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().ManpowerCost > 0) && (PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().ManpowerCostPerTarget > 0)) {
					mpIcon.GetComponentInChildren<Text> ().text = PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().ManpowerCost.ToString () + " + " + PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().ManpowerCostPerTarget.ToString () + "X";
				} else if (PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().ManpowerCost > 0) {
					mpIcon.GetComponentInChildren<Text> ().text = PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().ManpowerCost.ToString ();
				} else if (PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().ManpowerCostPerTarget > 0) {
					mpIcon.GetComponentInChildren<Text> ().text = PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().ManpowerCostPerTarget.ToString () + "x";
				}
				// With no gold icon the manpower icon sits at y 26; with one it moves up 40 to y
				// 66, so the two don't overlap.
				mpIcon.transform.GetChild (0).localPosition = new Vector3 (42, 26 + (40 * currentCosts), 0);
				currentCosts++;
			}

			card.transform.GetChild (0).GetChild (0).GetComponentInChildren<Image> ().sprite = PlayerCards.transform.GetChild(i).GetComponent<CardTemplate>().CardImage;
			card.transform.GetChild (0).GetChild (0).FindChild ("Front").GetComponent<Image> ().color = PlayerCards.transform.GetChild(i).GetComponent<CardTemplate>().CardColor;
			// A deck count above the owned count is clamped in the working count only, e.g. 4 in
			// the deck with 3 owned sets the deck's TempNumberInDeck to 3.
			if (deckEditorLibraryCard.LinkedDeckCard.NumberInDeck > deckEditorLibraryCard.LinkedLibraryCard.NumberInDeck) {
				deckEditorLibraryCard.LinkedDeckCard.TempNumberInDeck = deckEditorLibraryCard.LinkedLibraryCard.NumberInDeck;
			}
			// The library working count, which at rest is the owned count, drops by the copies in
			// the deck and leaves the copies still free, e.g. 3 owned with 2 in the deck gives 1,
			// and the label then reads "1/3".
			PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().TempNumberInDeck = PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().TempNumberInDeck  - (CurrentDeck.transform.FindChild (card.name).GetComponent<CardTemplate>().TempNumberInDeck);

			// Cards the player owns no copies of are hidden.
			if (PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().NumberInDeck > 0) {
				card.transform.GetChild (0).GetChild (0).FindChild ("Quantity").GetComponent<Text> ().text = PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().TempNumberInDeck.ToString () + "/" + PlayerCards.transform.GetChild (i).GetComponent<CardTemplate> ().NumberInDeck;
			} else {
				card.SetActive (false);
			}

		}

		// The width is 211 units per column of two cards less one, and hidden entries count too.
		// The 0.1 makes a half round up, since Mathf.Round sends 2.5 to 2: five cards give
		// round(2.6) = 3 columns and 632 units, four give round(2.1) = 2 and 421.
		CivilianCardList.GetComponent<RectTransform> ().sizeDelta = new Vector2 (211 * Mathf.Round(CivilianCardList.transform.childCount/2.0f + 0.1f) - 1, 590);
		MilitaryCardList.GetComponent<RectTransform> ().sizeDelta = new Vector2 (211 * Mathf.Round(MilitaryCardList.transform.childCount/2.0f + 0.1f) - 1, 590);
		ConstructionCardList.GetComponent<RectTransform> ().sizeDelta = new Vector2 (211 * Mathf.Round(ConstructionCardList.transform.childCount/2.0f + 0.1f) - 1, 590);
		DiplomacyCardList.GetComponent<RectTransform> ().sizeDelta = new Vector2 (211 * Mathf.Round(DiplomacyCardList.transform.childCount/2.0f + 0.1f) - 1, 590);
	}
}
