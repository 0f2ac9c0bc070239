using UnityEngine;

public class JerkScript : MonoBehaviour {

	float slugSpeed = 0.5f;

	// Use this for initialization
	void Start () {
		
		slugSpeed = Random.Range(slugSpeed - 0.1f, slugSpeed + 0.1f);
		SetSpeed();
	}
	
	// Update is called once per frame
	void Update (){

	}

	void SetSpeed() {
		rigidbody.velocity = new Vector3(slugSpeed, 0, 0);
	}
}
