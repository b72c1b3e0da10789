using UnityEngine;
using UnityEngine.UI;

using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

using SimpleJSON;


public class DeckClick : MonoBehaviour {

	public GameObject LinkedDeck;
	public GameObject PlayerDeckLibrary;

	public GameObject MenuDeckPrefab;  		// Prefab for the deck to be added to the menu stuff
	public GameObject AllCards;				// Gameobject with all the cards under it
	public GameObject MenuDecks; 			// Gameobject with deck options in menu
	public GameObject GoldIndicator;

	public int DeckID = -1;

	private DeckEditor MasterDeckEditor;


	// Use this for initialization
	void Start () {
		// Finds the editor even while it is inactive; with no DeckEditor present, indexing [0]
		// throws.
		MasterDeckEditor = Resources.FindObjectsOfTypeAll<DeckEditor>()[0];
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ClickDeck() {
		MasterDeckEditor.CurrentDeck = LinkedDeck;
		MasterDeckEditor.DeckListObject = this.gameObject;

		MasterDeckEditor.DeckID = DeckID;
		MasterDeckEditor.DeckNameInput.text = LinkedDeck.name;

		MasterDeckEditor.Show();
	}


	public void AddDeck(){

		new BuyVirtualGoodsRequest()
			.SetCurrencyType(1)
			.SetQuantity(1)
			.SetShortCode("DECK_SLOT")
			.Send((buy_response) => {
			if(!buy_response.HasErrors){

				// Runs only after the purchase succeeds, so no deck is created for a failed buy.
				// The name uses the count before adding, so with 2 decks this one is "Deck 3".
				GameObject tDeck = new GameObject("Deck "+(PlayerDeckLibrary.transform.childCount+1));
				tDeck.AddComponent< CardDeck >();
				tDeck.transform.parent = PlayerDeckLibrary.transform;

				// Copy all the cards into this deck with 0 number
				for(int i=0; i<AllCards.transform.childCount; i++){
					GameObject CardInDeck = Instantiate(AllCards.transform.GetChild(i).gameObject);
					CardInDeck.name = AllCards.transform.GetChild(i).gameObject.name;
					// TempNumberInDeck mirrors NumberInDeck so the editor starts from the same
					// zero count.
					CardInDeck.GetComponent<CardTemplate>().NumberInDeck = 0;
					CardInDeck.GetComponent<CardTemplate>().TempNumberInDeck = CardInDeck.GetComponent<CardTemplate>().NumberInDeck;
					CardInDeck.transform.parent = tDeck.transform;
				}

				GameObject btnDeck = Instantiate(MenuDeckPrefab);
				btnDeck.transform.SetParent(MenuDecks.transform);
				btnDeck.transform.localScale = Vector3.one;	// For some reason Instantiate distortes the scales of the buttons?
				btnDeck.transform.localPosition = new Vector3(btnDeck.transform.localPosition.x, btnDeck.transform.localPosition.y, 0f);

				int DefaultCards = 0;

				Text[] btnTexts = btnDeck.transform.GetChild(0).GetChild(0).GetComponentsInChildren<Text>();

				btnTexts[0].text = tDeck.transform.name;
				btnTexts[1].text = DefaultCards.ToString();

				btnDeck.transform.GetChild(0).GetComponentInChildren<DeckClick>().LinkedDeck = tDeck;
				// Equals the new deck's index, because tDeck was parented into PlayerDeckLibrary
				// above; with three decks now present, the ID is 2.
				btnDeck.transform.GetChild(0).GetComponentInChildren<DeckClick>().DeckID = PlayerDeckLibrary.transform.childCount-1;

				// Width = 211 per column, height = 243 + 347
				this.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(211*Mathf.Round((PlayerDeckLibrary.transform.childCount+2)/(float)2+0.1f)-1,243+347);



				// Loads the stored decks first so that saving sends the whole library with the new
				// deck merged in, not the new deck alone.
				new LogEventRequest()
					.SetEventKey("LOAD_PLAYER_DECKS")
					.Send((GameSparks.Api.Responses.LogEventResponse response) => {
					if (!response.HasErrors) {

						Debug.Log("Received Player Data From GameSparks...");

						string tScriptData = response.ScriptData.ToString();
						if(tScriptData != null){
							string PlayerDeckData = response.ScriptData.GetString("playerDecks");

							// A value stored as an escaped JSON string is unescaped once before
							// parsing.
							if (PlayerDeckData.StartsWith("\""))
							{
								PlayerDeckData = JSON.Parse(PlayerDeckData).Value;
							}

							JSONClass PlayerDeckLibraryJSON = JSON.Parse(PlayerDeckData).AsObject;

							// This overwrites this component's own DeckID with the new deck's
							// index, so it must run after tDeck was added to the library.
							DeckID = PlayerDeckLibrary.transform.childCount-1;
							// The first deck (ID 0) is stored as start_deck
							string tDeckKey = "start_deck";
							if(DeckID > 0){
								tDeckKey = "deck" + DeckID.ToString();
							}

							// Default Attributes for deck
							PlayerDeckLibraryJSON["decks"][tDeckKey]["name"] = tDeck.name;
							PlayerDeckLibraryJSON["decks"][tDeckKey]["ai_only"] = new JSONData(false);

							// Copy cards to currently edited deck
							int i=0;
							// Every card is written, including those at zero copies, so the saved
							// deck lists the full card pool.
							for(int j=0; j < tDeck.transform.childCount; j++){
								PlayerDeckLibraryJSON["decks"][tDeckKey]["cards"][i]["name"] = new JSONData(tDeck.transform.GetChild(j).gameObject.name);
								PlayerDeckLibraryJSON["decks"][tDeckKey]["cards"][i]["count"] = new JSONData(tDeck.transform.GetChild(j).gameObject.GetComponent<CardTemplate>().NumberInDeck);
								i++;
							}

							// Store decks to GameSparks
							new LogEventRequest()
								.SetEventKey("SAVE_DECKS")
								.SetEventAttribute("PLAYER_DECKS",PlayerDeckLibraryJSON.ToString())
								.Send((GameSparks.Api.Responses.LogEventResponse saveResponse) => {
								if (!saveResponse.HasErrors){
									Debug.Log ("Deck data saved!");
								}
								else{
									Debug.Log("Error saving deck data!");
								}
							});
						}
					}
					else {
						Debug.Log ("Error Loading Player Data...");
					}
				});

				// Update the gold indicator to reflect the amount of gold spent
				GoldIndicator.GetComponent<GoldIndicator>().UpdateValue();

				Debug.Log("Deck Slot Bought Successfully...");
			}
			else{
				Debug.Log ("Error Buying Deck Slot...");
				return;
			}
		});
	}
}
