// The host's part: builds the objects of the intro's scene, as the engine would load them, and runs frames.
using UnityEngine;

public static class Program{
	/// <summary>
	/// The tests look up these objects by name and by path (Logo/Sprite,
	/// LoadingScreen/Content/Loading/LoadingLine/Line), so renaming one breaks those lookups.
	/// </summary>
	public static Logo_JS Scene(){
		new GameObject("Main Camera").AddComponent<Camera>().gameObject.AddComponent<AudioSource>();
		Transform logo = new GameObject("Logo").transform;
		// The sprite and text start fully transparent; the tests expect their alpha to rise
		// together and end at 1 or more.
		Child(logo, "Sprite").AddComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
		Child(logo, "Text").AddComponent<TextMesh>().color = new Color(1f, 1f, 1f, 0f);
		GameObject streak = new GameObject("Streak");
		// The streak starts at x 10, the same value as borders.x below.
		streak.transform.position = new Vector3(10f, 0f, 0f);
		Child(streak.transform, "Lightning");
		Logo_JS intro = streak.AddComponent<Logo_JS>();
		intro.speed = 20; intro.borders = new Vector2(10f, -10f); intro.div = 5; intro.loopCount = 2;
		intro.timeScale = 0.2f; intro.slowMotionDist = 3; intro.logoShowSpeedFactor = 2f; intro.showEffAfterAlpha = 0.5f;
		intro.goToScene = "Main"; intro.whoosh = new AudioClip("whoosh"); intro.explosion = new AudioClip("explosion");
		intro.lightningBall = new GameObject("LightningBall").transform;
		intro.finalEffects = new GameObject[]{new GameObject("Sparks"), new GameObject("Flash")};
		// The effects start inactive; a test expects them to be active exactly while the sprite's
		// alpha is above 0.5.
		foreach (GameObject effect in intro.finalEffects)
			effect.SetActive(false);
		Transform screen = new GameObject("LoadingScreen").transform;
		Child(screen, "Camera").SetActive(false);
		GameObject content = Child(screen, "Content");
		Transform loading = Child(content.transform, "Loading").transform;
		Child(Child(loading, "LoadingLine").transform, "Line");
		Child(loading, "Txt_Progress").AddComponent<TextMesh>();
		content.SetActive(false);
		return intro;
	}
	static GameObject Child(Transform parent, string name){
		GameObject child = new GameObject(name);
		child.transform.parent = parent;
		return child;
	}
	public static void Main(){
		Logo_JS intro = Scene();
		float timeScale = 1f;
		// At 60 frames per real second, the 10000-frame cap ends the run after about 167 real
		// seconds if goToScene never loads.
		for (int frame = 0; frame < 10000 && Application.loadedLevelName != intro.goToScene; frame++){
			Engine.Frame(1f / 60f);
			// The left operand is read before the assignment, so this compares the old scale with
			// the new one and prints only when it changes, for example once on 1 to 0.2 and once
			// on the way back.
			if (timeScale != (timeScale = Time.timeScale))
				System.Console.WriteLine($"Time.timeScale {timeScale} at x {intro.transform.position.x:F2}");
		}
	}
}
