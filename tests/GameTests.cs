/*
 * Plays the scene built by Program.Build through the stub's frame loop, with the microphone
 * hearing a WAV file written to the temp folder and named by MICROPHONE_WAV. Each test calls Start
 * to write its audio and rebuild the scene, then moves time on with Run or RunUntil at 60 frames a
 * second. It then checks the meter, the music's target and volume, counts of objects by tag,
 * material alphas and the vertices that GL recorded. The scene, the clock, the environment
 * variable and the noise generator are static, so every test relies on Start to reset the scene
 * and the clock.
 */
using System;
using System.IO;
using System.Linq;
using NAudio.Wave;
using UnityEngine;
using Xunit;

// The game, played through the example's scene and the stand-in's frames; one class, so the tests run one after another.
public class GameTests {
	static readonly Vector3 origin = new Vector3(0, 2.2f, 0);
	/// <summary>
	/// Seeded so the noise can be repeated; the generator is shared, so a test's noise depends on
	/// which tests ran before it.
	/// </summary>
	static System.Random random = new System.Random(1);

	// builds the scene with a microphone that hears sample(i) at 44100 Hz for the given seconds
	static void Start(float seconds, Func<int, float> sample) {
		string path = Path.Combine(Path.GetTempPath(), "microphone.wav");
		using (WaveFileWriter writer = new WaveFileWriter(path, WaveFormat.CreateIeeeFloatWaveFormat(44100, 1)))
			for (int i = 0; i < seconds * 44100; i++) writer.WriteSample(sample(i));
		// The stub's Microphone.Start reads this variable each time it is called, so it is set
		// before the scene is built.
		Environment.SetEnvironmentVariable("MICROPHONE_WAV", path);
		Program.Build();
	}

	/// <summary>
	/// Uniform noise between -volume and volume.
	/// </summary>
	static float Noise(float volume) { return volume * (float)(random.NextDouble() * 2 - 1); }
	/// <summary>
	/// Run(1 / 60f) runs one frame, since only i = 0 is below 1.
	/// </summary>
	static void Run(float seconds) { for (int i = 0; i < seconds * 60; i++) Scene.Frame(1 / 60f); }
	/// <summary>
	/// Stops after 1800 frames (30 s) even when the condition is never met, so the asserts that
	/// follow then fail instead of the loop hanging.
	/// </summary>
	static void RunUntil(Func<bool> done) { for (int i = 0; i < 1800 && !done(); i++) Scene.Frame(1 / 60f); }
	static GameObject[] All(string tag) { return GameObject.FindGameObjectsWithTag(tag); }
	static GameObject Spawn(string prefab, Vector3 position) {
		GameObject g = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefab));
		g.transform.position = position;
		return g;
	}
	static float Alpha(string name) { return GameObject.Find(name).renderer.material.color.a; }
	static MicrophoneInput Mic { get { return GameObject.Find("mic").GetComponent<MicrophoneInput>(); } }
	static BrutalMusic Music { get { return GameObject.Find("brutal").GetComponent<BrutalMusic>(); } }
	static GameObject Player { get { return GameObject.FindGameObjectWithTag("Player"); } }

	[Fact]
	public void TheMeterStaysLowWhenQuietAndRisesFarWhenLoud() {
		Start(3, i => Noise(0.001f));
		Run(3);
		Assert.InRange(Mic.brutalMeter, 0, 1);
		Start(3, i => Noise(0.5f));
		Run(3);
		// With this noise, the meter must pass 3 × 3.5 = 10.5.
		Assert.True(Mic.brutalMeter > 3 * 3.5f);
	}

	[Fact]
	public void LoudnessSwellsTheMusicAndChargesTheClosestEnemyUntilQuietAgain() {
		Start(8, i => Noise(0.5f));
		// One frame first, so every script has had Start before the police are added.
		Run(1 / 60f);
		Spawn("JerkPolice", new Vector3(0, 1.9f, 4.4f));
		RunUntil(() => Music.target);
		GameObject target = Music.target;
		// The expected target is whichever slug or police is nearest the player's starting point.
		Assert.Same(All("Slug").Concat(All("JerkPolice")).OrderBy(e => (origin - e.transform.position).sqrMagnitude).First(), target);
		Run(0.5f);
		// A squared distance under 0.1 means within about 0.32 units of the target raised by 0.2.
		Assert.True((target.transform.position + new Vector3(0, 0.2f, 0) - Player.transform.position).sqrMagnitude < 0.1f);
		Run(5);
		Assert.Equal(1, Music.audio.volume);
		RunUntil(() => Music.audio.volume < 0.3f);
		Assert.NotNull(Music.target);
		RunUntil(() => Music.audio.volume == 0);
		Assert.Null(Music.target);
		Run(3);
		Assert.True((Player.transform.position - origin).sqrMagnitude < 0.0001f);
	}

	[Fact]
	public void TouchingTheTargetedSlugStopsAndBleedsItUntilItDiesAndTheNextIsTargeted() {
		Start(8, i => Noise(0.5f));
		RunUntil(() => All("Blood").Length > 0);
		GameObject slug = Music.target;
		float bled = Time.time;
		Assert.Equal(0, slug.GetComponent<Rigidbody>().velocity.x);
		RunUntil(() => !slug);
		// Death comes 1.5 s after the first blood, about 90 frames, within 0.05 s.
		Assert.InRange(Time.time - bled, 1.45f, 1.55f);
		Assert.Equal(4, All("Blood").Length);
		Run(1 / 60f);
		Assert.True(Music.target && Music.target != slug);
	}

	[Fact]
	public void ChargingTheClosestJerkPoliceDestroysItAndTheNextIsTargeted() {
		Start(3, i => Noise(0.5f));
		Run(1 / 60f);
		GameObject jerk = Spawn("JerkPolice", new Vector3(0, 1.9f, 0));
		RunUntil(() => !jerk);
		Assert.False(jerk);
		Assert.NotNull(Player);
		Run(1 / 60f);
		Assert.True(Music.target && Music.target != jerk);
	}

	[Fact]
	public void TouchingEnemiesThatAreNotTargetedHarmsNoOne() {
		Start(1, i => 0);
		Run(1 / 60f);
		Spawn("Slug", origin);
		Spawn("JerkPolice", origin);
		Run(1);
		Assert.Empty(All("Blood"));
		Assert.NotNull(Player);
	}

	[Fact]
	public void ThirtySlugsStartScatteredAndMoreComeFromTheLeftAllMovingRight() {
		Start(1, i => 0);
		Run(1 / 60f);
		GameObject[] first = All("Slug");
		Assert.Equal(30, first.Length);
		Vector3[] start = first.Select(s => s.transform.position).ToArray();
		Assert.All(start, p => {
			Assert.InRange(p.x, -11.5f, 11.5f);
			Assert.InRange(p.z, -4.4f, 4.4f);
			Assert.Equal(1.9f, p.y);
		});
		Run(4);
		// A speed between 0.4 and 0.6 a second gives 1.6 to 2.4 units of travel over 4 s, with
		// 0.01 of slack.
		Assert.All(first, (s, i) => Assert.InRange((s.transform.position - start[i]).x, 0.4f * 4 - 0.01f, 0.6f * 4 + 0.01f));
		GameObject[] later = All("Slug").Except(first).ToArray();
		Assert.NotEmpty(later);
		// New slugs start at -11.5 and have moved at most 0.6 × 3 = 1.8 units.
		Assert.All(later, s => Assert.InRange(s.transform.position.x, -11.5f, -11.5f + 0.6f * 3));
	}

	[Fact]
	public void AJerkPoliceComesFromTheLeftOnce20SecondsHavePassed() {
		Start(1, i => 0);
		Run(19.9f);
		Assert.Empty(All("JerkPolice"));
		Run(1);
		Assert.InRange(All("JerkPolice").Single().transform.position.x, -11.3f, -10.8f);
	}

	[Fact]
	public void ThePlayerTurnsBrutalAndTheFogThickensWithTheMusic() {
		Start(8, i => Noise(i < 44100 ? 0.01f : 0.5f));
		Run(1);
		Assert.InRange(Mic.brutalMeter, 0.1f, 1);
		Assert.Equal(1, Alpha("player"));
		Assert.Equal(Mic.brutalMeter / 3.5f / 2, Alpha("brutalPlayer"), 5);
		Assert.Equal(0, Alpha("fog"));
		Run(3);
		Assert.Equal(0, Alpha("player"));
		Assert.Equal(Mic.brutalMeter / 3.5f, Alpha("brutalPlayer"), 5);
		Assert.Equal(0.3f, Alpha("fog"), 5);
	}

	[Fact]
	public void TheSpectrumIsDrawnInRedPeakingAtTheBinOfATone() {
		// 100 cycles every 2048 samples puts the tone in bin 100 of a transform over 2048 samples,
		// which GetSpectrumData uses when 1024 values are requested.
		Start(2, i => 0.5f * (float)Math.Sin(2 * Math.PI * 100 * i / 2048));
		Run(1);
		Assert.Equal(512, GL.vertices.Count);
		Assert.Equal(Color.red, GL.color);
		Vector3 peak = GL.vertices.OrderBy(v => v.y).Last();
		Assert.Equal(101 / 512f, peak.x);
		Assert.Equal(Mic.getData()[100] * 60, peak.y);
		// Removing the material checks the error path, and Console.Error is captured because
		// Debug.LogError writes there.
		GameObject.Find("camera").GetComponent<audioVis>().mat = null;
		StringWriter log = new StringWriter();
		Console.SetError(log);
		Run(1 / 60f);
		Assert.Contains("Please Assign a material on the inspector", log.ToString());
		Assert.Empty(GL.vertices);
	}
}
