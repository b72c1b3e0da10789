/*
 * Manages a pile of cards held as child objects of this transform, with the first child as the top
 * card. Cards move between piles by re-parenting: DrawCard takes the top card of a source, MoveAll
 * takes every card, and Shuffle reorders the children. AddCard instead clones a card from a source
 * pool and scales its costs by the player above that source. DrawCard and AddCard show a card only
 * when it lands in the active player's hand, and SetupVisuals builds the counter that SetNumCards
 * and SetMaxCards update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameSparks.Api;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;

public class CardDeck : MonoBehaviour
{
   protected PlayerManager PlayerList;

   protected GameObject VisualDeck;

   public Player Owner;

    // Use this for initialization
    void Start()
    {
         // Looked up once at start; if several PlayerManager objects exist, FindObjectOfType
         // returns whichever one Unity finds first.
         PlayerList = FindObjectOfType<PlayerManager>();
    }
	
	// Update is called once per frame
	void Update()
    {
    }

    /// <summary>
    /// Creates the counter from the VisualDeckTemplate resource as a sibling of this deck.
    /// SetNumCards and SetMaxCards write into it, so this must run before either of them.
    /// </summary>
    public void SetupVisuals(string Name)
    {
        VisualDeck = Instantiate(Resources.Load<GameObject>("VisualDeckTemplate"));
        VisualDeck.transform.SetParent(transform.parent);
        VisualDeck.transform.localPosition = Vector3.zero;
        VisualDeck.transform.localScale = Vector3.one;
        VisualDeck.name = "Visual";

        // Under the template's second child, child 0 holds the name label, child 1 the card count
        // and child 2 the maximum, which the Store deck hides.
        VisualDeck.transform.GetChild(1).GetChild(0).GetComponent <Text>().text = Name;

        if(Name == "Store")
        { VisualDeck.transform.GetChild(1).GetChild(2).gameObject.SetActive(false); }
    }

    public void SetNumCards(int Num)
    {
        VisualDeck.transform.GetChild(1).GetChild(1).GetComponent<Text>().text = "" + Num;
    }

    public void SetMaxCards(int Num)
    {
        // The maximum is shown in parentheses, so 40 becomes "(40)".
        VisualDeck.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = "(" + Num  + ")";
    }

    public void DrawCard(GameObject Source)
    {
        // An empty PlayerDeck is refilled with every card from the owner's discard pile and
        // shuffled, so a draw still finds a card while the discard holds any. Other deck types are
        // not refilled.
        if(Source.transform.childCount == 0 && Source.GetComponent<CardDeck>() is PlayerDeck)
        {
            Source.GetComponent<CardDeck>().MoveAll(Owner.Discard);
            Source.GetComponent<CardDeck>().Shuffle();
        }
        // Takes the first CardTemplate under the source, inactive ones included, so the top card
        // is the first child. With no card found, nothing is drawn.
        CardTemplate TopCard = Source.GetComponentInChildren<CardTemplate>(true);
        if(TopCard == null)
        { return; }
        GameObject DrawnCard = TopCard.gameObject;

        // Cards stay hidden unless they land in the hand of the active player, so other players'
        // hands and every non-hand deck keep them inactive.
        if(this is PlayerHand && Owner.IsActive)
        { DrawnCard.SetActive(true); }
        else { DrawnCard.SetActive(false); }

        // Same placement as in AddCard, Shuffle and MoveAll: reset the rotation, apply the fixed
        // local offset, then flip 180 degrees about the left axis.
        DrawnCard.transform.SetParent(transform);
        DrawnCard.transform.rotation = Quaternion.identity;
        DrawnCard.transform.localPosition = new Vector3(-8.65f, 1.675f, 0);
        DrawnCard.transform.Rotate(Vector3.left, 180);
    }

    /// <summary>
    /// Instantiates a copy of the pool card at CardIndex rather than moving it, so the pool under
    /// Source keeps its cards. The nation check and the cost modifiers read the Player above
    /// Source, not this deck's Owner.
    /// </summary>
    public void AddCard(GameObject Source, int CardIndex)
    {
        CardTemplate[] CardPool = Source.GetComponentsInChildren<CardTemplate>(true);
        GameObject NewCard = null;

        // When the pool card's ReplacedCardNationID matches that player's NationID, its
        // ReplacedCard prefab is cloned instead.
        if(CardPool[CardIndex].ReplacedCardNationID == Source.GetComponentInParent<Player>().NationID)
        {
            NewCard = Instantiate(CardPool[CardIndex].ReplacedCard);
        }
        else 
        {       
            NewCard = Instantiate(CardPool[CardIndex].gameObject);
        }

        // Each matching category scales all four costs and truncates to int, so a card with
        // several flags is multiplied once per flag. For example, GoldCost 5 with a modifier of
        // 1.5 gives 7.5, stored as 7.
        if(NewCard.GetComponent<CardTemplate>().IsCivilian)
        {
            NewCard.GetComponent<CardTemplate>().GoldCost            = (int)(NewCard.GetComponent<CardTemplate>().GoldCost            * Source.GetComponentInParent<Player>().CivilianCardModifier);
            NewCard.GetComponent<CardTemplate>().GoldCostPerTarget   = (int)(NewCard.GetComponent<CardTemplate>().GoldCostPerTarget   * Source.GetComponentInParent<Player>().CivilianCardModifier);
            NewCard.GetComponent<CardTemplate>().ManpowerCost        = (int)(NewCard.GetComponent<CardTemplate>().ManpowerCost        * Source.GetComponentInParent<Player>().CivilianCardModifier);
            NewCard.GetComponent<CardTemplate>().ManpowerCostPerTarget = (int)(NewCard.GetComponent<CardTemplate>().ManpowerCostPerTarget * Source.GetComponentInParent<Player>().CivilianCardModifier);
        }

        if(NewCard.GetComponent<CardTemplate>().IsMilitary)
        {
            NewCard.GetComponent<CardTemplate>().GoldCost            = (int)(NewCard.GetComponent<CardTemplate>().GoldCost            * Source.GetComponentInParent<Player>().MilitaryCardModifier);
            NewCard.GetComponent<CardTemplate>().GoldCostPerTarget   = (int)(NewCard.GetComponent<CardTemplate>().GoldCostPerTarget   * Source.GetComponentInParent<Player>().MilitaryCardModifier);
            NewCard.GetComponent<CardTemplate>().ManpowerCost        = (int)(NewCard.GetComponent<CardTemplate>().ManpowerCost        * Source.GetComponentInParent<Player>().MilitaryCardModifier);
            NewCard.GetComponent<CardTemplate>().ManpowerCostPerTarget = (int)(NewCard.GetComponent<CardTemplate>().ManpowerCostPerTarget * Source.GetComponentInParent<Player>().MilitaryCardModifier); 
        }

        if(NewCard.GetComponent<CardTemplate>().IsBuilding)
        {
            NewCard.GetComponent<CardTemplate>().GoldCost             = (int)(NewCard.GetComponent<CardTemplate>().GoldCost             * Source.GetComponentInParent<Player>().BuildingCostModifier);
            NewCard.GetComponent<CardTemplate>().GoldCostPerTarget    = (int)(NewCard.GetComponent<CardTemplate>().GoldCostPerTarget    * Source.GetComponentInParent<Player>().BuildingCostModifier);
            NewCard.GetComponent<CardTemplate>().ManpowerCost         = (int)(NewCard.GetComponent<CardTemplate>().ManpowerCost         * Source.GetComponentInParent<Player>().BuildingCostModifier);
            NewCard.GetComponent<CardTemplate>().ManpowerCostPerTarget = (int)(NewCard.GetComponent<CardTemplate>().ManpowerCostPerTarget * Source.GetComponentInParent<Player>().BuildingCostModifier); 
        }

        NewCard.name = NewCard.GetComponent<CardTemplate>().CardName;

        NewCard.transform.SetParent(transform);
        NewCard.transform.rotation = Quaternion.identity;
        NewCard.transform.localPosition = new Vector3(-8.65f, 1.675f, 0);
        NewCard.transform.Rotate(Vector3.left, 180);

        // Called after the costs are adjusted, so anything it reads from CardTemplate already has
        // the modified values.
        NewCard.GetComponent<CardTemplate>().SetupVisuals();

        if(this is PlayerHand && Owner.IsActive)
        { NewCard.SetActive(true); }
        else { NewCard.SetActive(false); }
    }

    /// <summary>
    /// Each DrawCard call can trigger a discard reshuffle, so drawing more cards than the deck
    /// holds continues from the refilled deck.
    /// </summary>
    public void DrawCards(GameObject Source, int num)
    {
        for(int i = 0; i < num; i++)
        { DrawCard(Source); }
    }

    public void AddCards(GameObject Source, int CardIndex, int num)
    {
        for(int i = 0; i < num; i++)
        { AddCard(Source, CardIndex); }
    }

    public void AddRandomCards(GameObject Source, int num)
    {
        for(int i = 0; i < num; i++)
        { AddRandomCard(Source);}
    }

    public void AddRandomCard(GameObject Source)
    {
        CardTemplate[] CardPool = Source.GetComponentsInChildren<CardTemplate>(true);
        // Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
        // Length - 1.
        int CardIndex = UnityEngine.Random.Range(0, CardPool.Length);
        AddCard(Source, CardIndex);
    }

    public void Shuffle()
    {
        Debug.Log("Reshuffling deck!");
        // Children are copied to a list first because DetachChildren clears the transform's child
        // list.
        List<GameObject> NewOrder = new List<GameObject>();

        for(int i = 0; i < transform.childCount; i++)
        {
            NewOrder.Add(transform.GetChild(i).gameObject);
        }

        transform.DetachChildren();

        int totalCards = NewOrder.Count;

        for(int n = 0; n < totalCards ; n++)
        {
            // Picks uniformly from the cards not yet placed, so each re-parent appends to the end
            // and the final child order is a random permutation.
            int currentCard = UnityEngine.Random.Range(0, totalCards - n);
            NewOrder[currentCard].transform.SetParent(transform);
            NewOrder[currentCard].transform.rotation = Quaternion.identity;
            NewOrder[currentCard].transform.localPosition = new Vector3(-8.65f, 1.675f, 0);
            NewOrder[currentCard].transform.Rotate(Vector3.left, 180);
            // Removing the placed card shrinks the list, so totalCards - n always matches its
            // size. With 3 cards the ranges are [0,3), then [0,2), then [0,1).
            NewOrder.Remove(NewOrder[currentCard]);
        }
    }

    /// <summary>
    /// Moves every card from Source into this deck, leaving Source with no children.
    /// </summary>
    public void MoveAll(GameObject Source)
   {
        // Counts down because each SetParent removes the child from Source and shifts the later
        // indices. The last child is appended first, so the moved cards end up in reverse order.
        for(int i = Source.transform.childCount - 1; i >= 0;  i--)
        {
            GameObject MovedCard = Source.transform.GetChild(i).gameObject;
            MovedCard.transform.SetParent(transform);
            MovedCard.transform.rotation = Quaternion.identity;
            MovedCard.transform.localPosition = new Vector3(-8.65f, 1.675f, 0);
            MovedCard.transform.Rotate(Vector3.left, 180);
        }
   }
}
