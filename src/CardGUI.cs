/*
 * Drives the active player's hand each frame while a network client and the game are running. It
 * eases every hand card toward a slot, scale and tilt chosen by whether the card is selected or
 * played, and flags each card as affordable or not from the player's action points, military power
 * and money. It also stretches the deck and reserves stacks to match their card counts, and a
 * right click deselects the card held by the hex selector. The public actions discard, store or
 * destroy that selected card.
 */
using System;
using System.Linq;
using UnityEngine;

public class CardGUI : MonoBehaviour
{
    public PlayerManager PlayerList;
    public HexSelector WorldHexSelector;
    public Globals Globals;
    public GameObject GameMessage;

    // Use this for initialization
    void Start()
    {
        // Found by name in Start, replacing any value set in the inspector; StoreActiveCard and
        // DestroyActiveCard show their refusals through it.
        GameMessage = GameObject.Find("GameMessage");
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing animates or reacts unless a network client is running and the game is marked as
        // running.
        if (UnityEngine.Networking.NetworkClient.active && Globals.GameRunning)
        {
            // The right mouse button cancels the selected card and plays the first AudioSource
            // under this object.
            if (Input.GetMouseButtonDown(1) && WorldHexSelector.ActiveCard)
            {
                WorldHexSelector.ActiveCard.GetComponent<CardTemplate>().Deselect(PlayerList.ActivePlayer);
                GetComponentInChildren<AudioSource>().Play();
            }

            int Index = 0;

            // Reversed so that the last child of the hand gets Index 0 and the leftmost slot.
            foreach (CardTemplate aCard in PlayerList.ActivePlayer.Hand.GetComponentsInChildren<CardTemplate>(true).Reverse())
            {
                // Active Animations
                Vector3 ScaleGoal = Vector3.one;
                // The rotation is set to its target here only to read that target; the RotateTowards call
                // below turns from PreRot towards it by at most 500 degrees per second.
                var PreRot = aCard.transform.rotation;
                aCard.transform.rotation = Quaternion.identity;
                aCard.transform.Rotate(Vector3.forward, 180);
                aCard.transform.Rotate(Vector3.left, 140);
                // Slots are 2.85 apart starting at x = -5, each set slightly further back; Index 2
                // gives (0.7, 2.5, -0.98).
                Vector3 SlotGoal = new Vector3(-5 + 2.85f * Index, 2.5f, -1 + Index * 0.01f);
                if (aCard.Active)
                {
                    // A selected card is raised, pulled forward and enlarged to 1.4.
                    SlotGoal.y = 5f;
                    SlotGoal.z = -1.1f;
                    ScaleGoal = new Vector3(1.4f, 1.4f, 1.4f);
                }

                // Played Animations
                if (aCard.IsPlayed)
                {
                    // A played card sinks back to z 20 and shrinks to nothing while tilting a
                    // further 30 degrees.
                    SlotGoal.z = 20;
                    SlotGoal.y = 0;
                    ScaleGoal = Vector3.zero;
                    aCard.transform.Rotate(Vector3.right, -30);
                }

                Vector3 Slot = aCard.transform.localPosition;
                Vector3 Dist = SlotGoal - Slot;
                Vector3 PosChange = Dist;
                PosChange.Normalize();
                // The card moves at most 25 units per second and snaps to the goal when the
                // remaining distance is shorter than one step; at a deltaTime of 0.02 the step is
                // 0.5.
                PosChange *= Time.deltaTime * 25;
                if (Dist.sqrMagnitude < PosChange.sqrMagnitude)
                {
                    PosChange = Dist;
                }
                aCard.transform.localPosition += PosChange;

                // The scale is applied to the card's first grandchild, not the card root, at up to
                // 8 units per second with the same snap.
                Vector3 ScaleDist = ScaleGoal - aCard.transform.GetChild(0).GetChild(0).localScale;
                Vector3 ScaleChange = ScaleDist;
                ScaleChange.Normalize();
                ScaleChange *= Time.deltaTime * 8f;
                if (ScaleDist.sqrMagnitude < ScaleChange.sqrMagnitude)
                {
                    ScaleChange = ScaleDist;
                }
                aCard.transform.GetChild(0).GetChild(0).localScale += ScaleChange;

                aCard.transform.rotation = Quaternion.RotateTowards(PreRot, aCard.transform.rotation, Time.deltaTime * 500f);

                // Any one shortfall marks the card unavailable: action points, military power
                // against manpower cost, or money against gold cost. An active card that can be
                // afforded keeps its current state.
                if (PlayerList.ActivePlayer.ActionPoints < aCard.ActionPointCost || PlayerList.ActivePlayer.MilitaryPower < aCard.ManpowerCost || PlayerList.ActivePlayer.Money < aCard.GoldCost)
                {
                    aCard.NotAvailable();
                }
                else
                {
                    if (!aCard.Active)
                    {
                        aCard.Available();
                    }
                }

                Index++;
            }

            // Stack height follows the child count at 0.02 per card plus 0.01, so 30 cards give
            // 0.61 and an empty pile keeps a thin 0.01.
            PlayerList.ActivePlayer.DeckParent.gameObject.transform.GetChild(1).transform.localScale = new Vector3(1f, PlayerList.ActivePlayer.Deck.transform.childCount * 0.02f + 0.01f, 1f);
            PlayerList.ActivePlayer.ReservesParent.gameObject.transform.GetChild(1).transform.localScale = new Vector3(1f, PlayerList.ActivePlayer.Reserves.transform.childCount * 0.02f + 0.01f, 1f);
        }
    }

    public void DiscardActiveCard()
    {
        WorldHexSelector.ActiveCard.GetComponent<CardTemplate>().Discard(PlayerList.ActivePlayer);
    }

    public void StoreActiveCard()
    {
        // The total deck count must exceed 20. At 20 or fewer the card stays and a message shows
        // for 5 seconds.
        if(PlayerList.ActivePlayer.GetTotalDeckCount() > 20)
        {
            WorldHexSelector.ActiveCard.GetComponent<CardTemplate>().Store(PlayerList.ActivePlayer);
        }
        else
        {
            GameMessage.GetComponent<GameMessage>().ShowMsg("Unable to store card! Active deck must have at least 20 cards.", 5f); 
        }        
    }

    public void DestroyActiveCard()
    {
        // Uses the same count guard as StoreActiveCard.
        if(PlayerList.ActivePlayer.GetTotalDeckCount() > 20)
        {
            WorldHexSelector.ActiveCard.GetComponent<CardTemplate>().Destroy(PlayerList.ActivePlayer);
        }
        else
        {
            GameMessage.GetComponent<GameMessage>().ShowMsg("Unable to destroy card! Active deck must have at least 20 cards.", 5f); 
        }        
    }
}
