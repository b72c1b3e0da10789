/*
 * Drives match start-up through a synced phase number and shares a synced map seed. Reset sets
 * phase 0 and a seed, then waits for the local player, after which the server requests world
 * generation. Update and the coroutines then move the phase from 1 to 2, 5, 6 and 7, with
 * WaitForClients waiting on each player's finished-loading flag, which Update reports once the
 * world is Ready. Phase 5 hides the menu UI and wires the player list into the in-game widgets.
 * OnSerialize and OnDeserialize carry both values using dirty bits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine.UI;

public class ApplicationControl : NetworkBehaviour
{

    public GameObject GamePrefab;
    public GameObject WorldPrefab;
    public GameObject PlayerPrefab;
    public Globals Globals;
    public PlayerManager PlayerList;

    /// <summary>
    /// Start-up step: 0 after Reset, 1 once a player exists, 2 while loads are pending, 5 when all
    /// have loaded, 6 after UI wiring, and 7 once the start is logged.
    /// </summary>
    [SyncVar]
    public int StartPhase;
    /// <summary>
    /// Map seed passed to world generation. Reset sets it from the tick count, and the server
    /// replaces it with the campaign level's seed when one is set.
    /// </summary>
    [SyncVar]
    public int Seed;

    public bool ReadyWorld;

    // Use this for initialization
    void Start()
    {
        Globals = GameObject.Find("Globals").GetComponent<Globals>();
        PlayerList = GameObject.Find("PlayerManager").GetComponent<PlayerManager>();

        Reset();
    }

    /// <summary>
    /// Restarts start-up at phase 0 with a new seed, then waits again for the local player before
    /// anything else advances.
    /// </summary>
    public void Reset()
    {
        NetworkStartPhase = 0;
        NetworkSeed = Environment.TickCount;
        StartCoroutine(WaitForPlayerCreation());
    }

    // Update is called once per frame
    void Update()
    {
        if (!ReadyWorld)
        {
            GameObject tWorld = GameObject.Find("World");
            if (tWorld != null)
            {
                World tWorldComponent = tWorld.GetComponent<World>();
                if (tWorldComponent.status == World.Status.Ready)
                {
                    // On a host the flag is set directly. A remote client must ask the server
                    // through a command.
                    if (NetworkServer.localClientActive)
                    {
                        PlayerList.ActivePlayer.NetworkHasFinishedLoading = true;
                    }
                    else
                    {
                        PlayerList.ActivePlayer.CallCmdFinishedLoading(PlayerList.ActivePlayer.gameObject);
                    }
                    ReadyWorld = true;
                }
            }
        }

        if (StartPhase == 1)
        {
            // Moving to 2 in the same frame keeps this block from starting another WaitForClients
            // coroutine on later frames.
            NetworkStartPhase = 2;
            PlayerList.ActivePlayer.NetworkInGame = true;
            if (NetworkServer.localClientActive)
            {
                Globals.IsHost = true;
            }
            StartCoroutine(WaitForClients());
        }

        if (StartPhase == 5)
        {
            if (GameObject.Find("MenuBackground"))
            {
                GameObject.Find("MenuBackground").GetComponent<Image>().enabled = false;
            }
            if (GameObject.Find("ProdominusLogo"))
            {
                GameObject.Find("ProdominusLogo").GetComponent<Image>().enabled = false;
            }
            if (GameObject.Find("VersionText"))
            {
                GameObject.Find("VersionText").GetComponent<Text>().enabled = false;
            }
            if (GameObject.Find("Quests"))
            {
                GameObject.Find("Quests").transform.GetChild(1).gameObject.SetActive(false);
            }
            if (GameObject.Find("Main Menu"))
            {
                GameObject.Find("Main Menu").transform.GetChild(0).gameObject.SetActive(false);
            }
            if (GameObject.Find("PlayerOverviewWindow"))
            {
                GameObject.Find("PlayerOverviewWindow").GetComponent<UIWindow>().Hide();
            }
            if (GameObject.Find("CountdownPanel"))
            {
                GameObject.Find("CountdownPanel").SetActive(false);
            }
            if (GameObject.Find("ServerListPanel"))
            {
                GameObject.Find("ServerListPanel").SetActive(false);
            }
            if (GameObject.Find("LobbyPanel"))
            {
                GameObject.Find("LobbyPanel").SetActive(false);
            }
            if (GameObject.Find("GoldDisplay"))
            {
                GameObject.Find("GoldDisplay").transform.GetChild(0).gameObject.SetActive(false);
            }

            CardTemplate[] Templates = FindObjectsOfType<CardTemplate>();
            foreach (CardTemplate ct in Templates)
            {
                ct.PlayerList = PlayerList;
            }

            FindObjectOfType<ActionPointsSlider>().Players = PlayerList;
            FindObjectOfType<CardGUI>().PlayerList = PlayerList;
            FindObjectOfType<HexSelector>().PlayerList = PlayerList;
            // Advancing to 6 before the request is sent keeps this block from running again on the
            // next frame while the reply is pending.
            NetworkStartPhase = 6;
            new LogEventRequest().SetEventKey("REGISTER_MATCH_STARTED").Send((response) =>
            {
                // The match starts whether or not the backend registered it.
                if (!response.HasErrors)
                {
                    Debug.Log("Match start registered!");
                }
                else
                {
                    Debug.Log("Match start registered failed!");
                }
                Globals.GameRunning = true;
                NetworkStartPhase = 7;
            });
        }
    }

    /// <summary>
    /// Polls every 0.1 s for an active player. On the server, world generation is requested before
    /// phase 1 is set.
    /// </summary>
    IEnumerator WaitForPlayerCreation()
    {
        while (PlayerList.ActivePlayer == null) { yield return new WaitForSeconds(0.1f); }
        // The server builds the match's map once its players exist: from the level's seed in a
        // campaign (set before its players are added), else from the synced Seed.
        if (isServer)
        {
            if (Globals.CampaignSeed != -1)
            {
                NetworkSeed = Globals.CampaignSeed;
            }
            // Seed is read after the campaign override, so a campaign level's seed, not the tick
            // count, reaches the clients' generation.
            World.GetInstance().CallRpcClientGenerateWorld(Seed);
        }
        NetworkStartPhase = 1;
    }

    /// <summary>
    /// Uses the same polling as WaitForClients, but checks each player's InGame flag and ends at
    /// phase 3.
    /// </summary>
    IEnumerator WaitForClientsToStart()
    {
        bool Ready = false;
        while (!Ready)
        {
            yield return new WaitForSeconds(0.1f);
            Ready = true;
            foreach (Player tPlayer in PlayerList.Players)
            {
                if (!tPlayer.InGame)
                    Ready = false;
            }
        }
        NetworkStartPhase = 3;
    }

    /// <summary>
    /// Rechecks all players every 0.1 s. Any player not yet loaded sets Ready back to false for
    /// another round.
    /// </summary>
    IEnumerator WaitForClients()
    {
        bool Ready = false;
        while (!Ready)
        {
            yield return new WaitForSeconds(0.1f);
            Ready = true;
            foreach (Player tPlayer in PlayerList.Players)
            {
                if (!tPlayer.HasFinishedLoading)
                    Ready = false;
            }
        }
        NetworkStartPhase = 5;
    }

    public void Quit()
    {
        Application.Quit();
    }

    public int NetworkStartPhase
    {
        get { return StartPhase; }
        // Dirty bit 1 marks StartPhase for OnSerialize, and Seed uses bit 2.
        set { SetSyncVar(value, ref StartPhase, 1u); }
    }
    public int NetworkSeed
    {
        get { return Seed; }
        set { SetSyncVar(value, ref Seed, 2u); }
    }

    void UNetVersion()
    {
    }

    /// <summary>
    /// The first sync writes both values unconditionally. Later syncs write the dirty mask once,
    /// then each changed value in bit order: if only Seed changed, the output is mask 2 followed by
    /// Seed.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool initialState)
    {
        if (initialState)
        {
            writer.WritePackedUInt32((uint)StartPhase);
            writer.WritePackedUInt32((uint)Seed);
            return true;
        }
        bool dirtyBitsWritten = false;
        if ((syncVarDirtyBits & 1u) != 0u)
        {
            if (!dirtyBitsWritten)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                dirtyBitsWritten = true;
            }
            writer.WritePackedUInt32((uint)StartPhase);
        }
        if ((syncVarDirtyBits & 2u) != 0u)
        {
            if (!dirtyBitsWritten)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                dirtyBitsWritten = true;
            }
            writer.WritePackedUInt32((uint)Seed);
        }
        // When nothing is dirty, a zero mask is still written and false is returned.
        if (!dirtyBitsWritten)
        {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return dirtyBitsWritten;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            StartPhase = (int)reader.ReadPackedUInt32();
            Seed = (int)reader.ReadPackedUInt32();
            return;
        }
        // Fields are read in the same bit order OnSerialize wrote them. A negative seed travels as
        // its uint bit pattern and casts back to the same int.
        int dirtyBits = (int)reader.ReadPackedUInt32();
        if ((dirtyBits & 1) != 0)
        {
            StartPhase = (int)reader.ReadPackedUInt32();
        }
        if ((dirtyBits & 2) != 0)
        {
            Seed = (int)reader.ReadPackedUInt32();
        }
    }
}
