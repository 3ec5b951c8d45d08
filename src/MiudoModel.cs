using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Classe base para lidar com os miúdos, seus movimentos, fly backs e que tal.
/// </summary>
public class MiudoModel : MonoBehaviour {

    //Componentes
    protected Animator anim;
    protected Rigidbody2D myRigidbody;
    protected Transform myTransform;
    protected SpriteRenderer sr;
    protected Transform thisKidPool;
    protected GameObject player;

    //Direção em que ele esta indo(direita = -1, esquerda = 1)
    protected float direction;
    //Booleanos para sinalizar os status do miúdo
    protected bool jumping;
    protected bool attached;
    protected bool spitting;

    [SerializeField]
    private AnimatorOverrideController[] animControlsOver;

    protected Transform kidsOnPlay;
    protected levelManager lm;
    //Valor do tempo de efeito da stun
    protected float miniStun;
    protected float maxStun = .3f;
    protected soundManager sm;
    [SerializeField]
    private bool homerun;
    //Booleano que sinaliza se o miúdo foi destinado a camêra('used to be asleep but not anymore')
    protected bool asleep;
    //Float da velocidade maxima do miúdo
    //Float da velocidade maxima quando o miúdo virar home run, antes do slow
    [SerializeField]
    private float maxSpeed = 1f;
    [SerializeField]
    private float homerunSpeed = 30f;
    [SerializeField]
    private float homerunBGSlow = 4;
    [SerializeField]
    private float slowMultiplier = .7f;
    //Pontuação que ele sinaliza ao morrer
    protected int life;
    [SerializeField]
    protected float hp;
    [SerializeField]
    private Vector2 limitsLow;
    [SerializeField]
    private Vector2 limitsHigh;
    [SerializeField]
    private Vector2 sleepingPaddingMin;
    [SerializeField]
    private Vector2 sleepingPaddingMax;
    //Valor da diferença y
    protected Vector2 dirVector;
    protected float yDif;

    //tempo que a volada começou
    protected float flightStarted;
    //Vetor da posição que o miúdo foi atingido
    protected Vector2 onHitPos;


    protected Vector2 deathTarget = Vector2.zero;
    //Float para velocidade e rotação quando o miúdo é destinado a camêra
    float ySpeed;
    float rotateOnDeath;
    float yAccel;

    protected float flyTempo = 1;
    protected float flySpeed = 1;
    [SerializeField]
    float flyMultiplier = .8f;
    protected float yVoo = 4;
    protected nannyController nannyScript;
     
     /// <summary>
     /// Marks the kid as asleep and detaches it from physics and collision, so it can fly to a bed
     /// without being hit again.
     /// </summary>
     protected void die()
    {
        asleep = true;
        myTransform.parent = kidsOnPlay;
        myRigidbody.isKinematic = true;
        myTransform.GetComponent<BoxCollider2D>().enabled = false;
        myTransform.FindChild("shadow").gameObject.SetActive(false);  
    }

    protected void generalStart()
    {
        // Each kid picks one of the override controllers at random for its look.
        int animationControl = Random.Range(0, animControlsOver.Length);
        hp = 3;
        sm = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<soundManager>();
        lm = Camera.main.GetComponent<levelManager>();

        //Componentes são buscados
        myTransform = transform;
        // Every kid returns to the basicKids pool on hide, spitters included.
        thisKidPool = GameObject.FindGameObjectWithTag("kidPool").transform.FindChild("basicKids");
        anim = gameObject.GetComponent<Animator>();
        anim.runtimeAnimatorController = animControlsOver[animationControl];
        myRigidbody = GetComponent<Rigidbody2D>();
        player = GameObject.FindWithTag("Player");
        sr = transform.FindChild("SpriteHolder/body").GetComponent<SpriteRenderer>();
        nannyScript = player.GetComponent<nannyController>();
        kidsOnPlay = GameObject.FindGameObjectWithTag("kidsOnPlay").transform;
    }

    //Função para ir de um como parametro geral de movimento para o score ser contado no final
    protected void Move(float xInput, float yInput)
    {
        //Vetor de movimento gerado com delta time e valor de push
        float x = xInput * Time.deltaTime * maxSpeed;
        float y;
        //Caso o miúdo esteja no chão usa delta time para descer, como maxSpeed sempre subtrai do y do vetor na descida 
        if (!jumping)
        {
            // On the ground the kid always walks down by 1 unit per second, whatever yInput says.
            y = -1 * Time.deltaTime;
        }
        //Caso contrario usa o valor do valor y para subir usando delta time
        else
        {
            y = yInput * Time.deltaTime; 
        }
        //Dá update no transform da janitor usando limites min e max
        float moveX = Mathf.Clamp(myTransform.position.x + x, limitsLow.x, limitsHigh.x);
        float moveY = Mathf.Clamp(myTransform.position.y + y, limitsLow.y, limitsHigh.y);
        //Caso o miúdo tenha terminado a subida do seu pulo, o booleano é setado para false para ele colidir na queda do pulo
        if (myTransform.position.y == limitsLow.y && y < 0)
        {
            jumping = false;
        }
        myTransform.position = new Vector2(moveX, moveY);

        //Updates de blend tree
        anim.SetFloat("speedx", Mathf.Abs(xInput));
        // The sign is 1 for a yInput of zero, so walking reports upward speed to the animator.
        anim.SetFloat("speedy", Mathf.Sign(yInput));
    }

    protected void takeHit(float[] data)
    {
        ////caso o primeiro valor do array seja menor do que o dano do laucher, o miúdo morre e recebe o flyback
        if (hp - data[1] <= 0)
        {
            // Setting attached stops the walk and flip logic for a kid that is about to fly away.
            attached = true;
            sr.sortingOrder = -1;
            if (data[2] == 1)
            {
                homeRun(data[0]);
            }
            else
            {
                flyBack(0);
            }
        }
        else
        {
            hp -= data[1];
            anim.Play("levaporrada");
            // A hit that does not kill freezes the kid for maxStun seconds.
            miniStun = maxStun;
        }
    }

    protected void homeRun(float dir)
    {  
        die();
        //Pega um ponto aleatorio dentro do spriteRenderer da cama promeida pela getRandomBed()
        GameObject bed = getRandomBed();
        Bounds bounds = bed.GetComponent<SpriteRenderer>().bounds;
        Vector2 bedSize = new Vector2(bounds.size.x ,bounds.size.y);
        // Top-left of the bed area, moved inwards by the minimum padding.
        Vector2 bedIni = new Vector2(bed.transform.position.x - bedSize.x / 2 + sleepingPaddingMin.x, bed.transform.position.y + bedSize.y /2 - sleepingPaddingMin.y);           
        Rect bedBoundaries = new Rect(bedIni.x, bedIni.y, bedSize.x - (sleepingPaddingMin.x + sleepingPaddingMax.x), bedSize.y - (sleepingPaddingMin.y + sleepingPaddingMax.y));
        deathTarget = new Vector2(Random.Range(bedBoundaries.x, bedBoundaries.x + bedBoundaries.size.x)
                , Random.Range(bedBoundaries.y , bedBoundaries.y - bedBoundaries.size.y/2));


        // A home run launches straight up at homerunSpeed; it is slowed in moveToBed.
        ySpeed = homerunSpeed;        

        //Setup do FlyBack
        dirVector = dirVector.normalized;
        rotateOnDeath = Random.Range(15, 40);
        int dirRot = Random.Range(0, 2);
        if (dirRot == 1)
        {
            rotateOnDeath *= -1;
        }

        //Pega o tempo atual, a posição inicial da queda, e seta a animação de queda para ativar
        flightStarted = Time.time;
        onHitPos = myTransform.position;
        homerun = true;
    }

    //Pega uma cama que seja visivel na camêra e se je posiciona dentro, ou muito proximo das bordas, e randomiza a posição
    GameObject getRandomBed()
    {
        List<GameObject> beds = new List<GameObject>();
        int index = -1;
        GameObject[] temp = GameObject.FindGameObjectsWithTag("cama");
        for (int i = 0; i < temp.Length; i++)
        {
            beds.Add(temp[i]);
        }
        
        // Beds that are not visible are dropped and another is drawn at random; with no visible
        // bed, the last bed left is taken.
        index = Random.Range(0, beds.Count);

        while (beds.Count > 1 && !beds[index].GetComponent<SpriteRenderer>().isVisible)
        {
            beds.RemoveAt(index);
            index = Random.Range(0, beds.Count);
        }

        return beds[index];
    }

    //Faz com que o miúdo volte como fosse executar uma curva, e durante essa curba segue por uma trajetoria por cima da camêra
    protected void flyBack(float dir)
    {
        die();
        GameObject bed = getRandomBed();
        Bounds bounds = bed.GetComponent<SpriteRenderer>().bounds;
        Vector2 bedSize = new Vector2(bounds.size.x, bounds.size.y);
        Vector2 bedIni = new Vector2(bed.transform.position.x - bedSize.x / 2 + sleepingPaddingMin.x, bed.transform.position.y + bedSize.y / 2 - sleepingPaddingMin.y);
        Rect bedBoundaries = new Rect(bedIni.x, bedIni.y, bedSize.x - (sleepingPaddingMin.x + sleepingPaddingMax.x), bedSize.y - (sleepingPaddingMin.y + sleepingPaddingMax.y));
        deathTarget = new Vector2(Random.Range(bedBoundaries.x, bedBoundaries.x + bedBoundaries.size.x)
                , Random.Range(bedBoundaries.y, bedBoundaries.y - bedBoundaries.size.y / 2));

        // The direction is taken before the speed setup and then normalized.
        dirVector = deathTarget - (Vector2)myTransform.position;

        //Ajuste da velocidade do flyback
        float deltaY = yVoo - (bedIni.y - bedSize.y / 2) + (yVoo - myTransform.position.y );
        // Speed and acceleration needed to cover deltaY in half of flyTempo; e.g. deltaY 8 with
        // flyTempo 1 gives minSpeed 16 and yAccel 32.
        float minSpeed = deltaY / (flyTempo/2);
        yAccel = minSpeed / (flyTempo/2);
        // The launch speed is reduced by flyMultiplier, so the arc peaks lower than the computed
        // figure.
        ySpeed = minSpeed * flyMultiplier; 
        
        dirVector = dirVector.normalized;
        //Seta o tempo, a posição que eles foram atingidos, e a rotação que vai ter no flyback
        onHitPos = myTransform.position;
        rotateOnDeath = Random.Range(5, 15);
        int dirRot = Random.Range(0, 2);
        if (dirRot == 1)
        {
            rotateOnDeath *= -1;
        }
        flightStarted = Time.time;
        //Da play na animação de flyback
        anim.Play("flyingaway", -1, 0f);


    }

    //Função chamada nas animações
    private void makeSound(string soundType)
    {
        sm.PlaySFX(soundType);
    }
    //Função que faz a queda movimentando
    protected void moveToBed()
    {
        //Tempo desde o início do voo
        float flightTime = Time.time - flightStarted;
        //Diferença de y e seta o seu sort para camêra congelada, pois ele deve ficar a frente das camas
        if (myTransform.position.y > deathTarget.y || flightTime < flyTempo/2)
        {
            if (!homerun)
            {
                //Float de delta que controla que a velocidade do miúdo suba ou desça conforme o tempo
                float moveY = myTransform.position.y + ySpeed * Time.deltaTime;
                if (flightTime > flyTempo * .4f && flightTime < flyTempo * .6f)
                {

                    // Between 40% and 60% of flyTempo the speed is damped each frame to flatten
                    // the top of the arc.
                    ySpeed *= .7f;
                }
                else if(ySpeed > -2)
                {
                    ySpeed -= yAccel * Time.deltaTime;
                }

                // Near the top of the arc the height to the target is recorded once; later scaling
                // uses it as the reference.
                if (ySpeed < .5 && yDif == 0)
                {
                    ySpeed = 0;
                    yDif = myTransform.position.y - deathTarget.y;

                }

                //Scala press queda
                if (flightTime < flyTempo * .3f)
                {
                    // The kid grows during the first 30% of flight, e.g. scale 1.2 at 0.2 s.
                    myTransform.localScale = new Vector3(Mathf.Sign(myTransform.localScale.x) * (1 + flightTime), 1 + flightTime, 1);
                }
                else if (flightTime > flyTempo * .5f || flightTime < flyTempo)
                {
                    if (yDif != 0)
                    {
                        // Scale goes from 1.7 at the top down to 0.7 when the kid reaches the
                        // target height.
                        float diminuiScala = .7f + ((myTransform.position.y - deathTarget.y)) / yDif;
                        myTransform.localScale = new Vector3(Mathf.Sign(myTransform.localScale.x) * diminuiScala, diminuiScala,1);
                    }
                }

                //Off-Shot frenesi
                myTransform.Rotate(new Vector3(0, 0, rotateOnDeath));

                // Horizontal position is a lerp that reaches the bed's x once flyTempo has passed.
                float moveX = Mathf.Lerp(onHitPos.x, deathTarget.x, flightTime / flyTempo);
                myTransform.position = new Vector2(moveX, moveY);
            }
            else
            {
                if (!sr.isVisible)
                {
                    // A home run kid slows down only while it is off-screen, until its speed drops
                    // below 0.5 and is set to zero.
                    if (ySpeed > 0)
                    {
                        ySpeed *= slowMultiplier;
                    }
                    
                }
                if (ySpeed > 0 && ySpeed < .5)
                {
                    ySpeed = 0;
                }

                if (flightTime < flyTempo * .5f)
                {
                    myTransform.localScale = new Vector3(Mathf.Sign(myTransform.localScale.x) * (1 + flightTime), 1 + flightTime, 1);
                }
                else
                {   
                    if(ySpeed == 0)
                    {
                        if(myTransform.position.y > deathTarget.y)
                        {
                            // Once stopped, it drifts down to the bed over flyTempo*homerunBGSlow
                            // seconds.
                            ySpeed = (deathTarget.y - myTransform.position.y) / (flyTempo*homerunBGSlow);
                        }
                    }

                    
                    myTransform.localScale = new Vector3(Mathf.Sign(myTransform.localScale.x) * .7f, .7f, 1);
                }

                float moveY = myTransform.position.y + ySpeed * Time.deltaTime;
                //Off-Shot frenesi
                myTransform.Rotate(new Vector3(0, 0, rotateOnDeath));

                float moveX = Mathf.Lerp(onHitPos.x, deathTarget.x, flightTime / flyTempo);
                myTransform.position = new Vector2(moveX, moveY);
            }
        }
        //Caso o objeto tenha descido até o target da cama, desativa o mesmo
        else if (!disabled)
        {
            // Clears the target, which also hides the editor gizmo line.
            deathTarget = Vector2.zero;
            disable();
        }
    }

    private void OnDrawGizmosSelected()
    {
        if (deathTarget != Vector2.zero)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(transform.position, deathTarget);
        }
    }

    /// <summary>
    /// Pooled kids are reused, so all per-life state is reset here on each enable; missing
    /// components are looked up first in case Start has not run yet.
    /// </summary>
    protected void generalEnable()
    {        //Seta os valores default de quando um miúdo é criado/toca o painel
        asleep = false;
        disabled = false;
        hp = 3;

        if (myTransform == null)
        {
            myTransform = transform;
        }
        if (myRigidbody == null)
        {
            myRigidbody = gameObject.GetComponent<Rigidbody2D>();
        }
        jumping = false;
        attached = false;
        myTransform.GetComponent<BoxCollider2D>().enabled = true;
        myTransform.localScale = new Vector3(1, 1, 1);
        yDif = 0;
        if (anim == null)
        {
            anim = gameObject.GetComponent<Animator>();
        }
        anim.Play("noblink", -1, 0f);
        myTransform.rotation = Quaternion.identity;

        homerun = false;
        myTransform.FindChild("shadow").gameObject.SetActive(true);
        if (sr == null)
        {
            sr = transform.FindChild("SpriteHolder/body").GetComponent<SpriteRenderer>();
        }
    }
    protected void updateAnimParams()
    {
        //Gira o miúdo para ficar a frente da Nanny durante o jogo
        if (!asleep && !attached)
        {
            // Faces the kid toward the player with the scale sign; when both x positions are equal
            // the scale is left as it is.
            if (player.transform.position.x - myTransform.position.x > 0)
            {
                myTransform.localScale = new Vector3(1, 1, 1);
            }

            if (player.transform.position.x - myTransform.position.x < 0)
            {
                myTransform.localScale = new Vector3(-1, 1, 1);
            }
        }
        anim.SetBool("jumping", jumping);
        anim.SetBool("attached", attached);
        anim.SetBool("asleep", asleep);
        anim.SetBool("spitting", spitting);
    }

    protected bool disabled;
    /// <summary>
    /// Plays sleep, blinks after 1 s and returns the kid to the pool after 2 s; the disabled flag
    /// stops this from being scheduled again.
    /// </summary>
    protected void disable()
    {
        anim.Play("sleep", -1, 0f);
        myTransform.rotation = Quaternion.identity;
        Invoke("blinkNow",1);
        disabled = true;
        Invoke("realHide", 2);
    }

    void blinkNow()
    {
        anim.Play("blink", -1, 0f);
    }

    protected void realHide()
    {
        // Deactivates before reparenting, so the kid is already inactive when kidSpawner finds it
        // in the pool.
        myTransform.gameObject.SetActive(false);
        myTransform.parent = thisKidPool;
    }


}
