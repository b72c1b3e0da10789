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
    /// Adds one entry per child of PlayerDecks. The width after the loop reserves two extra slots:
    /// 3 decks gives (3+2)/2+0.1 = 2.6, so 3 columns and a width of 632.
    /// </summary>
    public void Load()
    {
        for(int i = 0; i < PlayerDecks.transform.childCount; i++)
        {
            GameObject TempCard = Instantiate(MenuDeckPrefab) as GameObject;
            TempCard.transform.SetParent(gameObject.transform);
            TempCard.transform.localScale = new Vector3(1, 1, 1);
            TempCard.transform.localPosition = new Vector3(TempCard.transform.localPosition.x, TempCard.transform.localPosition.y, 0.0f);

            //Calculate deck cards
            int TotalCards = 0;
            for(int j = 0; j < PlayerDecks.transform.GetChild(i).transform.childCount; j++)
            {
                // The deck total sums NumberInDeck over every card under that deck.
                TotalCards += PlayerDecks.transform.GetChild(i).transform.GetChild(j).gameObject.GetComponent<CardTemplate>().NumberInDeck;
            }

            Text[] CardText = TempCard.transform.GetChild(0).GetChild(0).GetComponentsInChildren<Text>();

            //Set Deck Name
            CardText[0].text = PlayerDecks.transform.GetChild(i).transform.name;

            //Set Deck Card Count
            CardText[1].text = TotalCards.ToString();

            TempCard.transform.GetChild(0).GetComponentInChildren<DeckClick>().LinkedDeck = PlayerDecks.transform.GetChild(i).gameObject;
            // DeckID is the sibling index, the same value the selected-deck check below compares
            // against.
            TempCard.transform.GetChild(0).GetComponentInChildren<DeckClick>().DeckID = i;

            if(FindObjectOfType<CardDatabase>().SelectedPlayerDeck.transform.GetSiblingIndex() == i)
            {
                TempCard.transform.GetChild(0).GetChild(0).FindChild("Owned").gameObject.SetActive(true);
            }
        }

        //Adaptive deck size
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2((211 * (Mathf.Round((PlayerDecks.transform.childCount + 2) / 2f + 0.1f))) - 1, 590);
    }
}
