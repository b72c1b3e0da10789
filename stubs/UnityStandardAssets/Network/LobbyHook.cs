// Stand-in for the Network Lobby asset's LobbyHook: the LobbyManager calls it on its own object for each game player.
using UnityEngine;
using UnityEngine.Networking;

namespace UnityStandardAssets.Network
{
    public abstract class LobbyHook : MonoBehaviour
    {
        public abstract void OnLobbyServerSceneLoadedForPlayer(NetworkManager manager, GameObject lobbyPlayer, GameObject gamePlayer);
    }
}
