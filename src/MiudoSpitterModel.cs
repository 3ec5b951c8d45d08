/*
 * Walks a kid along the ground toward the Nanny and spits pooled balls at her. Start fills a fixed
 * pool of inactive balls. Update steers, runs the cooldown and charge timers, and starts the Spit
 * coroutine, which fires the first inactive ball. Once asleep, the kid only flies to a bed through
 * moveToBed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Miúdo que anda em direção à Nanny e, quando perto o suficiente, para e cospe nela.
/// </summary>
public class MiudoSpitterModel : MiudoModel
{
    GameObject spitter;
    [SerializeField]
    private float fireTime;

    /// <summary>
    /// Timers in seconds: the first spit waits for this cooldown to run out, then the kid must stay
    /// within 7 units for chargeTime; each spit raises them to 2 and 1.
    /// </summary>
    float cooldown = 1;
    float chargeTime = .5f;

    float xDif;

    Vector2 playerPos;

    [SerializeField]
    GameObject spitBall;

    [SerializeField]
    int pooledAmount;

    List<GameObject> spitBalls;


	void Start () {
        generalStart();
        hp = 3;
        spitBalls = new List<GameObject>();
        spitter = myTransform.FindChild("Spitter").gameObject;

        // The pool size caps how many balls can be in flight at once.
        for (int i = 0; i < pooledAmount; i++)
        {
            GameObject obj = (GameObject)Instantiate(spitBall);
            obj.SetActive(false);
            obj.name = "SpitBall";
            spitBalls.Add(obj);
        }
	}
	
    IEnumerator Spit()
    {
        if (!asleep)
        {
            for (int i = 0; i < spitBalls.Count; i++)
            {
                if (!spitBalls[i].activeInHierarchy)
                {
                    anim.Play("Spit", -1, 0f);

                    // These resets run before the first yield, so they take effect in the same
                    // frame StartCoroutine is called and the next Update won't start another spit;
                    // if every ball is active nothing resets and Update retries each frame.
                    cooldown = 2;
                    chargeTime = 1;

                    spitting = true;
                    Invoke("cancelSpit", .5f);
                    Debug.Log("disparou " + Time.time);
                    // The ball is placed only after .4 seconds of the Spit animation, at the
                    // Spitter child's position at that moment.
                    yield return new WaitForSeconds(.4f);
                    Debug.Log("vai sair bola " + Time.time);
                    spitBalls[i].transform.position = spitter.transform.position;
                    spitBalls[i].transform.rotation = spitter.transform.rotation;
                    spitBalls[i].SetActive(true);
                    sm.PlaySFX("kidsSpit");
                    if(playerPos.x > myTransform.position.x)
                    {
                        spitBalls[i].SendMessage("setDirection", 1); 
                    }
                    else
                    {
                        spitBalls[i].SendMessage("setDirection", -1);  
                    }
                   
                    break;
                }
            }
        }
    }

    void cancelSpit()
    {
        spitting = false;
    }

    void OnEnable()
    {
        generalEnable();
        sr.sortingOrder = 0;
    }
	// Update is called once per frame
	void Update () {
        if (lm.isReady() && miniStun <= 0)
        {
            if (!asleep)
            {
                playerPos = nannyScript.getPosition();
                xDif = Mathf.Abs(playerPos.x - myTransform.position.x);
                float xMove = Mathf.Sign(playerPos.x - myTransform.position.x);
                // Within 2 units, or for the .5 seconds that spitting stays set, horizontal
                // movement stops; Move still runs, so the kid keeps sinking to its lower limit.
                if (xDif <= 2 || spitting)
                {
                    xMove = 0;
                }

                if (cooldown <= 0 && xDif < 7)
                {
                    xDif = 0;
                    if (chargeTime <= 0)
                    {
                        StartCoroutine("Spit");
                    }
                    else
                    {
                        chargeTime -= Time.deltaTime;
                    }

                }
                else
                {
                    cooldown -= Time.deltaTime;
                }

                Move(xMove, 0);
            }
            else
            {
                moveToBed();
            }
            updateAnimParams();

        }
        else
        {
            miniStun -= Time.deltaTime;
            if(miniStun < 0)
            {
                miniStun = 0;
            }
        }
    }

    public bool willDie(float damage)
    {
        return hp - damage <= 0;
    }

    public void getHit(float[] data)
    {
        takeHit(data);
    }
}
