using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Core;


/// <summary>
/// Starts the device login when the scene starts; RegisterAccount must be assigned and must carry a
/// RegisterAccount component.
/// </summary>
public class DeviceLogin : MonoBehaviour {

    public GameObject RegisterAccount;

	// Use this for initialization
	void Start () {

        //For proper working of the game, we need to request a device login/create an account at the start.
       RegisterAccount.GetComponent<RegisterAccount>().RequestDeviceLogin();
        
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
