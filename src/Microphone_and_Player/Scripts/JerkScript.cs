using UnityEngine;

public class JerkScript : MonoBehaviour {

	float jerkSpeed = 0.5f;

	// Use this for initialization
	void Start () {
		
		// Speed is picked once, in 0.4..0.6, moving along +x.
		jerkSpeed = Random.Range(jerkSpeed - 0.1f, jerkSpeed + 0.1f);
		SetSpeed();
	}
	
	// Update is called once per frame
	void Update (){

	}

	void SetSpeed() {
		rigidbody.velocity = new Vector3(jerkSpeed, 0, 0);
	}
}
