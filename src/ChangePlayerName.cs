/*
 * Sends the text of the InputField on this object to GameSparks as the player's display name when
 * SavePlayerName is called, and only logs the result.
 */
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class ChangePlayerName : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SavePlayerName() {

		new ChangeUserDetailsRequest()
			.SetDisplayName(gameObject.GetComponent<InputField>().text)
			.Send((response) => {
				if (!response.HasErrors)
				{
					Debug.Log("Player name changed successfully!");
				}
				else
				{
					Debug.Log("Error changing player name...");
				}
			});

	}


}
