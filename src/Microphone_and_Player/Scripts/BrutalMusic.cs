using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class BrutalMusic : MonoBehaviour {
	/// <summary>
	/// brutalMeter above this raises brutality. PlayerScript and BrutalPlayer also divide by it to
	/// fade the player.
	/// </summary>
	internal static float brutalVolumeStart = 3.5f; //first brutal stage

	private float brutality = 0; //current level of brutality (0-1)
	private float brutalThreshold = 1; //how high can brutality get?
	private Vector3 origin = new Vector3(0,2.2f,0);
	internal bool beingBrutal = false;
	internal GameObject target = null; //the Slug targeted for brutal killage
	
	/// <summary>
	/// Copied at the start of Update, so Fog reads the previous frame's volume (0..1).
	/// </summary>
	internal static float vol;

	// Use this for initialization
	void Start () {
		// Music starts silent; its volume then follows brutality.
		audio.volume = 0;
		audio.mute = false;
	}
	
	// Update is called once per frame
	void Update () {
		vol = audio.volume;
		
		// For example, a brutalMeter of 5.5 adds 0.2*(5.5-3.5)=0.4 per second, so brutality
		// reaches 0.3 after 0.75 s.
		MicrophoneInput mic = GameObject.Find ("mic").GetComponent<MicrophoneInput>();
		//in player's control: if you want to start being brutal, stay loud until the brutality kicks in

		//control the level of brutality inside this music script
		if(mic.brutalMeter > brutalVolumeStart) brutality += 0.2f*(mic.brutalMeter - brutalVolumeStart)*Time.deltaTime;
		else if(mic.brutalMeter > 1) brutality -= 0.2f*(mic.brutalMeter)*Time.deltaTime;
		else brutality -= 0.3f*(mic.brutalMeter)*Time.deltaTime;

		//limit brutanslität
		brutality = (brutality > brutalThreshold)? brutalThreshold : brutality;
		// Clamped to 0..brutalThreshold so the volume stays in 0..1. Start (0.3) sits above stop
		// (0.15), so between them the state holds instead of toggling.
		brutality = (brutality < 0)? 0 : brutality;
		
		//handling when bruatlity is enough
		if(brutality > 0.3f) StartBrutality();
		else if(brutality < 0.15f) StopBrutality();
		
		//provide the music volume based on brutal level
		audio.volume = brutality;
		
		//move player appropriately
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		// A destroyed target tests false, which falls through to the restart branch.
		if(target)
		{
			Vector3 pos = target.transform.position;
			pos = new Vector3(pos.x, pos.y + 0.2f, pos.z);
			player.transform.position = Vector3.Lerp(player.transform.position,pos,5*Time.deltaTime);
		}
		//if the brutality was just stopped, restart it if player is still loud
		else if(beingBrutal) 
		{	
			// Cleared first, because StartBrutality only searches while beingBrutal is false.
			beingBrutal = false;
			StartBrutality();
		}
		//otherwise return to original spot near the bennie
		else
		{
			player.transform.position = Vector3.Lerp(player.transform.position,origin,5*Time.deltaTime);
		}
	}

	/// <summary>
	/// Picks the Slug or JerkPolice nearest origin, not nearest the player, using squared distance.
	/// It does nothing while already brutal.
	/// </summary>
	private void StartBrutality()
	{
		//find closest enemy to go for
		float minDist = float.PositiveInfinity;
		int minIndex = -1;
		if(!beingBrutal)
		{

			GameObject[] enemies = GameObject.FindGameObjectsWithTag("Slug");
			for(int i=0; i<enemies.Length; i++)
			{
				if ((origin - enemies[i].transform.position).sqrMagnitude < minDist)
				{
					minDist = (origin - enemies[i].transform.position).sqrMagnitude;
					minIndex = i;
				}
			}

			//And also the jerks
			bool hasJerk = false;
			GameObject[] jerks = GameObject.FindGameObjectsWithTag("JerkPolice");
			for(int i=0; i<jerks.Length; i++)
			{
				if ((origin - jerks[i].transform.position).sqrMagnitude < minDist)
				{
					minDist = (origin - jerks[i].transform.position).sqrMagnitude;
					minIndex = i;
					hasJerk = true;
				}
			}

			if(!hasJerk) target = enemies[minIndex];
			else target = jerks[minIndex];

			beingBrutal = true;
		}
	}

	private void StopBrutality()
	{
		target = null;
		beingBrutal = false;
	}
}
