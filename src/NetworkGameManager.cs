using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using UnityEngine.SceneManagement;


public class NetworkGameManager : NetworkManager
{
    public GameObject GamePrefab;
    public GameObject WorldPrefab;
    public GameObject PlayerPrefab;

    NetworkClient myClient;

    // Use this for initialization
    void Start()
    {
        
    }

    public void StartMasterServer()
    {
        StartHost();

        // StartHost can fail, for example when the port is taken, so the AI players are only
        // created when the server actually came up.
        if (NetworkServer.active)
        {
            GameObject AIPlayer;

            // create ai
            AIPlayer = Instantiate(PlayerPrefab);
            NetworkServer.Spawn(AIPlayer);
            // The flag is set after Spawn, so it reaches clients as a later state update rather
            // than in the spawn message.
            AIPlayer.GetComponent<Player>().NetworkIsAI = true;
            AIPlayer = Instantiate(PlayerPrefab);
            NetworkServer.Spawn(AIPlayer);
            AIPlayer.GetComponent<Player>().NetworkIsAI = true;
            AIPlayer = Instantiate(PlayerPrefab);
            NetworkServer.Spawn(AIPlayer);
            AIPlayer.GetComponent<Player>().NetworkIsAI = true;

            Globals Globals = FindObjectOfType<Globals>();
            // Recording the host here stops SetupGame from starting a second host.
            Globals.IsHost = true;
        }

    }



    public void StartGame()
    {
        StartCoroutine(SetupGame());
    }

    IEnumerator SetupGame()
    {
        Globals Globals = FindObjectOfType<Globals>();
        if (!Globals.IsHost)
        {

            // did not host themselves
            StartMasterServer();
            
            
        }
        // A fixed one second pause gives the freshly spawned objects time to reach clients before
        // the world RPC is sent.
        yield return new WaitForSeconds(1);


        // Every client builds the world from the same seed, so all players get an identical map.
        // ApplicationControl has usually built it by now, and then this call finds it ready.
        GameObject.Find("World").GetComponent<World>().CallRpcClientGenerateWorld(FindObjectOfType<ApplicationControl>().Seed);
        
    }


    public void JoinMasterServer()
    {
        // Joining only ever targets this machine on the default port 7777.
        networkAddress = "127.0.0.1";
        networkPort = 7777;
        StartClient();
    }

    // Update is called once per frame
    void Update()
    {	
    }
}
