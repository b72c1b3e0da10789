/*
 * Keeps the first GameSparksManager alive across scene loads and destroys every later copy, so one
 * instance persists.
 */
using UnityEngine;	
using GameSparks.Core;
using GameSparks.Api.Messages;

public class GameSparksManager : MonoBehaviour {

	 static GameSparksManager instance = null;

	void Awake()
    {
        if (instance == null)
        {
            instance = this;  
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject); 
        }
	}
}
