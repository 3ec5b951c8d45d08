/*
 * Title screen: the title sound plays after 0.1 s and background music follows 4.6 s later unless
 * the player has skipped. The first key after 0.5 s skips: it stops the title, shows the tutorial
 * and an animated loading label, and plays the coin sound. After 3 s the label gives way to a
 * continue prompt, and the next key loads levelBase.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class mainMenu : MonoBehaviour {

	private soundManager sm;
	private bool skipped=false;
	[SerializeField]
	private GameObject pressStart;
	[SerializeField]
	private Text loading;
	[SerializeField]
	private GameObject tutorialPanel;
	[SerializeField]
	private GameObject pressToContinue;
	private int dots=0;
	private bool readyToStart = false;
	private float startTime;
	void Start () {
		startTime = Time.time;
		sm = GameObject.FindGameObjectWithTag ("SoundManager").GetComponent<soundManager>();
		StartCoroutine ("playTitle");
	}
	/// <summary>
	/// Cycles the label through 1, 2, 3 and 0 dots, one step every 0.2 s.
	/// </summary>
	private IEnumerator animateLoading(){
		while (true) {
			dots++;
			if (dots > 3) {
				dots = 0;
			}
			string dotsString = string.Empty;
			for (int i = 0; i < dots; i++) {
				dotsString += ".";
			}

			yield return new WaitForSeconds (0.2f);
			loading.text = "Loading" + dotsString;
		}
	}
	private IEnumerator playCoin(){
		sm.PlaySFX ("coinsss");
		pressStart.SetActive (false);
		yield return new WaitForSeconds (3f);
		loading.gameObject.SetActive (false);
		pressToContinue.SetActive (true);
		readyToStart = true;
	}

	private IEnumerator playTitle(){
		yield return new WaitForSeconds (0.1f);
		sm.PlaySFX ("Title WET");
		yield return new WaitForSeconds (4.6f);
		if (!skipped) {
			sm.playRandomBGM ();
		}
	}
	void Update () {
		if (Input.anyKeyDown && !skipped && (Time.time-startTime>0.5f)) {
			skipped = true;
			StartCoroutine ("playCoin");
			sm.interruptTitle ();

			tutorialPanel.SetActive (true);
			StartCoroutine ("animateLoading");
		} else if(Input.anyKeyDown && readyToStart){
			Application.LoadLevel ("levelBase");
		}
	}
}
