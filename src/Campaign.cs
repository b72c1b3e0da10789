/*
 * Builds the campaign level-select list from player progress stored on GameSparks, and starts the
 * chosen level as a locally hosted lobby match. LoadCampaign fetches the saved progress, turns it
 * into a list of per-level values and appends one open level. It writes the data back with
 * SAVE_CAMPAIGN, and only after that save succeeds does it create or update one Toggle child per
 * level, named "Level" plus its 1-based number. StartLevel reads that name back from the active
 * toggle, so the naming scheme ties the two methods together. StartGameLevel then hosts, sets
 * values on the Globals object and adds local players before starting the match.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameSparks.Core;
using SimpleJSON;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Campaign : MonoBehaviour {

	public GameObject LevelPrefab;
	public GameObject LevelLocked;
	public GameObject CampaignWindow;
	public GameObject LobbyWindow;
	public UnityStandardAssets.Network.LobbyManager lobbyManager;

	// Use this for initialization
	void Start () {

	}

	void Update()
	{

	}

	public void LoadCampaign()
	{
		// Both callbacks share this list. Index i holds the progress of level i+1: 0 marks the
		// open, unplayed level and higher values count stars earned.
		List<int> LevelsCompleted = new List<int>();
		new GameSparks.Api.Requests.LogEventRequest()
			.SetEventKey("LOAD_PLAYER_CAMPAIGN")
			.Send((response) => 
				{
					if (!response.HasErrors)
					{
						Debug.Log("Received Player Data From GameSparks...");
						string CampaignData = response.ScriptData.GetString("playerCampaignLevels");
						// Without a playerCampaignLevels string, nothing is saved and no level
						// buttons are created.
						if(CampaignData != null)
						{
							JSONClass SavedCampaignLevels = new JSONClass();
							string tString = response.ScriptData.GetString("playerCampaignLevels");
							Debug.Log(tString);
							if (tString != null)
							{
								// Removes backslashes and the surrounding quotes so that a value
								// stored as an escaped JSON string parses as an object; any
								// backslash inside the data is removed too.
								tString = tString.Replace("\\", string.Empty);
								tString = tString.TrimStart('\"');
								tString = tString.TrimEnd('\"');
								if(tString.Length > 0)
								{
									SavedCampaignLevels = JSON.Parse(tString).AsObject;

									// Keys are read as "1", "2", … up to the object's count, so
									// saved levels must be numbered consecutively from 1.
									for(int i = 0; i < SavedCampaignLevels.Count; i++)
									{
										LevelsCompleted.Add(SavedCampaignLevels[(i+1).ToString()]["progress"].AsInt);
									}
								}
							}
							// An empty save starts the player at level 1 with progress 0, also
							// written into SavedCampaignLevels so the save stores it. If the last
							// level has progress, e.g. [3,1], a 0 is appended, giving [3,1,0], so
							// the next level shows as open; that extra entry goes into the list
							// only, not the saved JSON.
							if(LevelsCompleted.Count == 0)
							{
								SavedCampaignLevels["1"]["progress"] = new JSONData(0);
								LevelsCompleted.Add(0);
							}
							else if(LevelsCompleted[LevelsCompleted.Count-1] != 0)
							{
								LevelsCompleted.Add(0);
							}

							// Buttons are built only inside this save callback, so a failed save
							// leaves the list untouched.
							new GameSparks.Api.Requests.LogEventRequest()
								.SetEventKey("SAVE_CAMPAIGN")
								.SetEventAttribute("CAMPAIGN_LEVELS", SavedCampaignLevels.ToString())
								.Send((saveResponse) => 
									{
										if (!saveResponse.HasErrors)
										{
											Debug.Log("Campaign data saved!");
											for(int i = 0; i < LevelsCompleted.Count; i++)
											{
												int progress = LevelsCompleted[i];
												// A negative value ends the loop, hiding that level
												// and every later one.
												if(progress < 0)
												{
													break;
												}
												GameObject lev = null;
												// Existing children are found by name and reused, so
												// calling LoadCampaign again updates the buttons
												// instead of duplicating them.
												if(transform.FindChild("Level" + (i+1)))
												{
													lev = transform.FindChild("Level" + (i+1)).gameObject;
												}
												if(!lev)
												{
													lev = Instantiate(LevelPrefab);
													lev.transform.SetParent(transform);
													lev.transform.localPosition = Vector3.zero;
													lev.transform.localScale = Vector3.one;
													lev.name = "Level" + (i+1).ToString();
													lev.transform.FindChild("Text").GetComponent<Text>().text = (i+1).ToString();
													lev.GetComponent<Toggle>().group = gameObject.GetComponent<ToggleGroup>();
												}
												// Progress 0 shows only Active; 1 shows Unfinished
												// and StarClear; 2 adds StarExtra1; 3 or more also
												// adds StarExtra2.
												if(progress == 0)
												{
													lev.transform.FindChild("Stars").FindChild("Active").gameObject.SetActive(true);
													lev.transform.FindChild("Stars").FindChild("Unfinished").gameObject.SetActive(false);
													lev.transform.FindChild("Stars").FindChild("StarClear").gameObject.SetActive(false);
													lev.transform.FindChild("Stars").FindChild("StarExtra1").gameObject.SetActive(false);
													lev.transform.FindChild("Stars").FindChild("StarExtra2").gameObject.SetActive(false);
												}
												else
												{
													lev.transform.FindChild("Stars").FindChild("Active").gameObject.SetActive(false);
													lev.transform.FindChild("Stars").FindChild("Unfinished").gameObject.SetActive(true);
													lev.transform.FindChild("Stars").FindChild("StarClear").gameObject.SetActive(true);
													lev.transform.FindChild("Stars").FindChild("StarExtra1").gameObject.SetActive(false);
													lev.transform.FindChild("Stars").FindChild("StarExtra2").gameObject.SetActive(false);
													if(progress > 1)
													{
														lev.transform.FindChild("Stars").FindChild("StarExtra1").gameObject.SetActive(true);
													}
													if(progress > 2)
													{
														lev.transform.FindChild("Stars").FindChild("StarExtra2").gameObject.SetActive(true);
													}
												}
												// Select runs on each button in turn, so the last
												// one processed ends up selected.
												lev.GetComponent<Toggle>().Select();
											}
											// An index past the last child puts LevelLocked after
											// all the level buttons.
											LevelLocked.transform.SetSiblingIndex(LevelsCompleted.Count + 10);
										}
										else
										{
											Debug.Log("Error saving campaign data!");
										}
									}
								);
						}
					}
					else
					{
						Debug.Log("Error Loading Campaign Data...");
					}
				}
			);
	}

	public void StartLevel()
	{
		// Takes the first active toggle of the group and reads the digits after the five-letter
		// "Level" prefix, e.g. "Level12" gives 12.
		IEnumerator<Toggle> toggles = gameObject.GetComponent<ToggleGroup>().ActiveToggles().GetEnumerator();
		toggles.MoveNext();
		Toggle selected = toggles.Current;
		int levelnum = System.Int32.Parse(selected.name.Substring(5));

		Debug.Log(levelnum + "");
		StartCoroutine(StartGameLevel(levelnum));
	}

	IEnumerator StartGameLevel(int LevelNum)
	{
		Debug.Log("Host Started");
		lobbyManager.StartHost();
		// Short waits let the host start and the players register before the next step runs.
		yield return new WaitForSeconds(0.01f);
		Debug.Log("Player Added");
		// The player count cycles 1, 2, 3 with the level: level 5 gives ((5-1)%3)+1 = 2, so
		// DifficultyMod is 1.02² = 1.0404.
		int NumPlayers = ((LevelNum-1)%3)+1;
		float DifficultyMod = Mathf.Pow(1.02f,NumPlayers);
		GameObject.Find("Globals").GetComponent<Globals>().DifficultyMod = DifficultyMod;
		// Level 3 gives seed 1000 + 3*1000 = 4000; CampaignLevelNum is stored 0-based.
		GameObject.Find("Globals").GetComponent<Globals>().CampaignSeed = 1000 + (LevelNum * 1000);
		GameObject.Find("Globals").GetComponent<Globals>().CampaignLevelNum = LevelNum-1;
		GameObject.Find("Globals").GetComponent<Globals>().TotalAP = 0;

		for(int i = 0; i < NumPlayers; i++)
		{
			lobbyManager.AddLocalPlayer();
		}
		yield return new WaitForSeconds(0.01f);
		Debug.Log("Start Game");
		// The countdown is zero only around the OnLobbyServerPlayersReady call and is set to 3
		// seconds afterwards.
		lobbyManager.prematchCountdown = 0f;
		lobbyManager.OnLobbyServerPlayersReady();
		LobbyWindow.SetActive(false);
		lobbyManager.prematchCountdown = 3f;
		CampaignWindow.SetActive(false);

	}

}
