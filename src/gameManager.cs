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
        isSignedIn = !(GameJolt.API.Core.MonoSingleton<GameJolt.API.Manager>.Instance.CurrentUser == null);
	}

}
