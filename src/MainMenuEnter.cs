/*
 * Sets up the main menu when the scene starts. It turns off ambient occlusion on the world camera,
 * shows the title graphics, player windows and gold display, and hides the in-game menu and game
 * UI. It then counts library cards that have copies in a deck. Next it fetches account details to
 * count owned nations and to show or assign a display name. From inside that callback it fetches
 * player stats to fill the level and stats texts. Lookups wrapped in an if are skipped when the
 * object is missing; the unwrapped ones expect the object to exist.
 */
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UnityStandardAssets.ImageEffects;

public class MainMenuEnter : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        GameObject.Find("WorldCamera").GetComponent<ScreenSpaceAmbientOcclusion>().enabled = false;

        //Titlescreen Graphics
        if(GameObject.Find("MenuBackground"))
        {
            // The enclosing check skips objects missing from the scene; Find runs a second time
            // here to reach the component.
            GameObject.Find("MenuBackground").GetComponent<Image>().enabled = true;
        }
        if(GameObject.Find("ProdominusLogo"))
        {
            GameObject.Find("ProdominusLogo").GetComponent<Image>().enabled = true;
        }
        if(GameObject.Find("VersionText"))
        {
            GameObject.Find("VersionText").GetComponent<Text>().enabled = true;
        }
        if(GameObject.Find("Quests"))
        {
            GameObject.Find("Quests").transform.GetChild(1).gameObject.SetActive(true);
        }
        if(GameObject.Find("PlayerOverviewWindow"))
        {
            GameObject.Find("PlayerOverviewWindow").GetComponent<UIWindow>().Show();
        }
        if(GameObject.Find("GoldDisplay"))
        {
            GameObject.Find("GoldDisplay").transform.GetChild(0).gameObject.SetActive(true);
            // UpdateValue also refreshes the indicator linked as GoldIndicator2. It only counts if
            // GoldDisplay is active in the hierarchy when the response arrives.
            GameObject.Find("GoldDisplay").GetComponent<GoldIndicator>().UpdateValue();
        }
		// This lookup has no check. A scene without Game Menu throws here, and nothing below it
		// runs.
		GameObject.Find("Game Menu").GetComponent<UIWindow> ().Hide();
        if(GameObject.Find("GameUI"))
        {
            GameObject.Find("GameUI").GetComponent<Canvas>().enabled = false;
        }
        if(GameObject.Find("Main Menu"))
        {
            GameObject.Find("Main Menu").transform.GetChild(0).gameObject.SetActive(true);
        }

        GameObject LibraryObject = GameObject.Find("Player Library");
        int UniqueCardCount = 0;
        // Counts distinct cards, not copies: a card with NumberInDeck 3 adds 1. Every child of
        // Player Library must carry a CardTemplate.
        for(int i = 0; i < LibraryObject.transform.childCount; i++)
        {
            if(LibraryObject.transform.GetChild(i).GetComponent<CardTemplate>().NumberInDeck > 0)
            {
                UniqueCardCount++;
            }
        }

		// Both callbacks capture this counter. The stats are asked for once the account details
		// response has counted the nations, so the stats text shows them all.
		int numNations = 0;
        //Getting Nation Name
        new AccountDetailsRequest().Send((response) =>
        {
            if(!response.HasErrors)
            {
				// Each of the six nation goods present in VirtualGoods adds one, giving 0 to 6 for
				// the "/ 6" in the stats text.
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

                // A null or empty name is shown as New Player and also saved to the server; the
                // rename result is only logged.
                if(response.DisplayName == string.Empty || response.DisplayName == null)
                {
                    if(GameObject.Find("PlayerNationName"))
                    {
                        GameObject.Find("PlayerNationName").GetComponent<InputField>().text = "New Player";
                    }
                    //Set New Display Name
                    new ChangeUserDetailsRequest().SetDisplayName("New Player").Send((renameResponse) =>
                    {
                        if(!renameResponse.HasErrors)
                        {
                            Debug.Log("Player name changed successfully!");
                        }
                        else
                        {
                            Debug.Log("Error changing player name...");
                        }
                    });
                }
                else
                {
                    if(GameObject.Find("PlayerNationName"))
                    {
                        GameObject.Find("PlayerNationName").GetComponent<InputField>().text = response.DisplayName;
                    }
                }
            }
            else
            {
                Debug.Log("Error Retrieving Account Details...");
            }

            //Getting Player Stats
            new LogEventRequest().SetEventKey("LOAD_PLAYER_STATS").Send((statsResponse) =>
                {
                    // The stats request is sent even when the account request failed, and in that
                    // case the nations count stays 0.
                    if(!statsResponse.HasErrors)
                    {
                        Debug.Log("Received Player Data From GameSparks...");
                        string JsonString = statsResponse.ScriptData.ToString();
                        if(JsonString != null)
                        {
                            int PlayerSelectedNation = 0;
                            int playerCampaignStars = 0;

                            int playerLevel = (int)statsResponse.ScriptData.GetInt("playerLevel");
                            int playerEXP = (int)statsResponse.ScriptData.GetInt("playerEXP");
                            int playerGamesPlayed = (int)statsResponse.ScriptData.GetInt("playerGamesPlayed");
                            int playerGamesWon = (int)statsResponse.ScriptData.GetInt("playerGamesWon");
                            PlayerSelectedNation = (int)statsResponse.ScriptData.GetInt("playerSelectedNation");
                            playerCampaignStars = (int)statsResponse.ScriptData.GetInt("playerCampaignStars");

                            // Takes the first BuyNation among all loaded objects, inactive ones
                            // included, and selects the saved nation index on it.
                            Resources.FindObjectsOfTypeAll<BuyNation>()[0].SelectCurrentNation(PlayerSelectedNation);
                            GameObject.Find("PlayerLevel").GetComponentInChildren<Text>().text = playerLevel.ToString();
                            // The experience line always shows 2500 as its maximum. Cards uses the
                            // count taken before any request was sent.
                            GameObject.Find("PlayerStats").GetComponent<Text>().text = 
                                "Experience:" +
                                "\n\n " + playerEXP.ToString() + " / 2500\n" +
                                "\n\nCampaign Stars:\n\n" + playerCampaignStars.ToString() +
                                "\n\n\nWins:\n\n" + playerGamesWon.ToString() +
                                "\n\n\nCards:\n\n" + UniqueCardCount.ToString() +
                                "\n\n\nNations:\n\n" + numNations.ToString() + " / 6" +
                                "\n\n\n";
                        }
                    }
                    else
                    {
                        Debug.Log("Error Loading Player Data...");
                    }
                });
        });

        // This runs right after the account request is sent and does not wait for a response.
        Resources.FindObjectsOfTypeAll<BuyNation>()[0].InitBuyButtons();
	}
	
	// Update is called once per frame
	void Update ()
    {
	    
	}
}
