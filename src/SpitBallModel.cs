using UnityEngine;

/// <summary>
/// Script responsável por controlar o Spit do MiudoSpitter, se move em velocidade escalavel para ser o primeiro a hitar 
/// o personagem.
/// </summary>
public class SpitBallModel : MonoBehaviour {

    Transform myTransform;
    int direction;
    SpriteRenderer sr;

	void Start () {
        sr = gameObject.GetComponent<SpriteRenderer>();
        if (myTransform == null)
        {
            myTransform = transform;
        }
	}
	
    public void setDirection(int dir)
    {
        if (myTransform == null) {
            myTransform = transform;
        }
        
        direction = dir;
        // Flipping the x scale mirrors the sprite to match the direction it travels.
        myTransform.localScale = new Vector3(dir, 1, 1);
    }

    void unactivate()
    {
        myTransform.gameObject.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if(coll.gameObject.name == "playerMainCollider")
        {
            // Only the Nanny's main collider counts; the ball is hidden on hit so the pool can
            // reuse it.
            coll.gameObject.GetComponentInParent<nannyController>().hitBySpit();
            unactivate();
        }
    }

	void Update () {
        // Travels 0.1 units per frame, so its speed depends on frame rate; once off-screen it
        // hides itself.
        if (sr.isVisible)
        {
            myTransform.position = new Vector2(transform.position.x + direction * .1f, transform.position.y);
        }
        else
        {
            unactivate();
        }
	}
}
