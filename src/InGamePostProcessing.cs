using UnityEngine;

public class InGamePostProcessing : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Mobile runs at a lower frame cap without the post-processing and ambient occlusion
		// effects.
		if (Application.isMobilePlatform)
		{
			Application.targetFrameRate = 23;
		}
		else
		{
			Application.targetFrameRate = 45;
			GetComponent<ScionEngine.ScionPostProcess>().enabled = true;
			// Requires an object named "WorldCamera" carrying that ambient occlusion component,
			// otherwise this throws.
			GameObject.Find ("WorldCamera").GetComponent<UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusion>().enabled = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
