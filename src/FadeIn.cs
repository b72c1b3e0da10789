/*
 * Fades out the black Fader image after Start. The image stays opaque for the first 0.25 seconds,
 * then its alpha falls as delayTime/0.75 (0.5 with 0.375 seconds left), and it is disabled once
 * delayTime reaches zero.
 */
using UnityEngine;

public class FadeIn : MonoBehaviour {
	
	public UnityEngine.UI.Image Fader;
	public float delayTime;

	// Use this for initialization
	void Start () {
		delayTime = 1.0f;
	
	}
	
	// Update is called once per frame
	void Update () {
				
		if (delayTime >= 0)
		{
			delayTime -= Time.deltaTime;
		}
		if (delayTime <= 0.75f)
		{
			Fader.color = new Color(0,0,0,1 - ((0.75f - delayTime)/0.75f));
		}
		else if (delayTime <= 1.0f)
		{
			Fader.color = new Color(0,0,0,1);			
		}
		else {
			Fader.color = new Color(0,0,0,0);
		}
		if (delayTime <= 0)
		{
			Fader.enabled = false;	
		}
		else {
			Fader.enabled = true;
		}
	}
}
