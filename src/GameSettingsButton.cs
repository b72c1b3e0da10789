/*
 * Plays a click sound and toggles the game menu window when ToggleMenu is called. It uses the
 * SoundEffects click source and Game Menu window, which Start looks up by scene object name, so
 * ToggleMenu needs Start to have run.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSettingsButton : MonoBehaviour
{
    private GameObject SoundManager;
    private AudioSource Click;
    private UIWindow GameMenu;

	// Use this for initialization
	void Start ()
    {
        SoundManager = GameObject.Find("SoundEffects");
        Click = SoundManager.transform.FindChild("Click").GetComponent<AudioSource>();
        GameMenu = GameObject.Find("Game Menu").GetComponent<UIWindow>();
    }
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void ToggleMenu()
    {
        Click.Play();
        GameMenu.Toggle();
    }
}
