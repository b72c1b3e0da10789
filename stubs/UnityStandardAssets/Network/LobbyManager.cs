// Stand-in for the Network Lobby asset's LobbyManager (Unity networking not rebuilt): local lobby players, then
// a game player for each when the match starts.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace UnityStandardAssets.Network
{
    public class LobbyManager : NetworkManager
    {
        public float prematchCountdown = 5.0f;
        /// <summary>The player spawned for each lobby player when the match starts.</summary>
        public GameObject gamePlayerPrefab;
        /// <summary>The scene the match is played in; loaded at the start when set, else the match stays in the current scene.</summary>
        public string playScene = "";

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
            if (playScene != "")
            {
                SceneManager.LoadScene(playScene);
                // the new scene's objects start before the players join it
                yield return null;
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
