/*
 * Slides a config panel open or closed by moving the right anchor of its RectTransform, and shows
 * or hides tab objects around the move. TogglePanel flips the target state and starts the slide.
 * Update then moves the anchor each frame until it reaches 0.99 when opening or 0.5 when closing.
 */
using UnityEngine;
using UnityEngine.UI;

public class NationConfigArrow : MonoBehaviour
{
    private bool PanelShown;
    public RectTransform ConfigPanel;
    public GameObject Tab1, Tab2, Tab3, Tab4, Tab5;
    public GameObject TabsContent;
    public GameObject DeckEditTab1, DeckEditTab2, DeckEditTab3, DeckEditTab4;
    public GameObject DeckEditTabsContent;
    private bool PanelReady = true;

	// Use this for initialization
	void Start ()
    {
	    
	}
	
	// Update is called once per frame
	void Update ()
    {
	    if(PanelShown && !PanelReady)
        {
            // At 2 per second, the slide from 0.5 to 0.99 takes about a quarter of a second.
            ConfigPanel.anchorMax = new Vector2(ConfigPanel.anchorMax.x + (Time.deltaTime * 2.0f), ConfigPanel.anchorMax.y);
            if(ConfigPanel.anchorMax.x >= 1.0f - 0.01f)
            {
                ConfigPanel.anchorMax = new Vector2(1.0f - 0.01f, ConfigPanel.anchorMax.y);
                PanelReady = true;

                // These tabs are switched on only once the panel has fully opened.
                Tab1.SetActive(true);
                Tab2.SetActive(true);
                Tab3.SetActive(true);
                Tab5.SetActive(true);
                DeckEditTab1.SetActive(true);
                DeckEditTab2.SetActive(true);
                DeckEditTab3.SetActive(true);
                DeckEditTab4.SetActive(true);
            }
        }

        if(!PanelShown && !PanelReady)
        {
            ConfigPanel.anchorMax = new Vector2(ConfigPanel.anchorMax.x - (Time.deltaTime * 2.0f), ConfigPanel.anchorMax.y);
            if(ConfigPanel.anchorMax.x <= 0.5f)
            {
                ConfigPanel.anchorMax = new Vector2(0.5f, ConfigPanel.anchorMax.y);
                PanelReady = true;
            }
        }
	}

    public void TogglePanel()
    {
        // Toggling during a slide reverses it from the anchor's current position.
        PanelShown = !PanelShown;
        PanelReady = false;

        Tab1.SetActive(Tab1.GetComponent<UITab>().isOn);
        Tab2.SetActive(Tab2.GetComponent<UITab>().isOn);
        Tab3.SetActive(Tab3.GetComponent<UITab>().isOn);
        Tab5.SetActive(Tab5.GetComponent<UITab>().isOn);
        // During the slide, each deck edit tab follows the on state of the nation tab with the
        // same number.
        DeckEditTab1.SetActive(Tab1.GetComponent<UITab>().isOn);
        DeckEditTab2.SetActive(Tab2.GetComponent<UITab>().isOn);
        DeckEditTab3.SetActive(Tab3.GetComponent<UITab>().isOn);
        DeckEditTab4.SetActive(Tab4.GetComponent<UITab>().isOn);
    }
}
