using UnityEngine;
using GameJolt.API;
using GameJolt.API.Objects;

public class gameManager : MonoBehaviour {
    bool isSignedIn;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Updated every frame.
        isSignedIn = Manager.Instance.CurrentUser != null;
	}

}
