// Stand-in for UNET's NetworkManager (engine not available here): starts the host in this process or connects a client.
namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public GameObject playerPrefab;
        public NetworkClient client;
        /// <summary>The inspector's "Dont Destroy On Load": the manager outlives scene loads.</summary>
        public bool dontDestroyOnLoad = true;

        void Awake()
        {
            // Like Unity's, a manager kept across scene loads makes the copy a reloaded scene brings unused. Unlike
            // Unity, managers of different types (LobbyManager, NetworkGameManager) may sit side by side.
            if (!dontDestroyOnLoad)
            {
                return;
            }
            foreach (NetworkManager other in FindObjectsOfType<NetworkManager>())
            {
                if (other != this && other.GetType() == GetType())
                {
                    Debug.Log("Multiple NetworkManagers detected in the scene. Only one NetworkManager can exist at a time. The duplicate NetworkManager will not be used.");
                    Destroy(gameObject);
                    return;
                }
            }
            DontDestroyOnLoad(gameObject);
        }

        void OnDestroy()
        {
            if (client != null)
            {
                StopHost();
            }
        }

        /// <summary>Server and local client in this process; returns null when the port cannot be opened.</summary>
        public virtual NetworkClient StartHost()
        {
            if (!NetworkServer.Listen(networkPort))
            {
                return null;
            }
            NetworkServer.localClientActive = true;
            NetworkClient.active = true;
            client = new NetworkClient();
            OnServerAddPlayer();
            return client;
        }

        public NetworkClient StartClient()
        {
            client = new NetworkClient();
            client.Connect(networkAddress, networkPort);
            return client;
        }

        public void StopHost()
        {
            NetworkServer.Shutdown();
            NetworkClient.active = false;
            if (client != null)
            {
                client.Disconnect();
                client = null;
            }
        }

        /// <summary>Adds a player for this process's client: the host's own when the host starts.</summary>
        protected virtual void OnServerAddPlayer()
        {
            if (playerPrefab == null)
            {
                Debug.Log("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object.");
                return;
            }
            SpawnLocalPlayer(playerPrefab);
        }

        /// <summary>A player object owned by this process: every NetworkBehaviour on it is the local player's.</summary>
        protected static GameObject SpawnLocalPlayer(GameObject prefab)
        {
            GameObject player = Instantiate(prefab);
            foreach (NetworkBehaviour behaviour in player.GetComponentsInChildren<NetworkBehaviour>(true))
            {
                behaviour.isLocalPlayer = true;
            }
            NetworkServer.Spawn(player);
            return player;
        }
    }
}
