using UnityEngine;
using UnityEngine.Networking;
using GameSparks.Core;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class PlayerManager : MonoBehaviour {

    public Player ActivePlayer;
    public Player PlayerPrefab;
    public GameObject AllCards;
    public GameObject StartCards;

    public GameObject CameraObject;
    public GameObject InterfaceCameraObject;

    public GameObject MoneyIndicator;
    public GameObject MilitaryIndicator;
    public GameObject UnityIndicator;
    public GameObject AllBuildings;

    public GameObject AppControlPrefab;

    public GameObject VictoryScreen;
    public GameObject DefeatScreen;

    public GameObject GameUI;
    public GameObject InterfaceCamera;

    public List<Player> Players = new List<Player>();

    public List<int> FreeNations = new List<int>();

    GameObject AppController;



    // Use this for initialization
    void Start()
    {
        // These lookups use exact scene object names. GameObject.Find skips inactive objects, so
        // VictoryScreen and DefeatScreen must be active when Start runs or they stay null.
        CameraObject = GameObject.Find("WorldCamera");
        InterfaceCameraObject = GameObject.Find("InterfaceCamera");
        AllCards = GameObject.Find("Library");
        StartCards = GameObject.Find("Start Cards");
        MoneyIndicator = GameObject.Find("Money");
        MilitaryIndicator = GameObject.Find("MilitaryPower");
        UnityIndicator = GameObject.Find("NationalUnity");
        VictoryScreen = GameObject.Find("VictoryScreen");
        DefeatScreen = GameObject.Find("DefeatScreen");
        GameUI = GameObject.Find("GameUI");

        // Nations 0 to 5 start as free.
        for (int i = 0; i < 6; i++)
        {
            FreeNations.Add(i);
        }
    }


    // Update is called once per frame
    void Update()
    {
        // The host can start after this scene has (a campaign level or a hosted match started
        // from the lobby), so the controller is spawned once the host is up, and only once.
        if (NetworkServer.localClientActive && AppController == null)
        {
            AppController = Instantiate(AppControlPrefab);
            AppController.name = "ApplicationController";
            // AppControlPrefab needs a NetworkIdentity for Spawn to replicate it to clients.
            NetworkServer.Spawn(AppController);
        }
    }
}
