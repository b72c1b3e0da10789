/*
 * Takes one copy of a card out of the deck: the deck's working count drops by one and the linked
 * library card's count rises by one. It then refreshes the deck row and the library label and
 * lowers the editor's total. DeckEditor.LoadDeck sets all the links.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeckEditorDeckCard : MonoBehaviour {

	public CardTemplate LinkedDeckCard, LinkedLibraryCard;
	public GameObject LinkedDeckCardUI, LinkedLibraryCardUI, MasterDeckEditor;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void DecreaseCardCount(){
		if (LinkedDeckCard.TempNumberInDeck > 0) {
			LinkedDeckCard.TempNumberInDeck = LinkedDeckCard.TempNumberInDeck - 1;
			LinkedLibraryCard.TempNumberInDeck = LinkedLibraryCard.TempNumberInDeck + 1;
			if (LinkedDeckCard.TempNumberInDeck > 0) {
				Text[] cardDescriptions = LinkedDeckCardUI.transform.GetChild (0).GetChild (0).GetComponentsInChildren<Text> ();
				cardDescriptions[1].text = LinkedDeckCard.TempNumberInDeck.ToString ();
				LinkedDeckCardUI.SetActive (true);
			} else {
				LinkedDeckCardUI.SetActive (false);
			}
			Text[] descriptions = LinkedLibraryCardUI.transform.GetChild (0).GetChild (0).GetComponentsInChildren<Text> ();
			// Rewrites the library entry's "free/owned" label, e.g. "2/3" after one of three
			// copies leaves the deck.
			descriptions [3].text = LinkedLibraryCard.TempNumberInDeck.ToString() + "/" + LinkedLibraryCard.NumberInDeck.ToString();
			MasterDeckEditor.GetComponent<DeckEditor> ().DecreaseDeckCardCount ();
		}
	}

	public void IncreaseCardCount(){

	}
}
