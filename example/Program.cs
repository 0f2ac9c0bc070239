// The start: plays the part of Unity's scene and player loop, and no more.
using System;
using UnityEngine;

public static class Program {
	// builds the scene that the scripts look up and the prefabs that they load
	public static void Build() {
		// Clearing the scene and the clock lets Build run again from nothing, as each test does;
		// prefabs are then overwritten by name rather than cleared.
		Scene.objects.Clear();
		Time.time = 0;
		Make("mic", typeof(MicrophoneInput));
		Make("brutal", typeof(BrutalMusic));
		GameObject player = Make("player", typeof(Renderer), typeof(Collider), typeof(PlayerScript));
		player.tag = "Player";
		player.transform.position = new Vector3(0, 2.2f, 0);
		Make("brutalPlayer", typeof(Renderer), typeof(BrutalPlayer));
		Make("fog", typeof(Renderer), typeof(Fog));
		Make("slugs", typeof(SlugManager));
		Make("jerks", typeof(JerkManager));
		// The camera script is handed a material here; the last test shows that without one it
		// logs an error and draws nothing.
		Make("camera", typeof(audioVis)).GetComponent<audioVis>().mat = new Material();
		foreach (GameObject prefab in new[] {
			Make("Slug", typeof(Rigidbody), typeof(Collider), typeof(SlugScript)),
			Make("JerkPolice", typeof(Rigidbody), typeof(Collider), typeof(JerkScript)),
			Make("Blood", typeof(Renderer)) }) {
			// Clones copy the tag but get names like "Slug(Clone)", so tagging each prefab with
			// its own name lets clones be counted by tag.
			prefab.tag = prefab.name;
			// Out of the scene, the templates neither run Update nor collide, and the tag searches
			// do not count them.
			Scene.objects.Remove(prefab);
			Resources.prefabs[prefab.name] = prefab;
		}
	}

	static GameObject Make(string name, params Type[] components) {
		GameObject g = new GameObject(name);
		foreach (Type type in components) g.AddComponent(type);
		return g;
	}

	static void Main(string[] args) {
		// The default is 30 seconds, which runs 1800 frames of 1/60 s.
		float seconds = args.Length > 0 ? float.Parse(args[0]) : 30;
		Build();
		for (int frame = 1; frame <= seconds * 60; frame++) {
			Scene.Frame(1 / 60f);
			// Prints every 30th frame, twice per simulated second.
			if (frame % 30 != 0) continue;
			GameObject brutal = GameObject.Find("brutal"), player = GameObject.FindGameObjectWithTag("Player");
			GameObject target = brutal.GetComponent<BrutalMusic>().target;
			Console.WriteLine("{0,5:0.0}s meter {1,6:0.00} volume {2:0.00} target {3} player {4} slugs {5} police {6} blood {7} spectrum {8}",
				Time.time, GameObject.Find("mic").GetComponent<MicrophoneInput>().brutalMeter, brutal.GetComponent<AudioSource>().volume,
				target ? target.name : "-", player ? string.Format("({0:0.00}, {1:0.00})", player.transform.position.x, player.transform.position.z) : "destroyed",
				GameObject.FindGameObjectsWithTag("Slug").Length, GameObject.FindGameObjectsWithTag("JerkPolice").Length,
				GameObject.FindGameObjectsWithTag("Blood").Length, GL.vertices.Count);
		}
	}
}
