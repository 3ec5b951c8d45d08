using UnityEngine;

/// <summary>
/// Camera follow, com limits lerp limits, limits distance lerp, quando longe o suficiente da nanny, segue a mesma.
/// </summary>
public class cameraFollow : MonoBehaviour {

    Transform player;
    Transform myTransform;
    Camera cam;

    [SerializeField]
    Vector2 LimitsX;
    [SerializeField]
    float LimitDistanceX;
    [SerializeField]
    float smoothnessStrength;

	void Start () {
        myTransform = transform;
        player = GameObject.FindGameObjectWithTag("Player").transform;
	}

    void Update() {
        
        //Valor de x que a camêra esta segundo a nanny
        float xDif = myTransform.position.x - player.position.x;
        //Valor de x que ela devera estar
        float xTarget = myTransform.position.x;
        // The camera only follows once the Nanny is farther than LimitDistanceX. Closer than that it
        // holds still.
        if(Mathf.Abs(xDif) > LimitDistanceX)
        {
            xTarget = Mathf.Lerp(myTransform.position.x, player.position.x, Time.deltaTime * smoothnessStrength);
        }
        //Seta a posição da camêra, respeitando os limites
        myTransform.position = new Vector3(Mathf.Clamp(xTarget, LimitsX.x, LimitsX.y), 0, -10);
    }
}
