/*
 * Shows video ads through Unity Ads, either plainly or with a gold reward granted through
 * GameSparks. ShowAd first asks GameSparks for the account's virtual goods and shows nothing if
 * the player owns at least one ADS_DISABLED good, while ShowAdWithReward skips that check. Both
 * paths start a coroutine that polls every frame until an ad is ready, then show it with a result
 * callback. Only the reward callback acts on the result: a Finished view buys AD_GOLD_PACK and
 * refreshes the gold indicator when that succeeds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using GameSparks.Api.Requests;

public class Ads : MonoBehaviour {

    /// <summary>
    /// Holds the GoldIndicator component that is refreshed after the reward pack is bought; it must
    /// be set, since the reward callback calls GetComponent on it.
    /// </summary>
    public GameObject GoldIndicator;

	// Use this for initialization
	void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    //Show an Ad
    public void ShowAd()
    {
        // The account lookup is asynchronous, so the decision to show an ad is made inside this
        // callback, after ShowAd has already returned.
        new AccountDetailsRequest().Send((response) => {
            if (!response.HasErrors)
            {

                // Defaults to zero when the good is missing, so an account that never bought ad
                // removal gets ads.
                int AdFreeAmount = 0;
                if (response.VirtualGoods.ContainsKey("ADS_DISABLED"))
                {
                    AdFreeAmount = (int)response.VirtualGoods.GetNumber("ADS_DISABLED");
                }

                if (AdFreeAmount >= 1) //No Ads
                {
                    Debug.Log("Ads disabled by purchase!");
                    return;
                }

                // Always true at this point, because the case of one or more was handled by the
                // early return above.
                if (AdFreeAmount < 1) //Show Ad
                {
                    StartCoroutine(WaitForAd());
                }
            }
            else
            {
                Debug.Log("Error Retrieving Account Details...");
            }
        });      
    }

    public void ShowAdWithReward()
    {   
      // No purchase check happens here, so rewarded ads still play for accounts that own
      // ADS_DISABLED.
      StartCoroutine(RewardWaitForAd());
    }


    private IEnumerator RewardWaitForAd()
    {
        Debug.Log("Waiting for ad to load...");

        // Yields one frame per check, so the coroutine waits with no time limit until an ad is
        // ready; it stops only if this GameObject is deactivated or destroyed.
        while (!Advertisement.IsReady())
            yield return null;

        ShowOptions options = new ShowOptions();
        options.resultCallback = RewardAdCallbackhandler;

        Debug.Log("Showing ad...");
        Advertisement.Show(null, options);
    }

    private IEnumerator WaitForAd()
    {
        Debug.Log("Waiting for ad to load...");

        while (!Advertisement.IsReady())
            yield return null;

        ShowOptions options = new ShowOptions();
        options.resultCallback = AdCallbackhandler;

        Debug.Log("Showing ad...");
        Advertisement.Show(null, options);
    }

    //Callback after ad is shown
    void AdCallbackhandler(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Ad Finished!");
                break;
            case ShowResult.Skipped:
                Debug.Log("Ad skipped. Son, I am dissapointed in you");
                break;
            case ShowResult.Failed:
                Debug.Log("I swear this has never happened to me before");
                break;
        }
    }

    //Callback after reward-ad is shown
    void RewardAdCallbackhandler(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Ad Finished. Rewarding player...");

                // Only a Finished view reaches this; the reward is granted as one GameSparks
                // virtual-good purchase of AD_GOLD_PACK with currency type 1, not by changing gold
                // locally.
                new BuyVirtualGoodsRequest().SetCurrencyType(1).SetQuantity(1).SetShortCode("AD_GOLD_PACK")
                .Send((response) => {
                    if (!response.HasErrors)
                    {
                        // The indicator is refreshed only after the server reports success; on an
                        // error only a log line is written.
                        GoldIndicator.GetComponent<GoldIndicator>().UpdateValue();
                        Debug.Log("Free Gold Given Successfully...");
                    }
                    else
                    {
                        Debug.Log("Error Giving Free Gold...");
                    }

                });

                break;
            case ShowResult.Skipped:
                Debug.Log("Ad skipped. Son, I am dissapointed in you");
                break;
            case ShowResult.Failed:
                Debug.Log("I swear this has never happened to me before");
                break;
        }
    }


}
