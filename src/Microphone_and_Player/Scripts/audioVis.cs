/*
 * After the camera renders, plots the microphone's first 512 spectrum bins in red, x across the
 * screen, height magnitude times 60.
 */
using UnityEngine;

public class audioVis : MonoBehaviour 
{
	public Material mat;
	
	void OnPostRender()
	{
		if (!mat) {
			Debug.LogError("Please Assign a material on the inspector");
			return;
		}
		
		
		
		GL.Vertex3(0,0,0);
		
		GL.PushMatrix();
		mat.SetPass(0);
		
		GL.LoadOrtho();
		// GL.LINES pairs vertices, giving 256 segments.
		GL.Begin(GL.LINES);
		
		GL.Color(Color.red);
		
		MicrophoneInput mic = GameObject.Find ("mic").GetComponent<MicrophoneInput>();
		
		float[] data = mic.getData();
		
		int quality = 512;
		for (int i = 0; i < quality; ++i)
		{
			//base
			GL.Vertex3((float)(i+1)/quality, data[i]*60, 0);
		}
		
		
		GL.End();
		GL.PopMatrix();
	}
}
