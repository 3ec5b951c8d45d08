/*
 * Player controller for the nanny. While the levelManager reports ready, each frame reads movement
 * and the light, heavy and special attacks. It also builds stress from the kids parented under
 * kidsOnTop, and with five or more switches to a pile-up state that alternating presses break. The
 * attack coroutines set currentAttack and, one frame later, a cooldown or stop time taken from the
 * animator clip. weaponHit turns currentAttack into damage, scores kills, builds kill chains that
 * trigger slow motion and a homerun re-hit, and sends getHit to the kid. FixedUpdate calls Die
 * once stress reaches maxStress.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Audio;

public class nannyController : MonoBehaviour {

	private Transform myTransform;
	private Rigidbody2D myRigidbody;
	[SerializeField]
	private Vector2 limitsLow;
	[SerializeField]
	private Vector2 limitsHigh;
	private Transform SpriteHolder;
	private Animator anim;

	[SerializeField]
	private float maxSpeed = 1;
	/// <summary>
	/// One of "simple", "heavy", "release" or "special"; weaponHit reads it to choose the damage.
	/// </summary>
	private string currentAttack = string.Empty;

	/// <summary>
	/// cooldown blocks new attacks but not movement; stopAmmount blocks both.
	/// </summary>
	private float cooldown;
	private float stopAmmount;

	/// <summary>
	/// One special bar; the counter holds up to three bars, and a special needs more than one full
	/// bar.
	/// </summary>
	private int maxSpecial = 100;
	private bool isOnSlowMo = false;

	[SerializeField]
	private AudioMixer am;
	[SerializeField]
	private AudioSource regularHit, comboHit;

	/// <summary>
	/// Kids killed in the current chain, which homerunChecker hits again.
	/// </summary>
	private List<GameObject> lastHitGOs= new List<GameObject>();
	/// <summary>
	/// [0] is facing (±1 from the sprite scale), [1] damage, [2] homerun flag. homerunChecker
	/// reuses the last array sent.
	/// </summary>
	private float[] dataToSend;
	private bool pileUp=false;
	/// <summary>
	/// nextPileAnim alternates between two struggle clips; lastKeyMashed forces light and heavy
	/// presses to alternate.
	/// </summary>
	private string nextPileAnim="pileupA", lastKeyMashed=string.Empty;
	private soundManager sm;
	[SerializeField]
	private int maxStress=1000;
	[SerializeField]
	private int pileUpStress=300;
	[SerializeField]
	private int spitBallStress=100;
	private levelManager lm;
	private float lastGetHit;
	[SerializeField]
	private float stressReleaseRate=100, stressAmmounOnSingleKid=20;
	private int scoreCounter=0;
	[SerializeField]
	private float timeToRecover=0.5f;
	private int specialCounter = 0;
	private float stressLevel=0;
	[SerializeField]
	private Transform kidsOnTop;
	/// <summary>
	/// Chain timing uses realtimeSinceStartup, so slow motion does not stretch the 0.3 s window.
	/// </summary>
	private float enemyComboCounter = 0, lastEnemyComboTimer=0;
	private float keyMashCounter=0;
	private float startChargeAttack = 0;
	private float lastKeyMashTimer = 0, heavyAttackLength=0.5f;
	private int kidsAsleep=0;

	private bool homerunChecking=false, chargeSuccess=false;
	private float chargeSuccessTimer=0;
	private bool readyingCharge;
	[SerializeField]
	private int hitSpecialAmount;
	[SerializeField]
	private int killSpecialAmount;
	[SerializeField]
	private int homerunSpecialAmount;
	private Transform uiHolder;
	[SerializeField]
	private Image stressBar;
	[SerializeField]
	private Image specialBar;
	[SerializeField]
	private Text scoreText, kidCounter;
	[SerializeField]
	private Sprite[] zFills;
	[SerializeField]
	private Image[] Zs;

	void Start () {
		pileUp = false;
		sm = GameObject.FindGameObjectWithTag ("SoundManager").GetComponent<soundManager>();
		lm = Camera.main.GetComponent<levelManager> ();
		uiHolder = GameObject.FindGameObjectWithTag ("UIHolder").transform;
		lastHitGOs = new List<GameObject> ();
		Debug.Log ("FRAMERATE " + Application.targetFrameRate);
		Application.targetFrameRate = 30;
		myTransform = transform;
		anim = gameObject.GetComponent<Animator> ();
		myRigidbody = gameObject.GetComponent<Rigidbody2D> ();
		SpriteHolder = transform.FindChild ("SpriteHolder");
	}
	public void playChargeLoop(){

		sm.PlaySFX("NannyChargingLoop");
	}
	public void isCharged(){
		readyingCharge = false;
	}
	void FixedUpdate () {
		if (lm.isReady ()) {
			if (stressLevel >= maxStress) {
				// Die clears ready, so this fires only once.
				lm.Die ();
			}
		}
	}
	void Update () {
		if (lm.isReady ()) {
			// More than four kids is a pile-up; entering it cancels any charge and plays the
			// pileup clip once.
			if (kidsOnTop.childCount > 4) {
				if (!pileUp)
				{
					readyingCharge = false;
					sm.interruptCharge();
					startChargeAttack = 0;
					anim.Play ("pileup", -1, 0);
				}
				pileUp = true;
			} else {
				pileUp = false;
				if (kidsOnTop.childCount>0) {
					// Stress rises per kid per second: 20 × 3 kids = 60 per second. Updating
					// lastGetHit holds off recovery.
					stressLevel += stressAmmounOnSingleKid * Time.deltaTime * kidsOnTop.childCount;
					lastGetHit = Time.time;
				}
				// Recovery starts timeToRecover after the last hit and drains stressReleaseRate
				// per second while stress is above 1.
				if ((Time.time - lastGetHit) > timeToRecover && stressLevel > 1) {
					stressLevel -= stressReleaseRate * Time.deltaTime;
				}
			}
			if (!pileUp) {
				if (startChargeAttack == 0 && stopAmmount == 0) {
					float axis = Input.GetAxisRaw ("Horizontal");
					if (axis != 0) {
						// Normalised to −1, 0 or 1, so speed is always maxSpeed units per second.
						axis = Mathf.Sign (axis);
					}
					Move (axis, 0);
					anim.SetFloat ("speed", Mathf.Abs (axis));
					if (cooldown == 0) {
						// A special needs Jump, or light and heavy pressed in the same frame, plus
						// more than one full bar.
						if((Input.GetButtonDown ("Jump") || ((Input.GetButtonDown ("Fire1")||Input.GetButtonDown("Fire3")) && Input.GetButtonDown ("Fire2"))) && specialCounter>maxSpecial){
							StartCoroutine ("specialAttack");
						} else {
							if (Input.GetButtonDown ("Fire1")||Input.GetButtonDown("Fire3")) {
								StartCoroutine ("simpleAttack");
							}
							if (Input.GetButtonDown ("Fire2")) {
								startChargeAttack = Time.time;
								readyingCharge = true;
								sm.PlaySFX("NannyCharging01");
								anim.Play ("charge", -1, 0);
							}
						}
					} else {
						// Cooldown ticks only in this branch, not while charging or stopped.
						cooldown -= Time.deltaTime;
						if (cooldown < 0) {
							cooldown = 0;
						}
					}
				} else {
					if (stopAmmount > 0) {
						stopAmmount -= Time.deltaTime;
						if (stopAmmount < 0) {
							stopAmmount = 0;
						}
					}
					if (startChargeAttack != 0) {
						// heavyAttackLength is 0.5 s until the first heavy attack sets it to that
						// clip's length.
						if((Time.time-startChargeAttack >=heavyAttackLength) && readyingCharge)
						{
							isCharged();
						}
						// Releasing the button fires the heavy attack; heavyAttack judges its
						// strength from the hold time.
						if (Input.GetButtonUp ("Fire2")) {
							StartCoroutine ("heavyAttack");
						}
					}
				}
			} else {
				anim.SetFloat ("speed", 0);
				// Pile-up stress: 300 per second takes stress from 0 to 1000 in about 3.3 s.
				stressLevel += pileUpStress * Time.deltaTime;
				lastGetHit = Time.time;
				// Repeating the same button type is ignored; only alternating presses count.
				if ((Input.GetButtonDown ("Fire1") || Input.GetButtonDown("Fire3")) && lastKeyMashed != "light") {
					lastKeyMashed = "light";
					breakFree ();
				} else if (Input.GetButtonDown ("Fire2") && lastKeyMashed != "heavy") {
					lastKeyMashed = "heavy";
					breakFree ();
				}
			}
		}
		updateUI();
	}
	private void updateUI(){
		// Keeps the counter between 0 and three bars (300).
		specialCounter = Mathf.Clamp (specialCounter, 0, maxSpecial * 3);
		float specialBarFill = 0;
		if (specialCounter >= maxSpecial * 3) {
			specialBarFill = 1;
		}else{
			// Shows progress within the current bar: 250 fills half of the third bar.
			specialBarFill = (float) (specialCounter%maxSpecial) / maxSpecial;
		}
		specialBar.fillAmount = specialBarFill;
		// The first Z lights above 100, the second above 200 and the third only at exactly 300.
		if (specialCounter > maxSpecial) {
			Zs [0].sprite = zFills [1];
		} else {
			Zs [0].sprite = zFills [0];
		}
		if (specialCounter > (maxSpecial * 2)) {
			Zs [1].sprite = zFills [1];
		} else {
			Zs [1].sprite = zFills [0];
		}
		if (specialCounter >= (maxSpecial * 3)) {
			Zs [2].sprite = zFills [1];
		} else {
			Zs [2].sprite = zFills [0];
		}
		stressBar.fillAmount = stressLevel / maxStress;
		scoreText.text = zeroPadded (6, scoreCounter);
		kidCounter.text = zeroPadded (5, kidsAsleep);
	}	
	/// <summary>
	/// Builds digits zeros, cuts as many as val has digits and appends val: 6 digits and 42 gives
	/// log10(43)≈1.63, rounded up to 2, so "0000" + "42". Until scoreCounter is above zero the
	/// result stays all zeros whatever val is.
	/// </summary>
	private string zeroPadded(int digits, int val){
		string returnValue = string.Empty;
		for (int i = 0; i < digits; i++) {
			returnValue += "0";
		}
		if (scoreCounter > 0) {
			returnValue = returnValue.Substring (Mathf.CeilToInt(Mathf.Log10(val+1)));
			returnValue = returnValue + val;
		}
		return returnValue;
	}

	/// <summary>
	/// x moves at maxSpeed; y always drifts down 1 unit per second, and both are clamped to the
	/// limits. Facing flips only when there is no cooldown.
	/// </summary>
	private void Move(float xInput, float yInput){
		if (cooldown != 0) {
			yInput = 0;
		} else {
			if(xInput<0){
				SpriteHolder.localScale = new Vector3(-1,1,1);
			}
			if(xInput>0){
				SpriteHolder.localScale = new Vector3(1,1,1);
			}
		}
		float xValue = xInput*Time.deltaTime*maxSpeed;
		float yValue = -1f*Time.deltaTime;
		float cX = Mathf.Clamp (myTransform.position.x+xValue, limitsLow.x, limitsHigh.x);
		float cY = Mathf.Clamp (myTransform.position.y+yValue, limitsLow.y, limitsHigh.y);
		myTransform.position = new Vector2 (cX, cY);
	}
	private IEnumerator releaseAttack(){
		anim.Play ("release", -1, 0);
		Debug.Log ("Batatas de som crl");
		sm.PlaySFX ("KidsYay");
		sm.PlaySFX("breakFree");
		currentAttack = "release";
		// Waits one frame so the animator reports the release clip; its length becomes stop time
		// that freezes movement and attacks.
		yield return null;
		float thisCD = anim.GetCurrentAnimatorStateInfo (0).length;
		Debug.Log ("cooldown release= " + thisCD);
		stopAmmount = thisCD;
	}

	private IEnumerator simpleAttack(){
		anim.Play ("simpleAttack", -1, 0);
		currentAttack = "simple";
		yield return null;
		// Cooldown is 70% of the clip, so the next attack can start before the animation ends.
		cooldown = anim.GetCurrentAnimatorStateInfo (0).length * 0.7f;
	}

	private IEnumerator heavyAttack(){
		sm.interruptCharge ();
		anim.Play ("heavyAttack", -1, 0);
		yield return null;
		heavyAttackLength = anim.GetCurrentAnimatorStateInfo (0).length;
		chargeSuccessTimer = heavyAttackLength * 0.67f;
		// The charge succeeds if held for at least 67% of the clip: a 0.6 s clip needs 0.402 s.
		// That clip length also becomes the isCharged threshold for later charges.
		if ((Time.time - startChargeAttack) < chargeSuccessTimer) {
			chargeSuccess = false;
		} else {
			chargeSuccess = true;
		}
		currentAttack = "heavy";
		if (chargeSuccess) {
			sm.PlaySFX ("chargedHit");
		}
		startChargeAttack = 0;
		cooldown = heavyAttackLength * 0.7f;
	}
	public void laugh(){
		sm.PlaySFX ("laugh");
	}

	private IEnumerator specialAttack(){
		anim.Play ("specialAttack", -1, 0);
		currentAttack = "special";
		sm.PlaySFX ("NannySleepyTime");
		// Spends one bar.
		specialCounter -= maxSpecial;
		yield return null;
		cooldown = anim.GetCurrentAnimatorStateInfo (0).length * 0.8f;
	}

	/// <summary>
	/// Freezes game time for 0.3 s of real time while the mixer Pitch falls 0.05 per frame (0.5 /
	/// (0.3 / 0.03)), then restores both.
	/// </summary>
	private IEnumerator slowMoAnim(){
		Time.timeScale = 0f;
		float mixerPitch = 1;
		float animSpeed = 0.03f;
		float animTimer = 0.3f;
		float animIncr = 0.5f / (animTimer / animSpeed);
		float timeNow = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - timeNow < animTimer) {
			am.SetFloat ("Pitch", mixerPitch);
			mixerPitch -= animIncr;
			yield return null;
		}
		am.SetFloat ("Pitch", 1f);
		Time.timeScale = 1;
		isOnSlowMo = false;
	}
	public int getSpecial(){
		return specialCounter;
	}
	private void breakFree(){
		Debug.Log (nextPileAnim);
		anim.Play (nextPileAnim, -1, 0);
		if (nextPileAnim == "pileupA") {
			nextPileAnim = "pileupB";
		} else {
			nextPileAnim = "pileupA";
		}
		// Presses more than 0.3 s apart restart the count; the eleventh quick press triggers the
		// release.
		if (Time.realtimeSinceStartup - lastKeyMashTimer > 0.3) {
			Debug.Log ("clear");
			keyMashCounter = 0;
		}
		keyMashCounter++;
		lastKeyMashTimer = Time.realtimeSinceStartup;
		if (keyMashCounter > 10) {
			StartCoroutine ("releaseAttack");
			nextPileAnim = "pileupA";
		}
	}
	/// <summary>
	/// Waits until 0.3 s pass with no new kill. If the chain had more than three kills, it re-sends
	/// getHit to each with the homerun flag set and awards homerunSpecialAmount.
	/// </summary>
	private IEnumerator homerunChecker(){
		while ((Time.realtimeSinceStartup - lastEnemyComboTimer) <= 0.3) {
			yield return null;
		}
		homerunChecking = false;
		if (enemyComboCounter > 3) {
			enemyComboCounter = lastHitGOs.Count;
			for(int i = 0; i < lastHitGOs.Count;i++){
				dataToSend [2] = 1f;
				lastHitGOs [i].SendMessage ("getHit", dataToSend);
			}
			sm.PlaySFX ("NannyChargeHit");
			specialCounter += homerunSpecialAmount;
			lastEnemyComboTimer = 0;
			enemyComboCounter = 0;
		}
	}

	public void hitBySpit(){
		stressLevel += spitBallStress;
		lastGetHit = Time.time;
	}
	public void weaponHit(Collider2D other){
		if (other.tag == "enemy") {
			dataToSend = new float[3];
			dataToSend [0] = SpriteHolder.localScale.x;
			dataToSend[1]=1f;
			//SIMPLE ATTACK
			if (currentAttack == "simple") {
				sm.PlaySFX("hit");
			} 

			//HEAVY ATTACK
			if (currentAttack == "heavy" && chargeSuccess) {
				dataToSend [1] = 3f;
			} else if (currentAttack == "heavy") {
				sm.PlaySFX ("hit");
			} 

			//RELEASE ATTACK
			else if (currentAttack == "release") {
				dataToSend[1] = 9f;
			} 

			//SPECIAL ATTACK
			else if (currentAttack == "special") {
				dataToSend[1]=4f;
			}
			dataToSend [2] = 0f;
			bool willKill=false;
			// The kid type is the first space-separated word of the object name.
			string kidType = other.name.Split(' ')[0];
			if(kidType=="Miudito"){
				willKill = other.gameObject.GetComponent<MiudoBasicoModel>().willDie(dataToSend[1]);
			}else if(kidType=="SpitterKid"){
				willKill = other.gameObject.GetComponent<MiudoSpitterModel>().willDie(dataToSend[1]);
			}
			if(willKill){

				kidsAsleep++;
				// A kill more than 0.3 s after the previous one starts a new chain.
				if((Time.realtimeSinceStartup - lastEnemyComboTimer)>0.3f){
					lastHitGOs.Clear();
					enemyComboCounter=0;
				}

				lastHitGOs.Add(other.gameObject);
				enemyComboCounter++;
				lastEnemyComboTimer= Time.realtimeSinceStartup;
				if(!homerunChecking){
					homerunChecking = true;
					StartCoroutine("homerunChecker");
				}
				if(kidType=="Miudito"){
					scoreCounter+=10;
				}else if(kidType=="SpitterKid"){
					scoreCounter+=15;
				}
				specialCounter+= killSpecialAmount;
				sm.PlaySFX("kidsFly");
			}
			// Runs on every enemy hit, so slow motion starts once a chain passes three kills.
			if(enemyComboCounter>3f && !isOnSlowMo){
				isOnSlowMo=true;
				StartCoroutine("slowMoAnim");
			}
			// Every enemy hit adds hitSpecialAmount, on top of killSpecialAmount for a kill.
			specialCounter+=hitSpecialAmount;
			other.gameObject.SendMessage ("getHit", dataToSend);
		}
		// Spit balls struck by the weapon are switched off.
		if (other.name == "SpitBall") {
			other.gameObject.SendMessage ("unactivate");
		}
	}
	public Vector2 getPosition(){
		return myTransform.position;
	}
	void OnTriggerEnter2D(Collider2D other){

	}

	public int getScore(){
		return scoreCounter;
	}
}
