using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// Script para lidar com o spawn de miúdos na parede utilizando o levelManager como parametro,
/// quando ativo, spawna os miúdos no level, num intervalo calculado como de 3 em 3 segundos
/// o intervalo diminui por tempo de jogo.
/// </summary>
public class kidSpawner : MonoBehaviour {
    //transform
    Transform myTransform;
    //Array para pegar os pontos de spawn e spawna-los aleatoriamente entre eles
    Transform[] spawnPoints;
    //pooled kid para reaproveitar miúdos
    Transform kidPool;
    [SerializeField]
    Transform kidsOnPlay;
    //Variaveis de intervalo de tempo de cada spawn
    [SerializeField]
    float maxCooldown= 4;
    float cooldown;
    levelManager lm;
	
	void Start () {
        lm = Camera.main.GetComponent<levelManager>();
        myTransform = transform;
        // A cooldown of zero makes the first kid appear on the first ready step.
        cooldown = 0;

        int childcount = transform.childCount;
        kidPool = GameObject.FindGameObjectWithTag("kidPool").transform;
        
        StartCoroutine("raiseSpawnSpeed");

        spawnPoints = new Transform[childcount];
        for (int i = 0; i < childcount; ++i)
        {
            spawnPoints[i] = myTransform.GetChild(i);
        }
    }
    void FixedUpdate()
    {
        //Caso IsReady ative
        if (lm.isReady())
        {
            //Caso o cooldowns termine spawna um miúdo novo, caso contrário decrementa o cooldown
            if (cooldown == 0f)
            {
                cooldown = maxCooldown;
                spawnKid();
            }
            else
            {
                cooldown -= Time.fixedDeltaTime;
                if (cooldown < 0)
                    cooldown = 0;
            }
        }

    }

    IEnumerator raiseSpawnSpeed()
    {
        while (true)
        {
            // Every 3.5 s the spawn interval shrinks: by 15% above 2 s, 5% above 1.3 s, 2% above
            // 0.5 s and 1.5% below that, so early levels speed up fastest. E.g. 4 becomes 3.4.
            yield return new WaitForSeconds(3.5f);
            if (maxCooldown > 2f)
            {
                maxCooldown *= .85f;
            }
            else if (maxCooldown > 1.3)
            {
                maxCooldown *= .95f;
            }
            else if (maxCooldown > .5f)
            {
                maxCooldown *= .98f;
            }
            else
            {
                maxCooldown *= .985f;
            }
        }
    }

    void spawnKid()
    {
        float typeChances = Random.Range(0f, 100f);
        int type;
        //80% Miúdo que segue, 20% Miúdo Spitter
        if (typeChances < 80)
        {
            type = 0;
        }
        else
        {
            type = 1;
        }
        int pos = Random.Range(0, spawnPoints.Length);
        // Pool child 0 holds basic kids and child 1 holds spitters. When the first pooled kid is
        // missing or still active, this spawn is skipped.
        Transform typePool = kidPool.GetChild(type);
        if (typePool.childCount > 0)
        {
            Transform pooledKid = typePool.GetChild(0);
            if (!pooledKid.gameObject.activeSelf)
            {
                // Reparented before activation, so the kid's OnEnable runs while it is already in
                // play.
                pooledKid.parent = kidsOnPlay;
                pooledKid.position = spawnPoints[pos].position;
                pooledKid.gameObject.SetActive(true);
            }
        }
    }
}
