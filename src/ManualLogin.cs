using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Core;

public class ManualLogin : MonoBehaviour {

    public GameObject LoginDialog;

    // Use this for initialization
    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
	
	}


    //Display Login-Dialog
    public void ShowLoginDialog()
    {
        // LoginDialog must carry a UIWindow; the dialog is only ever shown here, never hidden.
        LoginDialog.GetComponent<UIWindow>().Show();
    }

    
}
