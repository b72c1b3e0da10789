/*
 * Builds one menu card entry under this object for each child of AllCards, filling in name, action
 * point cost, description, image and frame colour from that child's CardTemplate. Gold and
 * manpower costs show only when either their base or per-target value is above zero, and an Owned
 * marker shows whether the card has copies in a deck. After the loop the container's width is set
 * to fit two cards per column.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuCardList : MonoBehaviour
{
    public GameObject MenuCardPrefab;
    public GameObject AllCards;

	// Use this for initialization
	void Start ()
    {
	    
	}
	
	// Update is called once per frame
	void Update ()
    {
	    
	}

    /// <summary>
    /// Each call adds new entries and keeps any already under this object. Width is 211 per column
    /// of two, minus 1: 5 cards give round(2.6) = 3 columns, or 632; 4 cards give round(2.1) = 2
    /// columns, or 421. The +0.1 makes an odd count round up, since Mathf.Round sends 2.5 to 2.
    /// </summary>
    public void Load()
    {
        for(int i = 0; i < AllCards.transform.childCount; i++)
        {
            GameObject TempCard = Instantiate(MenuCardPrefab);
            TempCard.transform.SetParent(gameObject.transform);
            TempCard.transform.localScale = Vector3.one;
            // SetParent keeps the world transform, so scale and Z are reset to sit the entry in
            // the layout.
            TempCard.transform.localPosition = new Vector3(TempCard.transform.localPosition.x, TempCard.transform.localPosition.y, 0.0f);

            // The prefab needs at least three Text components under its first grandchild, in the
            // order name, action cost, description.
            Text[] CardText = TempCard.transform.GetChild(0).GetChild(0).GetComponentsInChildren<Text>();

            //Set Card Name
            CardText[0].text = AllCards.transform.GetChild(i).GetComponent<CardTemplate>().CardName;

            //Set Card Action Point Cost
            CardText[1].text = AllCards.transform.GetChild(i).GetComponent<CardTemplate>().ActionPointCost.ToString();

            //Set Card's Top Description
            CardText[2].text = AllCards.transform.GetChild(i).GetComponent<CardTemplate>().CardDescriptionTop;

            // Counts the cost panels shown so far; it sets how high the next panel is placed.
            int CurCost = 0;

            //Set Card's Gold Cost
            if (AllCards.transform.GetChild(i).GetComponent<CardTemplate>().GoldCost > 0 ||
                AllCards.transform.GetChild(i).GetComponent<CardTemplate>().GoldCostPerTarget > 0)
            {
                // Only the cost panel's first child is switched on, and the panel's Text is found
                // beneath it with GetComponentInChildren.
                GameObject CostPanel = TempCard.transform.GetChild(0).GetChild(0).FindChild("CardGoldCost").gameObject;

                CostPanel.transform.GetChild(0).gameObject.SetActive(true);

                // With both costs the text reads base plus per-target, so 2 and 1 give "2 + 1X". A
                // per-target cost alone gives "1x" in lower case.
                if(AllCards.transform.GetChild(i).GetComponent<CardTemplate>().GoldCost > 0 &&
                    AllCards.transform.GetChild(i).GetComponent<CardTemplate>().GoldCostPerTarget > 0)
                {
                    CostPanel.GetComponentInChildren<Text>().text =
                        AllCards.transform.GetChild(i).GetComponent<CardTemplate>().GoldCost.ToString() + 
                        " + " +
                        AllCards.transform.GetChild(i).GetComponent<CardTemplate>().GoldCostPerTarget.ToString() + "X";
                }
                else if(AllCards.transform.GetChild(i).GetComponent<CardTemplate>().GoldCost > 0)
                {
                    CostPanel.GetComponentInChildren<Text>().text =
                        AllCards.transform.GetChild(i).GetComponent<CardTemplate>().GoldCost.ToString();
                }
                else if(AllCards.transform.GetChild(i).GetComponent<CardTemplate>().GoldCostPerTarget > 0)
                {
                    CostPanel.GetComponentInChildren<Text>().text =
                        AllCards.transform.GetChild(i).GetComponent<CardTemplate>().GoldCostPerTarget.ToString() + "x";
                }
                // The gold panel keeps its prefab position and only raises CurCost; only the
                // manpower panel gets an explicit position.
                CurCost++;
            }

            //Set Card's Manpower Cost
            if (AllCards.transform.GetChild(i).GetComponent<CardTemplate>().ManpowerCost > 0 ||
                AllCards.transform.GetChild(i).GetComponent<CardTemplate>().ManpowerCostPerTarget > 0)
            {
                GameObject CostPanel = TempCard.transform.GetChild(0).GetChild(0).FindChild("CardMPCost").gameObject;

                CostPanel.transform.GetChild(0).gameObject.SetActive(true);

                if (AllCards.transform.GetChild(i).GetComponent<CardTemplate>().ManpowerCost > 0 &&
                    AllCards.transform.GetChild(i).GetComponent<CardTemplate>().ManpowerCostPerTarget > 0)
                {
                    CostPanel.GetComponentInChildren<Text>().text =
                        AllCards.transform.GetChild(i).GetComponent<CardTemplate>().ManpowerCost.ToString() +
                        " + " +
                        AllCards.transform.GetChild(i).GetComponent<CardTemplate>().ManpowerCostPerTarget.ToString() + "X";
                }
                else if (AllCards.transform.GetChild(i).GetComponent<CardTemplate>().ManpowerCost > 0)
                {
                    CostPanel.GetComponentInChildren<Text>().text =
                        AllCards.transform.GetChild(i).GetComponent<CardTemplate>().ManpowerCost.ToString();
                }
                else if (AllCards.transform.GetChild(i).GetComponent<CardTemplate>().ManpowerCostPerTarget > 0)
                {
                    CostPanel.GetComponentInChildren<Text>().text =
                        AllCards.transform.GetChild(i).GetComponent<CardTemplate>().ManpowerCostPerTarget.ToString() + "x";
                }

                // With gold also shown, CurCost is 1 and the manpower icon sits at y 66; without
                // gold it sits at y 26.
                CostPanel.transform.GetChild(0).localPosition = new Vector3(42, (26 + (40 * CurCost)), 0);
                CurCost++;
            }

            //Set Card Image
            TempCard.transform.GetChild(0).GetChild(0).GetComponentInChildren<Image>().sprite = AllCards.transform.GetChild(i).GetComponent<CardTemplate>().CardImage;

            //Set Card Frame
            TempCard.transform.GetChild(0).GetChild(0).FindChild("Front").GetComponent<Image>().color = AllCards.transform.GetChild(i).GetComponent<CardTemplate>().CardColor;

            //Check if card in deck
            int NumOfCard = AllCards.transform.GetChild(i).GetComponent<CardTemplate>().NumberInDeck;
            if(NumOfCard <= 0)
            {
                TempCard.transform.GetChild(0).GetChild(0).FindChild("Owned").gameObject.SetActive(false);
            }
            else
            {
                TempCard.transform.GetChild(0).GetChild(0).FindChild("Owned").gameObject.SetActive(true);
            }
        }

        //Adaptive deck size
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2((211 * (Mathf.Round(AllCards.transform.childCount / 2f + 0.1f))) - 1, 590);
    }
}
