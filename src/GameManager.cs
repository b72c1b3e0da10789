using UnityEngine;

/// <summary>
/// The match tick: while the game runs, each player's IncomeTimer counts up and every full
/// ActionPointPeriod gives that player one action point, up to MaxActionPoints. An AI player's
/// period is divided by its DifficultyMod. Points given to the active player count into TotalAP.
/// </summary>
public class GameManager : MonoBehaviour {

    public float ActionPointPeriod = 10.0f;

    Globals Globals;
    PlayerManager PlayerList;

    void Start()
    {
        Globals = GameObject.Find("Globals").GetComponent<Globals>();
        PlayerList = GameObject.Find("PlayerManager").GetComponent<PlayerManager>();
    }

    void Update()
    {
        if (!Globals.GameRunning)
        {
            return;
        }

        foreach (Player tPlayer in PlayerList.Players)
        {
            float tPeriod = tPlayer.IsAI ? ActionPointPeriod / tPlayer.DifficultyMod : ActionPointPeriod;
            tPlayer.IncomeTimer += Time.deltaTime;
            while (tPlayer.IncomeTimer >= tPeriod)
            {
                tPlayer.IncomeTimer -= tPeriod;
                if (tPlayer.ActionPoints < tPlayer.MaxActionPoints)
                {
                    tPlayer.NetworkActionPoints = tPlayer.ActionPoints + 1;
                    if (tPlayer == PlayerList.ActivePlayer)
                    {
                        Globals.TotalAP++;
                    }
                }
            }
        }
    }
}
