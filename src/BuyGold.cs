using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;

/// <summary>
/// Placeholder shop part for buying gold; it defines no behaviour.
/// </summary>
public class BuyGold : MonoBehaviour {

    public GameObject GoldIndicator;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
