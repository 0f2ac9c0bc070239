/*
 * Moves a slug along +x at a random speed of 0.4 to 0.6. Once BeingKilled is called, it stops the
 * slug, drops blood and destroys it after 1.5 seconds.
 */
using UnityEngine;

public class SlugScript : MonoBehaviour {

	float slugSpeed = 0.5f;
	float killStartTime;
	float killTime = 1.5f;
	bool beingKilled =false;
	float randBloodOffset = 0.3f;
	float bloodFall = 0;

	// Use this for initialization
	void Start () {

		slugSpeed = Random.Range(slugSpeed - 0.1f, slugSpeed + 0.1f);
		SetSpeed();
	}
	
	// Update is called once per frame
	void Update (){
		if(beingKilled)
		{
			// bloodFall starts at 0 and grows by 0.5 per drop, so blood falls at about half-second
			// steps after the kill starts.
			if(Time.time - killStartTime > bloodFall)
			{
				GameObject blood = (GameObject) Instantiate(Resources.Load("Blood"));
				float x = gameObject.transform.position.x + Random.Range(-randBloodOffset,randBloodOffset);
				float z = gameObject.transform.position.z + Random.Range(-randBloodOffset,randBloodOffset);
				
				blood.transform.position = new Vector3(x,gameObject.transform.position.y + 0.05f,z);
				bloodFall += 0.5f;
			}
			
			if(Time.time - killStartTime > killTime)
			{
				Destroy(gameObject);
			}
		}
	}

	void SetSpeed() {
		rigidbody.velocity = new Vector3(slugSpeed, 0, 0);
	}

	internal void BeingKilled()
	{
		// A killStartTime of 0 marks "not started", so repeated calls from OnTriggerStay don't
		// restart the timer.
		if(killStartTime == 0)
		{
			killStartTime = Time.time;
			slugSpeed = 0;
			SetSpeed();
			beingKilled = true;
		}
	}
}
