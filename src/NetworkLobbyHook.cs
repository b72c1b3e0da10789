using UnityEngine;
using UnityStandardAssets.Network;
using UnityEngine.Networking;

// This script is an example of customizing the results of a Lobby Manager SceneLoading operation.
// It is passed the LoadingPlayer (the lobby player) and the GamePlayer (the one spawned by the game,
// which may be this same object).
//
// Attach this class to a parent object for the Lobby Manager object and the Room Player object in the Lobby Scene.
public class NetworkLobbyHook : LobbyHook
{
	/// <summary>
	/// Runs on the server once for each player whose game scene has loaded, so the message can
	/// appear several times per match.
	/// </summary>
	public override void OnLobbyServerSceneLoadedForPlayer(NetworkManager manager, GameObject lobbyPlayer, GameObject gamePlayer)
	{
        

        Debug.Log("Game loaded");
	}
}
