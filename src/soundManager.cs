/*
 * Plays background music and short sound effects through a pool of child audio sources. Start
 * caches the "BGM" child source and the "SFX" parent, builds the name lookup for SFXs and the pool
 * of unplayed track indexes, and starts a coroutine that reopens the rate gates every 0.1–0.2
 * seconds. playRandomBGM draws a track without repeats and schedules itself for when the clip
 * ends; gameOver and interruptTitle cancel that schedule. PlaySFX takes the next pool source in
 * turn, gives it back if nothing played, and records the source of certain clips so interruptTitle
 * and interruptCharge can stop them. Start must run before the public methods, since they use the
 * lists and transforms it sets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class soundManager : MonoBehaviour {

    Transform myTransform;

    [SerializeField] AudioClip[] BGMs;
    [SerializeField] AudioClip[] SFXs;

    Transform sfxParent;
    AudioSource audioBGM;

    /// <summary>
    /// Index of the next pool source to hand out; sources are found by the child name "sound (n)",
    /// so the children must be named that way from 0 to totSFX - 1.
    /// </summary>
    int currSFXObj = 0;

    //tracks not yet played in this round
    List<int> availableBGMs;

    /// <summary>
    /// Parallel to SFXs: the name at index i belongs to the clip at SFXs[i], so IndexOf gives the
    /// clip index; with duplicate names the first one wins.
    /// </summary>
    List<string> sfxNames;

    [SerializeField] AudioClip gameOverBGM;

    [SerializeField] AudioClip[] hits;
    [SerializeField] AudioClip[] chargedHits;
    [SerializeField] AudioClip[] kidsFly;
    [SerializeField] AudioClip[] kidsSpit;
    [SerializeField] AudioClip[] kidsJump;
    [SerializeField] AudioClip[] missedHits;
    [SerializeField] AudioClip[] laugh;
    [SerializeField] AudioClip[] nannyDie;
    [SerializeField] AudioClip[] breakFree;
    
    //so that the SFXs gets interrupted for the shorter version
    int interruptableTitle = 0;
    /// <summary>
    /// Pool index of the playing charge sound, or -1 when none is tracked; interruptCharge stops it
    /// and resets this to -1.
    /// </summary>
    int interruptableCharge = -1;

    /// <summary>
    /// Gates for the four throttled sounds: PlaySFX clears one when it plays, and limitSound sets
    /// all back to true, so each of these plays at most once per 0.1–0.2 second window.
    /// </summary>
    bool kidSoundLimit = true;
    bool chargedSoundLimit = true;
    bool kidsSpitLimit = true;
    bool kidsJumpLimit = true;

    int totSFX;

    void Start () {
        availableBGMs = new List<int>();
        myTransform = transform;
        audioBGM = myTransform.FindChild("BGM").GetComponent<AudioSource>();

        sfxParent = myTransform.FindChild("SFX");
        totSFX = sfxParent.childCount;

        // Set up the list of sfx names
        sfxNames = new List<string>();
        for(int i = 0; i < SFXs.Length; i++)
        {
            sfxNames.Add(SFXs[i].name);
        }

        // We start with a full set of non-played music
        for(int i = 0; i < BGMs.Length; i++)
        {
            availableBGMs.Add(i);
        }
        
        // Music starts by itself only in the scene with this name; elsewhere nothing plays until
        // playRandomBGM is called.
        if(Application.loadedLevelName == "levelBase")
        {
            playRandomBGM();
        }
        
        StartCoroutine("limitSound");
	}

    public void gameOver()
    {
        // Stops the pending next-track call so the looping game-over clip is not replaced when the
        // current track would have ended.
        CancelInvoke("playRandomBGM");
        audioBGM.Stop();
        audioBGM.loop = true;
        audioBGM.clip = gameOverBGM;
        audioBGM.Play();
    }

    IEnumerator limitSound()
    {
        while(true)
        {
            yield return new WaitForSeconds(Random.Range(0.1f, 0.2f));
            kidSoundLimit = true;
            chargedSoundLimit = true;
            kidsSpitLimit = true;
            kidsJumpLimit = true;
        }
    }

    public void interruptTitle()
    {
        // Uses the child index directly rather than the name lookup; interruptableTitle starts at
        // 0, so before the title clip has played this stops source 0.
        sfxParent.GetChild(interruptableTitle).GetComponent<AudioSource>().Stop();

        CancelInvoke("playRandomBGM");
        audioBGM.Stop();
    }
    public void interruptCharge()
    {
        Debug.Log("interruptable " + interruptableCharge);
        if(interruptableCharge > -1)
        {
            sfxParent.FindChild("sound (" + interruptableCharge + ")").GetComponent<AudioSource>().Stop();
        }
        interruptableCharge = -1;
    }

    public void playRandomBGM()
    {
        //reset list
        if(availableBGMs.Count == 0)
        {
            // Refill once every track has been played, so no track repeats within a round; with
            // BGMs empty the list stays empty, Random.Range gives 0 and the indexing below throws.
            availableBGMs.Clear();
            for(int i = 0; i < BGMs.Length; i++)
            {
                availableBGMs.Add(i);
            }
        }

        //get any track
        int rndIndex = Random.Range(0, availableBGMs.Count);

        AudioClip nextTrack = BGMs[availableBGMs[rndIndex]];

        availableBGMs.RemoveAt(rndIndex);

        audioBGM.Stop();
        audioBGM.clip = nextTrack;
        audioBGM.Play();
        // Chains the next track after this clip's length instead of looping; gameOver and
        // interruptTitle cancel this chain.
        Invoke("playRandomBGM", nextTrack.length);
    }

    public void PlaySFX(string name)
    {
        //get next audio source
        AudioSource audioSFX = sfxParent.FindChild("sound (" + currSFXObj + ")").GetComponent<AudioSource>();
        // Round-robin: with 8 children, indexes run 0 to 7 then wrap to 0, so the ninth call
        // reuses the first source and cuts off whatever it was playing.
        if(currSFXObj < totSFX - 1)
        {
            currSFXObj++;
        }
        else
        {
            currSFXObj = 0;
        }

        bool okSound = false;

        switch(name)
        {
            case "hit":
                audioSFX.clip = hits[Random.Range(0, hits.Length)];
                audioSFX.Play();
                okSound = true;
                break;
            case "kidsFly":
                if(kidSoundLimit)
                {
                    kidSoundLimit = false;
                    audioSFX.clip = kidsFly[Random.Range(0, kidsFly.Length)];
                    audioSFX.Play();
                    okSound = true;
                }
                break;
            case "kidsSpit":
                if(kidsSpitLimit)
                {
                    kidsSpitLimit = false;
                    audioSFX.clip = kidsSpit[Random.Range(0, kidsSpit.Length)];
                    audioSFX.Play();
                    okSound = true;
                }
                break;
            case "missedHits":
                audioSFX.clip = missedHits[Random.Range(0, missedHits.Length)];
                audioSFX.Play();
                okSound = true;
                break;
            case "chargedHit":
                if(chargedSoundLimit)
                {
                    chargedSoundLimit = false;
                    audioSFX.clip = chargedHits[Random.Range(0, chargedHits.Length)];
                    audioSFX.Play();
                    okSound = true;
                }
                break;
            case "breakFree":
                audioSFX.clip = breakFree[Random.Range(0, breakFree.Length)];
                audioSFX.Play();
                okSound = true;
                break;
            case "nannyDie":
                audioSFX.clip = nannyDie[Random.Range(0, nannyDie.Length)];
                audioSFX.Play();
                okSound = true;
                break;
            case "laugh":
                audioSFX.clip = laugh[Random.Range(0, laugh.Length)];
                audioSFX.Play();
                okSound = true;
                break;
            case "kidsJump":
                if(kidsJumpLimit)
                {
                    kidsJumpLimit = false;
                    audioSFX.clip = kidsJump[Random.Range(0, kidsJump.Length)];
                    audioSFX.Play();
                    okSound = true;
                }
                break;
            default:
                //Check if this sfx name exists
                if(sfxNames.Contains(name))
                {
                    audioSFX.clip = SFXs[sfxNames.IndexOf(name)];
                    audioSFX.Play();
                    okSound = true;

                    //prepare interruptable sfx
                    int newSFXObj = currSFXObj - 1;
                    if(newSFXObj < 0)
                    {
                        newSFXObj = totSFX - 1;
                    }

                    if(name == "Title WET")
                    {
                        interruptableTitle = newSFXObj;
                    }
                    else if(name == "NannyCharging01")
                    {
                        interruptableCharge = newSFXObj;
                    }
                    else if(name == "NannyChargingLoop")
                    {
                        // Stops the earlier charge sound before tracking the loop, so only the
                        // latest charge source is remembered.
                        interruptCharge();
                        interruptableCharge = newSFXObj;
                    }
                }
                break;
        }

        if(!okSound)
        {
            //give the unused audio source back
            currSFXObj--;
            if(currSFXObj < 0)
            {
                currSFXObj = totSFX - 1;
            }
        }
    }
}
