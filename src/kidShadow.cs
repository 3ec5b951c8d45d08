/*
 * Holds a shadow at a fixed ground height under its parent and scales it by how far its local
 * height has moved from the value read at Start.
 */
using UnityEngine;

/// <summary>
/// Touch of realism in the game inc. universe, feature transform sensitive.
/// </summary>
public class kidShadow : MonoBehaviour {

    Transform myTransform;
    float startDif;
	void Start () {
        // OnEnable runs before Start and assigns myTransform, so it is already set here.
        startDif = myTransform.localPosition.y;
	}

    void LateUpdate()
    {
        myTransform.position = new Vector2(myTransform.parent.position.x, -2.8229f);
        myTransform.localScale = new Vector3(.3760827f * (1 - Mathf.Min((myTransform.localPosition.y - startDif) / startDif, 1)), (1 - Mathf.Min((myTransform.localPosition.y - startDif) / startDif, 1)), 1);
    }

	void OnEnable () {
        myTransform = transform;
        myTransform.localScale = new Vector3(.3760827f, 1, 1);
        myTransform.localRotation = Quaternion.identity;
	}
	
}
