/*
 * Holds match-wide settings that other components read, such as whether a game is running.
 * ResetDifficulty returns the difficulty, the campaign fields and TotalAP to their initial values
 * (1.0, -1, -1, 0).
 */
using UnityEngine;
using System.Collections.Generic;


public class Globals : MonoBehaviour {

	public bool GameRunning = false;
	public bool IsHost;

	public GameObject CrystalResource;
	public GameObject CrystalResourceCard;
	public int TotalAP = 0;

	public List<GameObject> Wonders;
	
	public float DifficultyMod = 1.0f;
	public int CampaignSeed = -1;
	public int CampaignLevelNum = -1;

	void Start () {		
	}

	void Update () {
	}

	public void ResetDifficulty()
	{
		DifficultyMod = 1.0f;
		CampaignSeed = -1;
		CampaignLevelNum = -1;
		TotalAP = 0;
	}
}
