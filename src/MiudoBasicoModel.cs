using UnityEngine;

/// <summary>
/// Script para os Miúdos Basicos, que se movem lentamente de cima para baixo, tentando se aproximar da Nanny, ao se aproximar o suficiente
/// eles se atacham a ela, se tornando um miúdo-menina.
/// </summary>
public class MiudoBasicoModel : MiudoModel
{
    //limites para o lugar que os miúdos atacham na camêra, não é deixados nulos para que o miúdo não se apache no personagem por completo
    Vector2 attachDist;
    float jumpCharge = 0.5f;
    //Valor da velocidade do pulo
    [SerializeField]
    private float jumpAccel;
    //Valor da velocidade do pulo quando ele começa a pular pulo
    [SerializeField]
    float jumpBegginingSpeed;
    //Se o miúdo esta carregando o pulo
    bool charging;
    //Velocidade que esta subindo o miúdo em cada frame
    float jumpYspeed;
    //rotação do miúdo quando atachado no personagem
    float valZ;

    // Use this for initialization
    void Start()
    {
        generalStart();
    }

    void OnEnable()
    {
        generalEnable();
        //Seta a ordem da camêra que ele deve ser renderizado ocmo 1 por padrão, mudado para renderizar atras da Nanny janitor caso ataché
        sr.sortingOrder = 1;
        charging = false;
    }

    //Função para fazer o miúdo pular
    private void Jump()
    {
        sm.PlaySFX("kidsJump");
        jumping = true;
        charging = false;
        // Each jump gets a random initial upward speed of 80% to 110% of jumpBegginingSpeed, e.g.
        // 10 gives 8 to 11.
        jumpYspeed = jumpBegginingSpeed * Random.Range(.8f, 1.1f);
        // Resets the charge delay so the next jump again waits half a second.
        jumpCharge = 0.5f;
    }

    // Update is called once per frame
    void Update()
    {
        //Caso o level manager permita e o miúdo esteja sem stun
        if (lm.isReady() && miniStun <= 0)
        {
            //Caso o miúdo não esteja dormindo
            if (!asleep)
            {
                //Caso o miúdo não tenha conseguido se atachar na garota
                if (!attached)
                {
                    Vector2 target = nannyScript.getPosition();
                    //Pega a diferença do x
                    float xDif = Mathf.Abs(target.x - myTransform.position.x);

                    //Caso o miúdo esteja se preparando para pular
                    if (charging && !jumping)
                    {
                        //caso o cooldown da pré animação para pulos tenha terminado, ele pula
                        if (jumpCharge <= 0)
                        {
                            Jump();
                        }
                        else
                        {
                            // While charging the kid stands still, so the walking blend is set to
                            // zero.
                            anim.SetFloat("speedx", 0);
                            jumpCharge -= Time.deltaTime;
                        }
                    }
                    //Caso o miúdo esteja proxima do ponto x do personagem
                    else if (xDif < 3f || jumping)
                    {
                        //e não esteja pulando ele começa a carregar o pulo, caso esteja anda para direção
                        if (!jumping && !attached)
                        {
                            charging = true;
                        }
                        else if (jumping && !attached)
                        {
                            //anda sua velocidade base e decrementa o pulo
                            Move(Mathf.Sign(target.x - myTransform.position.x), jumpYspeed);
                            // Upward speed falls linearly each frame, turning negative so the kid
                            // comes back down; Move clears jumping when it reaches the floor.
                            jumpYspeed -= Time.deltaTime * jumpAccel;
                        }
                    }
                    //Caso contrário vai lentamente na direção
                    else if (target.x > myTransform.position.x)
                    {
                        Move(1, 0);
                    }
                    else
                    {
                        Move(-1, 0);
                    }
                }
                //Caso o miúdo tenha atachado, se adaptar e rotacionar para bater na nuca da Nanny
                else
                {
                    // Attached kids stop moving and only hold the angle worked out in
                    // OnTriggerEnter2D, with the shadow counter-rotated.
                    myTransform.rotation = Quaternion.Euler(0, 0, valZ);
                    myTransform.FindChild("shadow").localRotation = Quaternion.Euler(0, 0, -valZ);
                }
            }
            //Caso o miúdo esteja dormindo, move para a camêra
            else
            {
                moveToBed();
            }

            updateAnimParams();
        }
        else
        {
            // Countdown runs only while stunned or while the level manager is not ready, and is
            // clamped at zero.
            miniStun -= Time.deltaTime;
            if(miniStun < 0)
            {
                miniStun = 0;
            }
        }
    }

    //Seta a mecânica returned de quando o miúdo é atingido pelo launcher, isso corriga o sistema de dano do player para multiplas colisões/evitar inusitados
    public void getHit(float[] data)
    {
        takeHit(data);
    }

    //Multiplas colisões geram problemas, essa função lida com isso
    public bool willDie(float damage)
    {
        // Lets the caller know beforehand whether this hit is lethal, without changing hp.
        return hp - damage <= 0;
    }

    //Unicamente chamado para sinalizar o atachamento na Nanny
    void OnTriggerEnter2D(Collider2D other)
    {
        //Caso o objeto com o qual ele colidiu seja a nanny janitor
        if (other.name == "playerMainCollider")
        {
            //Seta todos os valores pre atachamento
            attached = true;
            myTransform.FindChild("shadow").gameObject.SetActive(false);
            anim.SetBool("attached", true);
            anim.Play("attached", -1, 0);
            Vector2 targetRot = player.transform.FindChild("kidTargetRot").position;

            //Seta o pai para ser o objeto nannyController
            Transform parent = nannyScript.transform.FindChild("attachedKids");
            // Reparenting makes the kid follow the Nanny from now on.
            transform.parent = parent;
            // Adds the attach point's local offset so the kid does not jump to a new place after
            // reparenting.
            myTransform.position += parent.localPosition;

            //Corrige as rotações e os sortings para pareir que isso acontece:
            //O miúdo pula e fica de frente para camêra, então a Nanny muda de lado e ataca de costas para o miúdo
            //O miúdo vira de costas, apontando em direção a nuca da NJ e se rotaciona aumentando em 90 graus, ficando literalmente de costas
            //Caso o miúdo esteja abaixo do target rot, ele vai de frente alternando de camadas, caso esteja acima é uma troca unica de camada
            if (targetRot.y < myTransform.position.y)
            {
                Vector3 targetRotationZ = targetRot;
                targetRotationZ.z = myTransform.position.z;
                Vector3 rot = myTransform.position - targetRotationZ;
                if (targetRot.x > myTransform.position.x)
                {
                    // Angle from the vertical, shifted by -90 degrees, when the target lies to the
                    // right of the kid.
                    valZ = Mathf.Atan(Mathf.Abs(rot.x) / Mathf.Abs(rot.y));
                    valZ *= Mathf.Rad2Deg;
                    valZ -= 90;
                }
                else
                {
                    // When the target lies to the left, the angle is measured from the horizontal
                    // instead.
                    valZ = Mathf.Atan(Mathf.Abs(rot.y) / Mathf.Abs(rot.x));
                    valZ *= Mathf.Rad2Deg;
                }
            }
        }
    }
}
