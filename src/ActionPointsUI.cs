/*
 * Shows the active player's action points as text such as "3/5", and skips frames while no player
 * is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActionPointsUI : MonoBehaviour {

    public PlayerManager Players;

	void Start () {
	
	}
	
	// Update is called once per frame
    void Update()
    {
        if (Players.ActivePlayer != null)
            GetComponent<Text>().text = Players.ActivePlayer.ActionPoints + "/" + Players.ActivePlayer.MaxActionPoints;
    }
}
