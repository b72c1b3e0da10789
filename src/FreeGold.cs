/*
 * Grants free gold in two ways: by showing a rewarded ad through an Ads component in the scene, or
 * by buying a gold pack through GameSparks and then refreshing the gold display.
 */
using UnityEngine.Advertisements;
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class FreeGold : MonoBehaviour {

    public GameObject GoldIndicator;


    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void GiveFreeGold()
    {
        FindObjectOfType<Ads>().ShowAdWithReward();
    }

    public void GiveFreeAlphaGold()
    {
        // Buys one of the pack using currency type 1; the reply comes back later in the callback.
        new BuyVirtualGoodsRequest()
        .SetCurrencyType(1)
        .SetQuantity(1)
        .SetShortCode("ALPHA_GOLD_PACK")
        .Send((response) => {
            if (!response.HasErrors)
            {
                // The displayed gold is refreshed only after the purchase succeeds.
                GoldIndicator.GetComponent<GoldIndicator>().UpdateValue();
                Debug.Log("Free Gold Given Successfully...");
            }
            else
            {
                Debug.Log("Error Giving Free Gold...");
            }
        });
    }
}
