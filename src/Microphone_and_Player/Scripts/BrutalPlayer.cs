using UnityEngine;

//fades player in as brutal getting high
public class BrutalPlayer : MonoBehaviour {
	// Update is called once per frame
	void Update () {
		MicrophoneInput mic = GameObject.Find ("mic").GetComponent<MicrophoneInput>();
		
		// The factor is 1 at brutalMeter 3.5. Below 0.5 it is halved, e.g. meter 1.4 gives 0.4,
		// which becomes 0.2.
		float factor = mic.brutalMeter / BrutalMusic.brutalVolumeStart;
		if(factor < 0.5f) factor /= 2; //fade slower (longer)

		Color color = gameObject.renderer.material.color;
		color = new Color(color.r,color.g,color.b,factor);
		gameObject.renderer.material.color = color;
	}
}
