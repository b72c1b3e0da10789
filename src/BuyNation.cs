/*
 * Runs the nation shop and nation picker of a menu. Purchases go to GameSparks as virtual goods,
 * the chosen nation is reported as a log event, and the main menu's stats panel is rebuilt from
 * server data. InitBuyButtons decides which nations show a buy button or a select button, based on
 * the account's owned goods. Each Buy method, on success, flips that nation's pair of buttons and
 * calls UpdateMainMenuDetails. Select methods copy the nation's flag sprites into a shared display
 * and record the index in SelectedNation, and every UI change made in a callback waits on the
 * server reply.
 */
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class BuyNation : MonoBehaviour {

	/// <summary>
	/// There is one buy button per nation, and each is paired with the select button of the same
	/// nation below. The code keeps the two buttons of a pair in opposite active states.
	/// </summary>
	public GameObject BuyGermanyButton;
	public GameObject BuyEnglandButton;
	public GameObject BuyFranceButton;
	public GameObject BuyItalyButton;
	public GameObject BuyRussiaButton;
	public GameObject BuyUSAButton;

	public GameObject SelectGermanyButton;
	public GameObject SelectEnglandButton;
	public GameObject SelectFranceButton;
	public GameObject SelectItalyButton;
	public GameObject SelectRussiaButton;
	public GameObject SelectUSAButton;

	/// <summary>
	/// NationFlag and NationFlagDetail are the shared display. The per-nation Flag and FlagDetail
	/// objects only supply sprites, and a detail object's own active state decides whether the
	/// display shows a detail at all.
	/// </summary>
	public GameObject NationTitle;
	public GameObject NationFlag;
	public GameObject NationFlagDetail;
	public GameObject GermanyFlag;
	public GameObject GermanyFlagDetail;
	public GameObject EnglandFlag;
	public GameObject EnglandFlagDetail;
	public GameObject FranceFlag;
	public GameObject FranceFlagDetail;
	public GameObject ItalyFlag;
	public GameObject ItalyFlagDetail;
	public GameObject RussiaFlag;
	public GameObject RussiaFlagDetail;
	public GameObject USAFlag;
	public GameObject USAFlagDetail;

	/// <summary>
	/// Holds the GoldIndicator component that is refreshed after each successful purchase.
	/// </summary>
	public GameObject GoldIndicator;
	/// <summary>
	/// Index of the last nation picked through a Select method, using the numbering of
	/// SelectCurrentNation. It is set before the server answers and is not reverted if the event
	/// fails.
	/// </summary>
	public int SelectedNation;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Maps an index to a Select method: 0 Germany, 1 France, 2 England, 3 Russia, 4 Italy, 5 USA,
	/// which differs from the field order (England before France). Any other value does nothing,
	/// leaving the display and SelectedNation unchanged. For example, 3 calls SelectRussia, which
	/// stores 3 again.
	/// </summary>
	public void SelectCurrentNation(int nSelectedNation) {
		if (nSelectedNation == 0) {
			SelectGermany();
		}
		else if (nSelectedNation == 1) {
			SelectFrance();
		}
		else if (nSelectedNation == 2) {
			SelectEngland();
		}
		else if (nSelectedNation == 3) {
			SelectRussia();
		}
		else if (nSelectedNation == 4) {
			SelectItaly();
		}
		else if (nSelectedNation == 5) {
			SelectUSA();
		}	
	}

	/// <summary>
	/// Germany is index 0. Every Select method repeats these steps with only the nation's objects
	/// and index changed, so a change to one should be made to all six.
	/// </summary>
	public void SelectGermany() {
		
		NationFlag.GetComponent<Image>().sprite = GermanyFlag.GetComponent<Image>().sprite;
		// activeSelf checks only the detail object's own flag, not its parents, so a detail under
		// an inactive parent still counts as shown here.
		if (GermanyFlagDetail.activeSelf) {
			NationFlagDetail.GetComponent<Image>().sprite = GermanyFlagDetail.GetComponent<Image>().sprite;
			NationFlagDetail.SetActive(true);
		} else {
			NationFlagDetail.SetActive(false);
		}
		SelectedNation = 0;

		// The event carries only the index. The reply is logged and never changes the UI, so a
		// failed send leaves the local choice in place.
		new LogEventRequest()
			.SetEventKey("SELECT_NATION")
			.SetEventAttribute("SELECTED_NATION", SelectedNation)
			.Send((response) => {
				if (!response.HasErrors)
				{
					Debug.Log("Nation selected!");	
				}
				else
				{
					Debug.Log("Error selecting nation!");
				}
			});

	}

	public void SelectEngland() {
		
		NationFlag.GetComponent<Image>().sprite = EnglandFlag.GetComponent<Image>().sprite;
		if (EnglandFlagDetail.activeSelf) {
			NationFlagDetail.GetComponent<Image>().sprite = EnglandFlagDetail.GetComponent<Image>().sprite;
			NationFlagDetail.SetActive(true);
		} else {
			NationFlagDetail.SetActive(false);
		}
		// England is index 2 here, matching SelectCurrentNation rather than the field order.
		SelectedNation = 2;
		new LogEventRequest()
			.SetEventKey("SELECT_NATION")
			.SetEventAttribute("SELECTED_NATION", SelectedNation)
			.Send((response) => {
				if (!response.HasErrors)
				{
					Debug.Log("Nation selected!");	
				}
				else
				{
					Debug.Log("Error selecting nation!");
				}
			});
	}

	public void SelectFrance() {
		
		NationFlag.GetComponent<Image>().sprite = FranceFlag.GetComponent<Image>().sprite;
		if (FranceFlagDetail.activeSelf) {
			NationFlagDetail.GetComponent<Image>().sprite = FranceFlagDetail.GetComponent<Image>().sprite;
			NationFlagDetail.SetActive(true);
		} else {
			NationFlagDetail.SetActive(false);
		}
		// France is index 1.
		SelectedNation = 1;
		new LogEventRequest()
			.SetEventKey("SELECT_NATION")
			.SetEventAttribute("SELECTED_NATION", SelectedNation)
			.Send((response) => {
				if (!response.HasErrors)
				{
					Debug.Log("Nation selected!");	
				}
				else
				{
					Debug.Log("Error selecting nation!");
				}
			});
	}

	public void SelectItaly() {
		
		NationFlag.GetComponent<Image>().sprite = ItalyFlag.GetComponent<Image>().sprite;
		if (ItalyFlagDetail.activeSelf) {
			NationFlagDetail.GetComponent<Image>().sprite = ItalyFlagDetail.GetComponent<Image>().sprite;
			NationFlagDetail.SetActive(true);
		} else {
			NationFlagDetail.SetActive(false);
		}
		// Italy is index 4.
		SelectedNation = 4;
		new LogEventRequest()
			.SetEventKey("SELECT_NATION")
			.SetEventAttribute("SELECTED_NATION", SelectedNation)
			.Send((response) => {
				if (!response.HasErrors)
				{
					Debug.Log("Nation selected!");	
				}
				else
				{
					Debug.Log("Error selecting nation!");
				}
			});

	}

	public void SelectRussia() {
		
		NationFlag.GetComponent<Image>().sprite = RussiaFlag.GetComponent<Image>().sprite;
		if (RussiaFlagDetail.activeSelf) {
			NationFlagDetail.GetComponent<Image>().sprite = RussiaFlagDetail.GetComponent<Image>().sprite;
			NationFlagDetail.SetActive(true);
		} else {
			NationFlagDetail.SetActive(false);
		}
		// Russia is index 3.
		SelectedNation = 3;
		new LogEventRequest()
			.SetEventKey("SELECT_NATION")
			.SetEventAttribute("SELECTED_NATION", SelectedNation)
			.Send((response) => {
				if (!response.HasErrors)
				{
					Debug.Log("Nation selected!");	
				}
				else
				{
					Debug.Log("Error selecting nation!");
				}
			});
	}

	public void SelectUSA() {
		
		NationFlag.GetComponent<Image>().sprite = USAFlag.GetComponent<Image>().sprite;
		if (USAFlagDetail.activeSelf) {
			NationFlagDetail.GetComponent<Image>().sprite = USAFlagDetail.GetComponent<Image>().sprite;
			NationFlagDetail.SetActive(true);
		} else {
			NationFlagDetail.SetActive(false);
		}
		// USA is index 5.
		SelectedNation = 5;
		new LogEventRequest()
			.SetEventKey("SELECT_NATION")
			.SetEventAttribute("SELECTED_NATION", SelectedNation)
			.Send((response) => {
				if (!response.HasErrors)
				{
					Debug.Log("Nation selected!");	
				}
				else
				{
					Debug.Log("Error selecting nation!");
				}
			});

	}

	/// <summary>
	/// Buys one NATION_GERMANY good with currency type 1, and the server decides the price and
	/// whether the balance covers it. The other Buy methods repeat these steps with their own short
	/// code and buttons.
	/// </summary>
	public void BuyGermany() {

		new GameSparks.Api.Requests.BuyVirtualGoodsRequest()
			.SetCurrencyType(1)
			.SetQuantity(1)
			.SetShortCode("NATION_GERMANY")
			.Send((response) => {
				// Only on success are the buttons swapped, the gold display refreshed and the main
				// menu stats rebuilt, which sends two more requests. On error the buy button stays
				// active so the player can retry.
				if (!response.HasErrors)
				{
					BuyGermanyButton.SetActive(false);
					SelectGermanyButton.SetActive(true);
					GoldIndicator.GetComponent<GoldIndicator>().UpdateValue();
					UpdateMainMenuDetails();
					Debug.Log("Germany Bought Successfully...");
				}
				else
				{
					Debug.Log("Error Buying Germany...");
				}
			});

	}

	public void BuyEngland() {
		
		new GameSparks.Api.Requests.BuyVirtualGoodsRequest()
			.SetCurrencyType(1)
			.SetQuantity(1)
			.SetShortCode("NATION_ENGLAND")
			.Send((response) => {
				if (!response.HasErrors)
				{
					BuyEnglandButton.SetActive(false);
					SelectEnglandButton.SetActive(true);
					GoldIndicator.GetComponent<GoldIndicator>().UpdateValue();
					UpdateMainMenuDetails();
					Debug.Log("England Bought Successfully...");
				}
				else
				{
					Debug.Log("Error Buying England...");
				}
			});

	}

	public void BuyFrance() {
		
		new GameSparks.Api.Requests.BuyVirtualGoodsRequest()
			.SetCurrencyType(1)
			.SetQuantity(1)
			.SetShortCode("NATION_FRANCE")
			.Send((response) => {
				if (!response.HasErrors)
				{
					BuyFranceButton.SetActive(false);
					SelectFranceButton.SetActive(true);
					GoldIndicator.GetComponent<GoldIndicator>().UpdateValue();
					UpdateMainMenuDetails();
					Debug.Log("France Bought Successfully...");
				}
				else
				{
					Debug.Log("Error Buying France...");
				}
			});

	}

	public void BuyItaly() {
		
		new GameSparks.Api.Requests.BuyVirtualGoodsRequest()
			.SetCurrencyType(1)
			.SetQuantity(1)
			.SetShortCode("NATION_ITALY")
			.Send((response) => {
				if (!response.HasErrors)
				{
					BuyItalyButton.SetActive(false);
					SelectItalyButton.SetActive(true);
					GoldIndicator.GetComponent<GoldIndicator>().UpdateValue();
					UpdateMainMenuDetails();
					Debug.Log("Italy Bought Successfully...");
				}
				else
				{
					Debug.Log("Error Buying Italy...");
				}
			});

	}

	public void BuyRussia() {
		
		new GameSparks.Api.Requests.BuyVirtualGoodsRequest()
			.SetCurrencyType(1)
			.SetQuantity(1)
			.SetShortCode("NATION_RUSSIA")
			.Send((response) => {
				if (!response.HasErrors)
				{
					BuyRussiaButton.SetActive(false);
					SelectRussiaButton.SetActive(true);
					GoldIndicator.GetComponent<GoldIndicator>().UpdateValue();
					UpdateMainMenuDetails();
					Debug.Log("Russia Bought Successfully...");
				}
				else
				{
					Debug.Log("Error Buying Russia...");
				}
			});

	}

	public void BuyUSA() {

		new GameSparks.Api.Requests.BuyVirtualGoodsRequest()
			.SetCurrencyType(1)
			.SetQuantity(1)
			.SetShortCode("NATION_USA")
			.Send((response) => {
				if (!response.HasErrors)
				{
					BuyUSAButton.SetActive(false);
					SelectUSAButton.SetActive(true);
					GoldIndicator.GetComponent<GoldIndicator>().UpdateValue();
					UpdateMainMenuDetails();
					Debug.Log("USA Bought Successfully...");
				}
				else
				{
					Debug.Log("Error Buying USA...");
				}
			});

	} 
	
	/// <summary>
	/// Resets the buy and select buttons from the account's virtual goods. Until the reply arrives,
	/// every nation shows as unbought.
	/// </summary>
	public void InitBuyButtons() {

		//Set to on by default
		BuyGermanyButton.SetActive(true);
		BuyEnglandButton.SetActive(true);
		BuyFranceButton.SetActive(true);
		BuyItalyButton.SetActive(true);
		BuyRussiaButton.SetActive(true);
		BuyUSAButton.SetActive(true);

		// A nation's buy button stays on when its key is absent or its count is below 1. For
		// example, NATION_FRANCE at 0 keeps the France buy button shown, while 1 hides it and,
		// below, shows the France select button.
		new AccountDetailsRequest().Send((response) => {  
			if (!response.HasErrors)
			{
				if (response.VirtualGoods.ContainsKey("NATION_GERMANY")) {
					BuyGermanyButton.SetActive(response.VirtualGoods.GetNumber("NATION_GERMANY") < 1 );
				}
				
				if (response.VirtualGoods.ContainsKey("NATION_ENGLAND")) {
					BuyEnglandButton.SetActive(response.VirtualGoods.GetNumber("NATION_ENGLAND") < 1 );
				}
					
				if (response.VirtualGoods.ContainsKey("NATION_FRANCE")) {
					BuyFranceButton.SetActive(response.VirtualGoods.GetNumber("NATION_FRANCE") < 1 );
				}
					
				if (response.VirtualGoods.ContainsKey("NATION_ITALY")) {
					BuyItalyButton.SetActive(response.VirtualGoods.GetNumber("NATION_ITALY") < 1 );
				}
					
				if (response.VirtualGoods.ContainsKey("NATION_RUSSIA")) {
					BuyRussiaButton.SetActive(response.VirtualGoods.GetNumber("NATION_RUSSIA") < 1 );
				}
					
				if (response.VirtualGoods.ContainsKey("NATION_USA")) {
					BuyUSAButton.SetActive(response.VirtualGoods.GetNumber("NATION_USA") < 1 );
				}
				
				// Select buttons mirror the buy buttons just set, so each nation shows exactly one
				// of the two.
				SelectGermanyButton.SetActive(!BuyGermanyButton.activeSelf);
				SelectEnglandButton.SetActive(!BuyEnglandButton.activeSelf);
				SelectFranceButton.SetActive(!BuyFranceButton.activeSelf);
				SelectItalyButton.SetActive(!BuyItalyButton.activeSelf);
				SelectRussiaButton.SetActive(!BuyRussiaButton.activeSelf);
				SelectUSAButton.SetActive(!BuyUSAButton.activeSelf);
			}
			else
			{
				// On error every buy button stays on and every select button stays off.
				Debug.Log("Error Retrieving Account Details...");
			}
		});

		// Unless the callback has already run, every buy button is still active here, so these
		// lines hide every select button until the reply.
		SelectGermanyButton.SetActive(!BuyGermanyButton.activeSelf);
		SelectEnglandButton.SetActive(!BuyEnglandButton.activeSelf);
		SelectFranceButton.SetActive(!BuyFranceButton.activeSelf);
		SelectItalyButton.SetActive(!BuyItalyButton.activeSelf);
		SelectRussiaButton.SetActive(!BuyRussiaButton.activeSelf);
		SelectUSAButton.SetActive(!BuyUSAButton.activeSelf);

	}

	/// <summary>
	/// Rebuilds the PlayerLevel and PlayerStats texts from three sources: the local card library,
	/// the account's owned nations and a LOAD_PLAYER_STATS script event. The requests are nested,
	/// so the stats event is sent only after the account reply, whatever its outcome.
	/// </summary>
	public void UpdateMainMenuDetails() {

		// Needs a scene object named Player Library whose children each carry a CardTemplate.
		GameObject playerLibrary = GameObject.Find("Player Library");
		int UniqueCardCount = 0;
		// Counts distinct cards with NumberInDeck above 0, not total copies: children at 2, 0 and
		// 1 give 2.
		for (int i = 0; i < playerLibrary.transform.childCount; i++) {  
			if (playerLibrary.transform.GetChild(i).GetComponent<CardTemplate>().NumberInDeck > 0) {
				UniqueCardCount++;
			}
        }

		int numNations = 0;

		// numNations is captured by the callbacks, so its count is only filled in inside them.
		new AccountDetailsRequest().Send((response) => {  
			if (!response.HasErrors)
			{
				// The presence of a key is counted, not its number, so a nation listed with count
				// 0 still adds one.
				if (response.VirtualGoods.ContainsKey("NATION_GERMANY")) {
					numNations++;
				}
				if (response.VirtualGoods.ContainsKey("NATION_ENGLAND")) {
					numNations++;
				}
				if (response.VirtualGoods.ContainsKey("NATION_FRANCE")) {
					numNations++;
				}
				if (response.VirtualGoods.ContainsKey("NATION_ITALY")) {
					numNations++;
				}
				if (response.VirtualGoods.ContainsKey("NATION_RUSSIA")) {
					numNations++;
				}
				if (response.VirtualGoods.ContainsKey("NATION_USA")) {
					numNations++;
				}
			}
			else
			{
				// The stats are still requested after this error, so the panel then shows Nations
				// 0 / 6.
				Debug.Log("Error Retrieving Account Details...");
			}

			// The stats are asked for once the nations are counted, so that their text shows them.
			new LogEventRequest()
				.SetEventKey("LOAD_PLAYER_STATS")
				.Send((statsResponse) => {

					if (!statsResponse.HasErrors)
					{   
						Debug.Log("Received Player Data From GameSparks...");
						string stats = statsResponse.ScriptData.ToString();
						if (stats != null) 
						{
							int playerCampaignStars = 0;
							// Each .Value needs the script data to hold that key as an integer.
							int playerLevel = statsResponse.ScriptData.GetInt("playerLevel").Value;
							int playerEXP = statsResponse.ScriptData.GetInt("playerEXP").Value;
							int playerGamesPlayed = statsResponse.ScriptData.GetInt("playerGamesPlayed").Value;
							int playerGamesWon = statsResponse.ScriptData.GetInt("playerGamesWon").Value;
							playerCampaignStars = statsResponse.ScriptData.GetInt("playerCampaignStars").Value;

							// PlayerLevel's text is found in its children, while PlayerStats' text
							// sits on the object itself.
							GameObject.Find("PlayerLevel").GetComponentInChildren<Text>().text = playerLevel.ToString();
								
							// Experience is shown against a fixed 2500 and nations against a fixed
							// 6. With Germany and USA owned and two cards in the deck, the panel
							// reads Cards 2 and Nations 2 / 6.
							GameObject.Find("PlayerStats").GetComponent<Text>().text = "Experience:\n\n " + playerEXP.ToString() + " / 2500" +
															"\n\n\nCampaign Stars:\n\n" + playerCampaignStars.ToString() + 
															"\n\n\nWins:\n\n" + playerGamesWon.ToString() + 
															"\n\n\nCards:\n\n" + UniqueCardCount.ToString() + 
															"\n\n\nNations:\n\n" + numNations.ToString() + " / 6\n\n\n";
						}
					}
					else
					{
						Debug.Log("Error Loading Player Data...");
					}
				});
		});

	}

}
