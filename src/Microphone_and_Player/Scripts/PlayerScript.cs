/*
 * Shows or hides the player from microphone loudness. When touching a Slug or JerkPolice that
 * BrutalMusic on "brutal" is currently targeting while brutal, it kills it: slugs through
 * SlugScript.BeingKilled, jerks destroyed at once.
 */
using UnityEngine;

public class PlayerScript : MonoBehaviour {

	bool alive = true;
	
	// Update is called once per frame
	void Update () {
		MicrophoneInput mic = GameObject.Find ("mic").GetComponent<MicrophoneInput>();

		// With brutalVolumeStart 3.5, a meter of 3.4 gives factor about 0.03, so alpha becomes 0.
		// Below 3.325 the player stays fully opaque.
		float factor = 1 - mic.brutalMeter / BrutalMusic.brutalVolumeStart;
		//implement remanences
		if(factor < 0.05f) factor = 0;
		else factor = 1;

		Color color = gameObject.renderer.material.color;
		color = new Color(color.r,color.g,color.b,factor);
		gameObject.renderer.material.color = color;
	}
	
	void OnTriggerStay(Collider collider)
	{
		// Once alive is false, the next trigger contact deactivates the player instead of killing
		// anything.
		if(!alive)
		{
			gameObject.SetActive(false);
			return;
		}

		//killing sluggos
		if ((collider.tag == "Slug") )
		{
			BrutalMusic brutalObj = GameObject.Find("brutal").GetComponent<BrutalMusic>();
			// Only the current target dies, so touching other slugs on the way does nothing.
			if (brutalObj.beingBrutal && (brutalObj.target == collider.gameObject))
			{
				collider.GetComponent<SlugScript>().BeingKilled();
			}
		}

		//killing jerk polizei
		if ((collider.tag == "JerkPolice") )
		{
			BrutalMusic brutalObj = GameObject.Find("brutal").GetComponent<BrutalMusic>();
			if (brutalObj.beingBrutal && (brutalObj.target == collider.gameObject))
			{
				Destroy (collider.gameObject);
			}
		}
	}
}
