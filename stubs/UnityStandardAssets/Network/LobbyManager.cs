// Stand-in for the Network Lobby asset's LobbyManager (Unity networking not rebuilt): local lobby players, then
// a game player for each when the match starts, in the lobby's own scene (lobby and match share it here).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace UnityStandardAssets.Network
{
    public class LobbyManager : NetworkManager
    {
        public float prematchCountdown = 5.0f;
        /// <summary>The player spawned for each lobby player when the match starts.</summary>
        public GameObject gamePlayerPrefab;

        List<GameObject> lobbyPlayers = new List<GameObject>();

        protected override void OnServerAddPlayer()
        {
            GameObject lobbyPlayer = new GameObject("LobbyPlayer" + (lobbyPlayers.Count + 1));
            lobbyPlayer.transform.SetParent(transform);
            lobbyPlayers.Add(lobbyPlayer);
        }

        public void AddLocalPlayer()
        {
            if (NetworkServer.active)
            {
                OnServerAddPlayer();
            }
        }

        /// <summary>Starts the match after the countdown (at once when it is 0).</summary>
        public void OnLobbyServerPlayersReady()
        {
            StartCoroutine(StartMatch(prematchCountdown));
        }

        IEnumerator StartMatch(float countdown)
        {
            if (countdown > 0)
            {
                yield return new WaitForSeconds(countdown);
            }
            LobbyHook hook = GetComponent<LobbyHook>();
            foreach (GameObject lobbyPlayer in lobbyPlayers)
            {
                GameObject gamePlayer = SpawnLocalPlayer(gamePlayerPrefab);
                if (hook)
                {
                    hook.OnLobbyServerSceneLoadedForPlayer(this, lobbyPlayer, gamePlayer);
                }
            }
        }
    }
}
