using UnityEngine;

//for controling fog fade in / out

public class Fog : MonoBehaviour {
	private float maxAlpha = 0.3f;

	// Update is called once per frame
	void Update () {
		// vol is in 0..1, so fog alpha spans 0..0.3.
		float ratio = BrutalMusic.vol * maxAlpha;
		Color color = gameObject.renderer.material.color;
		color = new Color(color.r,color.g,color.b,ratio);
		gameObject.renderer.material.color = color;
	}
}
