/*
 * Handles finger taps while Globals.GameRunning is set. A ray from the interface camera that hits
 * a card plays or cancels it, and a hit on a deck or reserve pile draws cards for the active
 * player in exchange for action points. A tap that misses is passed to the hex selector's map
 * click. Start finds the selector, player manager, globals and cameras by object name, and the tap
 * handler relies on those references.
 */
using UnityEngine;
using Lean;
using HoneyFramework;

public class FingerTap : MonoBehaviour
{
	private HexSelector WorldHexSelector;
	private PlayerManager PlayerList;
	private Camera InterfaceCamera;
	private Camera MainCamera;
	private Globals Globals;

	public AudioSource CardSelect;
	
	public LayerMask LayerMask = -1; // This stores the layers we want the raycast to hit (make sure this GameObject's layer is ignored!)

	void Start () {
		WorldHexSelector = GameObject.Find("HexSelector").GetComponent<HexSelector> ();
		PlayerList = GameObject.Find("PlayerManager").GetComponent<PlayerManager>();
		Globals = GameObject.Find ("Globals").GetComponent<Globals> ();
		MainCamera = GameObject.Find("WorldCamera").GetComponent<Camera>();
		InterfaceCamera = GameObject.Find ("InterfaceCamera").GetComponent<Camera> ();

	}
	private void Update() {

	}
	
	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable means a disabled component receives no
	/// LeanTouch taps.
	/// </summary>
	protected virtual void OnEnable()
	{
		// Hook into the OnFingerTap event
		LeanTouch.OnFingerTap += OnFingerTap;
	}
	
	protected virtual void OnDisable()
	{
		// Unhook into the OnFingerTap event
		LeanTouch.OnFingerTap -= OnFingerTap;
	}
	
	public void OnFingerTap(LeanFinger finger)
	{
		if (Globals.GameRunning)
		{
			Ray ray = finger.GetRay(InterfaceCamera);
			RaycastHit hit;
			
			if (Physics.Raycast(ray, out hit, Mathf.Infinity, LayerMask))
			{
				// ActiveCard is read before any Play or Deselect call, so the comparison below
				// sees the card that was active before this tap.
				GameObject tempCard = WorldHexSelector.ActiveCard;
				if (hit.collider.gameObject.GetComponentInParent<CardTemplate>())
				{
					CardTemplate newCard = hit.collider.gameObject.GetComponentInParent<CardTemplate>();

					// In normal mode (MouseMode 0), an unplayed card is simply played. Otherwise
					// the active card is deselected first, and the tapped card is played only if
					// it is a different card, so tapping the active card again just cancels it.
					if (WorldHexSelector.MouseMode == 0 && !newCard.IsPlayed)
					{
						newCard.Play(PlayerList.ActivePlayer);
					}
					else
					{
						if (tempCard)
						{
							tempCard.GetComponent<CardTemplate>().Deselect(PlayerList.ActivePlayer);
						} 

						if (tempCard != hit.collider.gameObject.GetComponentInParent<CardTemplate>().gameObject && !newCard.IsPlayed) 
						{
							newCard.Play(PlayerList.ActivePlayer);
						}
					}
					CardSelect.Play();
				}
				
				else if (!LeanTouch.GuiInUse)
				{
					// A pile is recognised by walking up two parents from the hit collider and
					// testing that object's first child for a PlayerDeck or PlayerReserves
					// component.
					if (hit.collider.gameObject.transform.parent.gameObject.transform.parent.gameObject.transform.GetChild(0).GetComponent<PlayerDeck>())
					{
						if (PlayerList.ActivePlayer.ActionPoints >= PlayerList.ActivePlayer.CardCost && PlayerList.ActivePlayer.Cities.Count > 0 && PlayerList.ActivePlayer.Hand.GetComponent<PlayerHand>().GetComponentsInChildren<CardTemplate>().Length < PlayerList.ActivePlayer.MaxCardsOnHand)
						{
							// Draws one card per city while the recounted hand stays below
							// MaxCardsOnHand. For example, with 3 cities and 5 of 7 cards in hand,
							// the loop stops after two draws, provided DrawCard updates the hand
							// count.
							for (int j = 0; j < PlayerList.ActivePlayer.Cities.Count; j++)
							{
								if (PlayerList.ActivePlayer.Hand.GetComponent<PlayerHand>().GetComponentsInChildren<CardTemplate>().Length < PlayerList.ActivePlayer.MaxCardsOnHand && PlayerList.ActivePlayer.ActionPoints >= PlayerList.ActivePlayer.CardCost)
								{
									PlayerList.ActivePlayer.Hand.GetComponent<PlayerHand>().DrawCard(hit.collider.gameObject.transform.parent.gameObject.transform.parent.gameObject.transform.GetChild(0).gameObject);
								}
							}
							// The whole batch costs CardCost once, computed from ActionPoints as
							// they stood before drawing.
							PlayerList.ActivePlayer.NetworkActionPoints = PlayerList.ActivePlayer.ActionPoints - PlayerList.ActivePlayer.CardCost;
						}
						// Deselection and the sound happen even when the draw conditions fail.
						if (tempCard)
						{
							tempCard.GetComponent<CardTemplate>().Deselect(PlayerList.ActivePlayer);
						} 
						CardSelect.Play();
					}
					else if (hit.collider.gameObject.transform.parent.gameObject.transform.parent.gameObject.transform.GetChild(0).GetComponent<PlayerReserves>())
					{
						// Drawing from reserves takes a single card for one action point and needs
						// the pile to be non-empty. The pile itself is hidden, so its cards are
						// counted inactive ones included.
						if (PlayerList.ActivePlayer.Hand.GetComponent<PlayerHand>().GetComponentsInChildren<CardTemplate>().Length < PlayerList.ActivePlayer.MaxCardsOnHand && PlayerList.ActivePlayer.Cities.Count > 0 && PlayerList.ActivePlayer.ActionPoints >= 1 && hit.collider.gameObject.transform.parent.gameObject.transform.parent.gameObject.transform.GetChild(0).GetComponentsInChildren<CardTemplate>(true).Length > 0)
						{
							PlayerList.ActivePlayer.Hand.GetComponent<PlayerHand>().DrawCard(hit.collider.gameObject.transform.parent.gameObject.transform.parent.gameObject.transform.GetChild(0).gameObject);
							PlayerList.ActivePlayer.NetworkActionPoints = PlayerList.ActivePlayer.ActionPoints - 1;
						}
						if (tempCard)
						{
							tempCard.GetComponent<CardTemplate>().Deselect(PlayerList.ActivePlayer);
						} 
						CardSelect.Play();
					}
				}
			}
			else
			{
				// A tap that hits nothing on LayerMask and is not over the GUI becomes a map
				// click.
				if (!LeanTouch.GuiInUse)
				{
					WorldHexSelector.MapClick (finger);
				}
			}
		}
	}
}
