/*
 * Fills the progress bar with the active player's share of action points, e.g. 3 of 4 gives 0.75,
 * while a network client is active and a game is running.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActionPointsSlider : MonoBehaviour {

    public PlayerManager Players;
    public Globals Globals;

    void Start()
    {
        Globals = GameObject.Find("Globals").GetComponent<Globals>();
    }

    void Update()
    {
        if (UnityEngine.Networking.NetworkClient.active && Globals.GameRunning)
            GetComponent<UIProgressBar>().fillAmount = (float)Players.ActivePlayer.ActionPoints / Players.ActivePlayer.MaxActionPoints;
    }
}
