/*
 * Animates an intro object sweeping left and right along the world x axis, narrowing its
 * turnaround borders each lap. On the last pass it slows time near the center, fades in a logo and
 * then switches scenes. Update drives all of it: direction flags flip at each border, and one-shot
 * flags allow one lightning ball and one whoosh per pass. showLogo hands control to the fade, and
 * timeNow schedules the scene switch. GoToMain either waits for scenesLoaded when a bundle loader
 * object exists, or loads asynchronously with an optional progress bar.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
#pragma warning disable 0219, 0618, 0168

[System.Serializable]
public class Logo_JS:MonoBehaviour{
	public string goToScene;
	public Transform lightningBall;
	public int speed;
	public int div;
	public int loopCount;
	public float timeScale;
	public int slowMotionDist;
	public Vector2 borders;
	private bool moveRight;
	private int loop;
	private Vector2 _borders;
	private bool move;
	private bool instantiateLightBall;
	private bool showLogo;
	public GameObject[] finalEffects;
	public float logoShowSpeedFactor;
	public float showEffAfterAlpha;
	public AudioClip whoosh;
	public AudioClip explosion;
	private SpriteRenderer logoRend;
	private TextMesh logoTxt;
	private bool playWhooshSnd;
	private float timeNow;
	private Transform lightning;
	[HideInInspector]public bool scenesLoaded;//when using loading from scene bundles
	/// <summary>
	/// timeNow starts at infinity so the scene-switch check in Update cannot fire until the fade
	/// sets a real time.
	/// </summary>
	public Logo_JS(){
		this.move=true;
		this.instantiateLightBall=true;
		this.playWhooshSnd=true;
		this.timeNow=float.PositiveInfinity;
	}
	public virtual void Start (){
		this._borders = this.borders;
		this.logoRend = ((SpriteRenderer)(GameObject.Find("Logo").transform.Find("Sprite").GetComponent(typeof(SpriteRenderer))));
		this.logoTxt = ((TextMesh)(GameObject.Find("Logo").transform.Find("Text").GetComponent(typeof(TextMesh))));
		this.lightning = this.transform.Find("Lightning");
		// moveRight is false when Start runs, so this always orients the object for a first
		// leftward pass.
		if (!this.moveRight){
			this.moveRight = false;
			this.instantiateLightBall = true;
			this.playWhooshSnd = true;
			Vector3 scale = this.transform.localScale;
			// Negating only a positive z makes z negative whatever its starting sign; the left
			// border branch does the reverse to make it positive.
			scale.z = scale.z * (scale.z > 0 ? -1 : 1);
			this.transform.localScale = scale;
			this.lightning.localEulerAngles = new Vector3(0f,90f,0f);
		}
	}
	public virtual void Update (){
		Vector3 scale;
		if (this.move){
			if (this.moveRight){
				this.transform.Translate(Vector3.right * Time.deltaTime * this.speed, Space.World);
				if (this.transform.position.x > 1.0f && this.instantiateLightBall){
					// The spawned ball is destroyed 1.2 seconds later, and the flag limits it to
					// one per pass.
					UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(this.lightningBall,this.transform.position,Quaternion.identity).gameObject, 1.2f);
					this.instantiateLightBall = false;
				}
				if (this.transform.position.x > -6.0f && this.playWhooshSnd){
					((AudioSource)(Camera.main.GetComponent(typeof(AudioSource)))).PlayOneShot(this.whoosh);
					this.playWhooshSnd = false;
				}
				// This runs only after loopCount laps, while x is within slowMotionDist of zero.
				// fixedDeltaTime is scaled from its 0.02 default, so a timeScale of 0.2 gives
				// 0.004. The camera audio pitch follows the same factor.
				if (this.loop>=this.loopCount && this.transform.position.x > -this.slowMotionDist && this.transform.position.x < this.slowMotionDist) {
					Time.timeScale = this.timeScale;
					Time.fixedDeltaTime = this.timeScale * 0.02f;
					((AudioSource)(Camera.main.GetComponent(typeof(AudioSource)))).pitch = this.timeScale;
					this.showLogo = true;
				}
				else if (this.loop>=this.loopCount && this.transform.position.x > this.slowMotionDist) {
					Time.timeScale = 1.0f;
					Time.fixedDeltaTime = 0.02f;
					((AudioSource)(Camera.main.GetComponent(typeof(AudioSource)))).pitch = 1f;
				}
				// On the final lap the right border stops all movement. Before that lap it turns
				// the object around with the same flag resets as Start.
				if (this.transform.position.x > this.borders.x){
					if (this.loop>=this.loopCount){
						this.move = false;
						return;
					}
					else{
						this.moveRight = false;
						this.instantiateLightBall = true;
						this.playWhooshSnd = true;
						scale = this.transform.localScale;
						scale.z = scale.z * (scale.z > 0 ? -1 : 1);
						this.transform.localScale = scale;
						this.lightning.localEulerAngles = new Vector3(0f,90f,0f);
					}
				}
			}
			else{
				this.transform.Translate(-Vector3.right * Time.deltaTime * this.speed, Space.World);
				if (this.transform.position.x < 1.0f && this.instantiateLightBall){
					UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(this.lightningBall,this.transform.position + Vector3.up / 2f,Quaternion.identity).gameObject, 1.2f);
					this.instantiateLightBall = false;
				}
				if (this.transform.position.x < 6.0f && this.playWhooshSnd){
					((AudioSource)(Camera.main.GetComponent(typeof(AudioSource)))).PlayOneShot(this.whoosh);
					this.playWhooshSnd = false;
				}
				if (this.transform.position.x < this.borders.y){
					this.moveRight = true;
					this.instantiateLightBall = true;
					this.playWhooshSnd = true;
					scale = this.transform.localScale;
					scale.z = scale.z * (scale.z < 0 ? -1 : 1);
					this.transform.localScale = scale;
					this.lightning.localEulerAngles = new Vector3(0f,-90f,0f);
					// Each left turn shrinks both borders by the original borders over div. For
					// example, (10,-10) with div 5 becomes (8,-8), then (6,-6). loop counts these
					// turns.
					this.borders = this.borders - this._borders / this.div;
					this.loop++;
				}
			}
		}
		if (this.showLogo){
			// The fade runs while both alphas are below 1, and the text alpha copies the sprite
			// alpha each frame.
			if (this.logoRend.color.a < 1.0f && this.logoTxt.color.a < 1.0f){
				this.logoRend.color = this.logoRend.color + new Color(0f,0f,0f,this.logoShowSpeedFactor * Time.deltaTime);
				this.logoTxt.color = new Color(this.logoTxt.color.r,this.logoTxt.color.g,this.logoTxt.color.b,this.logoRend.color.a);
				// The check on the first effect's activeSelf makes the effects and explosion sound
				// fire once, when alpha first passes showEffAfterAlpha.
				if (this.logoRend.color.a > this.showEffAfterAlpha && !this.finalEffects[0].activeSelf){
					foreach (GameObject item in this.finalEffects) {
						item.SetActive(true);
					}
					((AudioSource)(Camera.main.GetComponent(typeof(AudioSource)))).PlayOneShot(this.explosion);
				}
			}
			else{
				// When the fade ends, the current time is stored so the check below triggers on
				// the next frame.
				if (this.showLogo && this.logoRend.color.a > 0.9f){
					this.timeNow = Time.time;
					this.showLogo = false;
				}
			}
		}
		// Resetting the time scale here ensures the next scene does not start in slow motion.
		if (Time.time > this.timeNow){
			this.timeNow = float.PositiveInfinity;
			Time.timeScale = 1.0f;
			Time.fixedDeltaTime = 0.02f;
			this.StartCoroutine(this.GoToMain());
		}
	}
	public virtual IEnumerator GoToMain (){
		// When a bundle loader object exists, loading waits until scenesLoaded is set from
		// outside.
		if (GameObject.Find("LoadScenesFromAssetBundles") || GameObject.Find("LoadFromOBB")){
			while (!this.scenesLoaded)
				yield return null;
			Application.LoadLevel(this.goToScene);
		}
		else
			this.StartCoroutine(this.LoadScene(this.goToScene));
	}
	public virtual IEnumerator LoadScene ( string scene  ){
		AsyncOperation task = SceneManager.LoadSceneAsync(scene);
		if (GameObject.Find("LoadingScreen")){
			// Every child of this object's root is hidden so only the loading screen shows while
			// the scene loads.
			foreach (Transform child in this.transform.root)
				child.gameObject.SetActive(false);
			Transform loadingScreen = GameObject.Find("LoadingScreen").transform;
			Transform line = loadingScreen.Find("Content/Loading/LoadingLine/Line");
			TextMesh tProgress = (TextMesh)(loadingScreen.Find("Content/Loading/Txt_Progress").GetComponent(typeof(TextMesh)));
			GameObject.Find("Logo").SetActive(false);
			loadingScreen.Find("Camera").gameObject.SetActive(true);
			loadingScreen.Find("Content").gameObject.SetActive(true);
			// Async scene loading reports at most 0.9 until it is done, so the loop runs until the
			// load is done and the check inside shows 100% at 0.9.
			while (!task.isDone)
			{
				print(task.progress);
				tProgress.text = (task.progress * 100) + "%";
				line.localScale = new Vector3(task.progress,1f,1f);
				if (task.progress >= 0.9f)
				{
					tProgress.text = "100%";
					line.localScale = (Vector3.one);
				}
				yield return new WaitForEndOfFrame();
				print("end: " + (task.progress));
			}
		}
	}
	public virtual void Main (){
	}
}
