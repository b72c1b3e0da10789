/*
 * Builds one menu entry for each child deck of PlayerDecks, showing the deck's object name and its
 * total card count. Each entry's DeckClick is linked to that deck and its index. The entry whose
 * index matches the CardDatabase's selected deck gets its Owned marker turned on.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuDeckList : MonoBehaviour
{
    public GameObject MenuDeckPrefab;
    public GameObject PlayerDecks;

	// Use this for initialization
	void Start ()
    {
	    
	}
	
	// Update is called once per frame
	void Update ()
    {
	    
	}

    /// <summary>
    /// Width leaves two extra slots: 3 decks give round(2.6) = 3 columns, or 632. Each call adds
    /// entries without removing earlier ones.
    /// </summary>
    public void Load()
    {
        for(int i = 0; i < PlayerDecks.transform.childCount; i++)
        {
            GameObject DeckEntry = Instantiate(MenuDeckPrefab);
            DeckEntry.transform.SetParent(gameObject.transform);
            DeckEntry.transform.localScale = Vector3.one;
            DeckEntry.transform.localPosition = new Vector3(DeckEntry.transform.localPosition.x, DeckEntry.transform.localPosition.y, 0.0f);

            //Calculate deck cards
            int TotalCards = 0;
            // Sums copies, not distinct cards: two cards with NumberInDeck 2 and 3 give 5.
            for(int j = 0; j < PlayerDecks.transform.GetChild(i).transform.childCount; j++)
            {
                TotalCards += PlayerDecks.transform.GetChild(i).transform.GetChild(j).gameObject.GetComponent<CardTemplate>().NumberInDeck;
            }

            Text[] CardText = DeckEntry.transform.GetChild(0).GetChild(0).GetComponentsInChildren<Text>();

            //Set Deck Name
            CardText[0].text = PlayerDecks.transform.GetChild(i).transform.name;

            //Set Deck Card Count
            CardText[1].text = TotalCards.ToString();

            DeckEntry.transform.GetChild(0).GetComponentInChildren<DeckClick>().LinkedDeck = PlayerDecks.transform.GetChild(i).gameObject;
            DeckEntry.transform.GetChild(0).GetComponentInChildren<DeckClick>().DeckID = i;

            // Only the sibling index is compared with i, and a CardDatabase must exist in the
            // scene.
            if(FindObjectOfType<CardDatabase>().SelectedPlayerDeck.transform.GetSiblingIndex() == i)
            {
                DeckEntry.transform.GetChild(0).GetChild(0).FindChild("Owned").gameObject.SetActive(true);
            }
        }

        //Adaptive deck size
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2((211 * (Mathf.Round((PlayerDecks.transform.childCount + 2) / 2f + 0.1f))) - 1, 590);
    }
}
