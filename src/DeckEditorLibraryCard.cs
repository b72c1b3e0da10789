/*
 * Moves one copy of an owned card from the library into the deck, which needs at least one free
 * copy. One unit of working count passes from the library card to the deck card, the deck row is
 * shown, the library entry is relabelled and the editor's total rises. The links come from
 * DeckEditor.LoadDatabase and LoadDeck.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeckEditorLibraryCard : MonoBehaviour {

	public CardTemplate LinkedDeckCard, LinkedLibraryCard;
	public GameObject LinkedDeckCardUI, LinkedLibraryCardUI, MasterDeckEditor;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void DecreaseCardCount(){
		if (LinkedLibraryCard.TempNumberInDeck > 0) {
			LinkedLibraryCard.TempNumberInDeck = LinkedLibraryCard.TempNumberInDeck - 1;
			LinkedDeckCard.TempNumberInDeck = LinkedDeckCard.TempNumberInDeck + 1;
			if (LinkedDeckCard.TempNumberInDeck > 0) {
				// The row may still be hidden from LoadDeck, so inactive Text components are
				// included and the card name is written too.
				Text[] cardDescriptions = LinkedDeckCardUI.transform.GetChild (0).GetChild (0).GetComponentsInChildren<Text> (true);
				cardDescriptions[0].text = LinkedDeckCard.CardName;
				cardDescriptions[1].text = LinkedDeckCard.TempNumberInDeck.ToString ();
				LinkedDeckCardUI.SetActive (true);
			} else {
				LinkedDeckCardUI.SetActive (false);
			}
			Text[] descriptions = LinkedLibraryCardUI.transform.GetChild (0).GetChild (0).GetComponentsInChildren<Text> ();
			descriptions [3].text = LinkedLibraryCard.TempNumberInDeck.ToString() + "/" + LinkedLibraryCard.NumberInDeck.ToString();
			MasterDeckEditor.GetComponent<DeckEditor> ().IncreaseDeckCardCount ();
		}
	}

	public void IncreaseCardCount(){

	}
}
