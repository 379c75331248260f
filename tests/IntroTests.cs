/*
 * Each test builds a fresh scene with Engine.Reset and then Program.Scene, since all engine state
 * is static. Each test then drives 1/60-second frames through Run. The stub reports sounds,
 * instantiations, destructions and scene loads as console lines, so the captured console output
 * serves as a timestamped event log. Assertions inspect that log and the scene objects directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One class: the engine's state is static.
public class IntroTests{
	readonly Logo_JS intro;
	readonly SpriteRenderer sprite;
	readonly List<(float time, string line)> log = new();
	public IntroTests(){
		Engine.Reset();
		this.intro = Program.Scene();
		// Several tests use the sprite's alpha as the gauge for how far the logo fade has got.
		this.sprite = (SpriteRenderer)GameObject.Find("Logo").transform.Find("Sprite").GetComponent(typeof(SpriteRenderer));
	}
	// Runs frames until done, logging console lines with the game time; returns the frame count.
	int Run(Func<bool> done){
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		int frames = 0;
		for (; !done(); frames++){
			// A bound of 3000 frames makes a run that never finishes fail instead of hang.
			Assert.True(frames < 3000);
			Engine.Frame(1f / 60f);
			// Lines are stamped with the game time after the frame, which Time.timeScale slows.
			// Clearing the buffer next ensures each line is logged once.
			this.log.AddRange(output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(line => (Time.time, line.Trim())));
			output.GetStringBuilder().Clear();
		}
		return frames;
	}
	List<(float time, string line)> Logged(string start) => this.log.Where(entry => entry.line.StartsWith(start)).ToList();

	[Fact]
	public void SweepGoesLeftFirstTurnsAtShrinkingBordersAndStopsPastTheLast(){
		Transform streak = this.intro.transform, lightning = streak.Find("Lightning");
		List<(float x, float z, float y)> turns = new();
		float z = streak.localScale.z;
		this.Run(() => {
			// The left operand keeps the old z, so a turn is recorded only on the frame the sign
			// of the scale flips.
			if (z != (z = streak.localScale.z))
				turns.Add((streak.position.x, z, lightning.localEulerAngles.y));
			return Application.loadedLevelName != null;
		});
		Assert.Equal(new[]{(-1f, 90f), (1f, -90f), (-1f, 90f), (1f, -90f)}, turns.Select(turn => (turn.z, turn.y)));
		float[] borders = {10f, -10f, 8f, -8f};
		// At speed 20, one frame moves the streak 20/60 ≈ 0.333, so each turn must lie within one
		// step of its border: 10, -10, then 8, -8.
		Assert.All(turns.Zip(borders), turn => Assert.InRange(turn.First.x, turn.Second - 0.34f, turn.Second + 0.34f));
		Assert.Equal(new Vector2(6f, -6f), this.intro.borders);
		Assert.InRange(streak.position.x, 6f, 6.34f);
	}

	[Fact]
	public void EachPassPlaysOneWhooshAndLeavesOneBallForOnePointTwoSeconds(){
		this.Run(() => this.Logged("Destroyed").Count == 4);
		Assert.Equal(4, this.Logged("Sound whoosh").Count);
		var balls = this.Logged("Instantiated LightningBall(Clone)");
		// Vector3 prints "(x, y, z)" with one decimal, so splitting "at (10.0, 0.5, 0.0)" on ", "
		// gives "0.5", the y value.
		Assert.Equal(new[]{"0.5", "0.0", "0.5", "0.0"}, balls.Select(ball => ball.line.Split(", ")[1]));
		// The 1.217 bound is 1.2 plus about one 1/60 frame, because a timer fires only at the end
		// of the first frame whose game time reaches it.
		Assert.All(this.Logged("Destroyed LightningBall(Clone)").Zip(balls), ball => Assert.InRange(ball.First.time - ball.Second.time, 1.199f, 1.217f));
	}

	[Fact]
	public void SlowMotionOnlyNearTheCentreOfTheLastRightwardPass(){
		AudioSource audio = (AudioSource)Camera.main.GetComponent(typeof(AudioSource));
		int slowFrames = 0;
		this.Run(() => {
			float x = this.intro.transform.position.x;
			if (Time.timeScale != 1f){
				slowFrames++;
				Assert.True(this.intro.borders.x == 6f && x >= -3f && x <= 3f);
				Assert.Equal((0.2f, 0.2f), (Time.timeScale, audio.pitch));
				// 0.02 × 0.2 = 0.004, checked to six decimals.
				Assert.Equal(0.004, Time.fixedDeltaTime, 6);
			}
			// Stops once the streak has moved past x 3 on the pass where borders.x is 6.
			return this.intro.borders.x == 6f && x > 3f;
		});
		Assert.True(slowFrames > 0);
		Assert.Equal((1f, 0.02f, 1f), (Time.timeScale, Time.fixedDeltaTime, audio.pitch));
	}

	[Fact]
	public void LogoFadesInAndTheFinalEffectsStartOnceWithTheExplosion(){
		TextMesh text = (TextMesh)GameObject.Find("Logo").transform.Find("Text").GetComponent(typeof(TextMesh));
		this.Run(() => {
			Assert.Equal(this.sprite.color.a, text.color.a);
			Assert.All(this.intro.finalEffects, effect => Assert.Equal(this.sprite.color.a > 0.5f, effect.activeSelf));
			return Application.loadedLevelName != null;
		});
		Assert.True(this.sprite.color.a >= 1f);
		Assert.Single(this.Logged("Sound explosion"));
	}

	[Fact]
	public void NextSceneLoadsBehindTheLoadingScreenFollowingTheProgress(){
		Transform screen = GameObject.Find("LoadingScreen").transform, line = screen.Find("Content/Loading/LoadingLine/Line");
		TextMesh progress = (TextMesh)screen.Find("Content/Loading/Txt_Progress").GetComponent(typeof(TextMesh));
		this.Run(() => this.sprite.color.a >= 1f);
		Assert.Equal(2, this.Run(() => screen.Find("Content").gameObject.activeSelf));
		Assert.True(screen.Find("Camera").gameObject.activeSelf);
		// Find skips removed and inactive objects, and a null result converts to false.
		Assert.False(GameObject.Find("Logo") || GameObject.Find("Lightning"));
		List<(string, float)> shown = new();
		this.Run(() => {
			// The frame on which the scene loads is not recorded.
			if (Application.loadedLevelName == null)
				shown.Add((progress.text, line.localScale.x));
			return Application.loadedLevelName == "Main";
		});
		Assert.Equal(new[]{("0%", 0f), ("25%", 0.25f), ("50%", 0.5f), ("75%", 0.75f), ("100%", 1f)}, shown);
		Assert.Equal(Vector3.one, line.localScale);
	}

	[Fact]
	public void NextSceneLoadsWithTheLoadingScreenLeftAloneWhenItIsInactive(){
		GameObject screen = GameObject.Find("LoadingScreen");
		// With the root inactive, its children also fail activeInHierarchy, so GameObject.Find
		// cannot reach them.
		screen.SetActive(false);
		this.Run(() => Application.loadedLevelName == "Main");
		Assert.False(screen.transform.Find("Content").gameObject.activeSelf);
		Assert.True(GameObject.Find("Logo"));
	}

	[Fact]
	public void BundleLoaderHoldsTheSceneUntilScenesLoadedIsSet(){
		new GameObject("LoadFromOBB");
		this.Run(() => this.sprite.color.a >= 1f);
		int frames = 0;
		// The post-increment returns true on the 61st check, after exactly 60 frames have run.
		this.Run(() => frames++ == 60);
		Assert.Null(Application.loadedLevelName);
		this.intro.scenesLoaded = true;
		Engine.Frame(1f / 60f);
		Assert.Equal("Main", Application.loadedLevelName);
	}
}
