using UnityEngine;

public class weaponColliderScript : MonoBehaviour {

    nannyController nannyScript;

	// Use this for initialization
	void Start () 
    {
        nannyScript = GameObject.FindGameObjectWithTag ("Player").GetComponent<nannyController> ();
	}
	
	// Update is called once per frame
	void Update () 
    {

	}

    /// <summary>
    /// Each trigger entry goes to the Player-tagged object's nannyController, found once in Start.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        nannyScript.weaponHit(other);
    }
}
