using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MicrophoneInput : MonoBehaviour {
	internal float brutalMeter; //this is accessed by EVERYTHING else for the brutality analog
	private float currentLoudness = 0;
	private float loudnessMultiplier = 10; //for controling sensitivity

	// Use this for initialization
	void Start () {
		// null selects the default mic. It records into a looping 1-second clip at 44100 Hz.
		audio.clip = Microphone.Start(null, true, 1, 44100);
		audio.loop = true;
		// Muted so the mic input is not heard.
		audio.mute = true;
		audio.Play();
	}
	
	// Update is called once per frame
	void Update () {
		currentLoudness = 0;
		float[] data = getData();
		for(int i=0; i<data.Length; i++) currentLoudness += data[i]*loudnessMultiplier;

		//lerp our loudness to smooth out the sensory changeover
		float smooth = 0.4f;
		// Closes 0.4*deltaTime of the gap each frame, about 0.7% at 60 fps, so the meter lags by
		// seconds.
		brutalMeter =  Mathf.Lerp(brutalMeter,currentLoudness,smooth*Time.deltaTime);
	}

	internal float[] getData()
	{
		// GetSpectrumData needs a power-of-two length from 64 to 8192.
		float[] data = new float[1024];
		audio.GetSpectrumData(data,0,FFTWindow.BlackmanHarris);
		return data;
	}
}
