using UnityEngine;
using UnityEngine.UI;

public class GameMessage : MonoBehaviour
{
    private float MsgTime;
    private bool MsgShown;

	// Use this for initialization
	void Start ()
    {
	    
	}
	
	// Update is called once per frame
	void Update ()
    {
	    if(MsgShown)
        {
            MsgTime -= Time.deltaTime;
            if(MsgTime <= 0.0f)
            {
                MsgTime = 0.0f;
                MsgShown = false;
                transform.GetChild(0).gameObject.SetActive(false);
            }
        }
	}

    /// <summary>
    /// Shows the first child's text for Duration seconds. A new call restarts the countdown from Duration
    /// instead of adding to what remains.
    /// </summary>
    public void ShowMsg(string MsgText, float Duration)
    {
        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(0).GetComponent<Text>().text = MsgText;
        MsgTime = Duration;
        MsgShown = true;
    }
}
