/*
 * Runs the round's lifecycle. A short delay starts the countdown intro, and 2.9 s later the ready
 * flag lets the player controller act; that controller polls isReady and calls Die when stress is
 * full. Die ends the round, fades in the final screen and submits the score to Game Jolt, then
 * asks for the top ten table. The callback for that table fills the highscore rows and sets
 * areScoresReady. Update waits for both the fade and the scores before showing the highscores, and
 * any key loads the main menu 1.5 s later.
 */
using UnityEngine;
using System.Collections;
using GameJolt.API;
using GameJolt.API.Objects;
using UnityEngine.UI;

public class levelManager : MonoBehaviour {

	/// <summary>
	/// ready gates gameplay for the player controller; gameOver switches Update to the end-screen
	/// flow.
	/// </summary>
	private bool ready = false, gameOver = false;
	/// <summary>
	/// Holds the time that the 1.5 s restart delay is measured from; Die pushes it 50 s ahead until
	/// the highscores appear.
	/// </summary>
	private float whenDie;
	private soundManager sm;
	private nannyController nanny;
	private bool areScoresReady=false;
	[SerializeField]
	private CanvasGroup finalScreenCnvGrp;
	[SerializeField]
	private CanvasGroup highscoresCnvGrp;

	private int myScore = 0;
	[SerializeField]
	private Transform scoreHolder;
	[SerializeField]
	private Animator frontUIanim;
	private bool ourSuccess = false;
	[SerializeField]
	private GameObject pressToRestart;

	void Start(){
		sm = GameObject.FindGameObjectWithTag ("SoundManager").GetComponent<soundManager>();
		nanny = GameObject.FindGameObjectWithTag ("Player").GetComponent<nannyController> ();
		Invoke ("startIntro", 0.1f);
	}
	private void startPressToRestart(){
		pressToRestart.SetActive (true);
	}
	void Update(){
		if (gameOver) {
			// Eases the player horizontally toward the camera centre and keeps its height, closing
			// about 5% of the gap per frame at 30 fps.
			nanny.transform.position = new Vector2(Mathf.Lerp(nanny.transform.position.x, Camera.main.transform.position.x, (Time.deltaTime*1.5f)), nanny.transform.position.y);
			// The highscores appear only once the fade has reached full alpha and the score
			// callback has run, whichever finishes last.
			if (highscoresCnvGrp.alpha == 0) {
				if (areScoresReady && finalScreenCnvGrp.alpha==1) {
					highscoresCnvGrp.alpha = 1;
					Invoke ("startPressToRestart", 1.5f);
					// twitch loops while ready is false, and Die has cleared it, so it repeats
					// until the scene changes.
					StartCoroutine ("twitch");
					// Replaces the placeholder set in Die, so the restart delay counts from when
					// the table appears.
					whenDie = Time.time;
				}
			} else {
				if (Input.anyKeyDown && (Time.time - whenDie) > 1.5f) {
					Application.LoadLevel ("mainMenu");
				}
			}
		}
	}
	IEnumerator twitch(){
		while (!ready) {
			nanny.transform.GetComponent<Animator> ().Play ("twitch", -1, 0);
			yield return new WaitForSeconds (Random.Range (2f, 8f));
		}
	}

	private void startIntro(){
		sm.PlaySFX ("321gotosleep");
		frontUIanim.Play ("321gotosleep", -1, 0);
		// Play opens 2.9 s after the countdown starts.
		Invoke ("turnReady", 2.9f);
	}
	private void turnReady(){
		ready = true;
	}
	public void Die(){
		ready = false;
		// The +50 keeps the restart check in Update from passing until the highscores replace this
		// value.
		whenDie = Time.time + 50;
		gameOver = true;
		StartCoroutine ("fadeToBlack");
		sm.PlaySFX ("nannyDie");
		sm.gameOver ();
		myScore = nanny.getScore ();
		Canvas thisCanvas = GameObject.FindGameObjectWithTag ("UIHolder").GetComponent<Canvas>();
		// A world-space canvas sorts with sprites, so the body moved to the frontOfUI layer can
		// draw over the UI.
		thisCanvas.renderMode = RenderMode.WorldSpace;
		thisCanvas.worldCamera = Camera.main;
		SpriteRenderer sprRend = nanny.transform.FindChild ("SpriteHolder/body").GetComponent<SpriteRenderer> ();
		sprRend.sortingLayerName = "frontOfUI";
		sprRend.sortingOrder = 5;
		nanny.transform.GetComponent<Animator> ().Play ("die", -1, 0);
		string scoreName = myScore + " Sleepypoints";
		int table = 0;
		string extraData = string.Empty;

		// Table 0 stores the raw score with a display string; the table is fetched even when the
		// add fails, and the result only decides highlighting.
		Scores.Add(myScore, scoreName, table, extraData, delegate(bool success) {
			Debug.Log(string.Format("Score Add {0}.", success ? "Successful" : "Failed"));
			ourSuccess = success;
			Scores.Get(scoresReady, table, 10, false);
		});
	}
	private void scoresReady(Score[] allScores){
		bool rowHighlighted = false;
		bool inTopTen = false;

		// Assumes children named 1 to 10 exist; with fewer than ten scores the rows past them are
		// left as they are.
		for (int i = 0; i < 10 && i < allScores.Length; i++) {
			Debug.Log (i + " " + scoreHolder.name);
			Transform thisScoreholder = scoreHolder.FindChild (""+(i+1));
			Text posTxt = thisScoreholder.FindChild ("position").GetComponent<Text> ();
			Text nameTxt = thisScoreholder.FindChild ("name").GetComponent<Text> ();
			Text scoreTxt = thisScoreholder.FindChild ("score").GetComponent<Text> ();
			posTxt.text = (i + 1) + ".";
			nameTxt.text = dottedName(allScores [i].PlayerName);
			scoreTxt.text = "" + allScores [i].Value;
			if (ourSuccess) {
				// By precedence this is (first row with my score and my name) or (no row
				// highlighted yet and this is row 10). So if the player is missing from the top
				// ten, row 10 is still highlighted and is then overwritten below.
				if ((!rowHighlighted && myScore == allScores [i].Value) && (Manager.Instance.CurrentUser.Name == allScores [i].PlayerName) || (!rowHighlighted) && i == 9) {
					rowHighlighted = true;
					if (myScore == allScores [i].Value && Manager.Instance.CurrentUser.Name == allScores [i].PlayerName) {
						inTopTen = true;
					}
					posTxt.color = Color.yellow;
					nameTxt.color = Color.yellow;
					scoreTxt.color = Color.yellow;
				} else {
					posTxt.color = Color.white;
					nameTxt.color = Color.white;
					scoreTxt.color = Color.white;
				}
			} else {
				posTxt.color = Color.white;
				nameTxt.color = Color.white;
				scoreTxt.color = Color.white;
			}
		}
		Debug.Log (ourSuccess + " " + allScores.Length + " " + myScore + " " + inTopTen);
		// Replaces row 10 with the player's own name and score when the add succeeded but no
		// matching row was found.
		if (!inTopTen && ourSuccess) {
			Transform thisScoreholder = scoreHolder.FindChild ("10");
			Text posTxt = thisScoreholder.FindChild ("position").GetComponent<Text> ();
			Text nameTxt = thisScoreholder.FindChild ("name").GetComponent<Text> ();
			Text scoreTxt = thisScoreholder.FindChild ("score").GetComponent<Text> ();
			posTxt.text = "Your score.";
			nameTxt.text = dottedName(Manager.Instance.CurrentUser.Name);
			scoreTxt.text = "" + myScore;
		}
		// Lets Update show the highscore panel.
		areScoresReady = true;
	}

	/// <summary>
	/// Pads to a fixed width of 45 characters: "Ana" drops 4 dots and becomes "Ana " plus 41 dots.
	/// An empty name gives all 45 dots.
	/// </summary>
	private string dottedName(string val){
		string returnValue = ".............................................";
		if (val.Length > 0) {
			returnValue = returnValue.Substring (val.Length+1);
			returnValue = val + " " + returnValue;
		}
		return returnValue;
	}
	/// <summary>
	/// Each step adds 0.8 × fixedDeltaTime and waits one fixedDeltaTime, about 1.25 s in total.
	/// CanvasGroup clamps alpha at 1, the exact value Update waits for.
	/// </summary>
	IEnumerator fadeToBlack(){
		finalScreenCnvGrp.gameObject.SetActive (true);
		while (finalScreenCnvGrp.alpha < 1) {
			finalScreenCnvGrp.alpha += Time.fixedDeltaTime * 0.8f;
			yield return new WaitForSeconds (Time.fixedDeltaTime);
		}
	}

	/// <summary>
	/// Polled every frame by the player controller to gate input and stress.
	/// </summary>
	public bool isReady(){
		return ready;
	}
}
