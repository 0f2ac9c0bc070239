/*
 * Spawns JerkPolice prefabs from Resources on a timer. The first one appears once game time passes
 * 20 seconds, and after that one comes at the left edge every 40 seconds.
 */
using UnityEngine;

public class JerkManager : MonoBehaviour {

	float timeToCreate;
	float randTime = 20;

	// Use this for initialization
	void Start () {
		timeToCreate = 20;

		for(int i=0; i<0; i++)
		{
			GameObject jerk = (GameObject) Instantiate(Resources.Load("JerkPolice"));
			float y = Random.Range(-4.4f,4.4f);
			float x = Random.Range(-11.5f,11.5f);
			jerk.transform.position = new Vector3(x, 1.9f, y);
			timeToCreate = Time.time + Random.Range(1,randTime);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.time > timeToCreate) {
			GameObject jerk = (GameObject) Instantiate(Resources.Load("JerkPolice"));
			float y = Random.Range(-4.4f,4.4f);
			jerk.transform.position = new Vector3(-11.5f, 1.9f, y);
			// 2*randTime gives a fixed 40-second gap, with no random part.
			timeToCreate = Time.time + 2*randTime;
		}
	}
}
