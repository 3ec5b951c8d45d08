/*
 * Each frame polls the GameJolt manager for a signed-in user and logs a message while one exists.
 */
using UnityEngine;
using GameJolt.API;

public class GameJoltController : MonoBehaviour
{
    bool isSignedIn;
    int score;
    bool onlyOnce = true;

    void Start()
    {

    }

    void Update()
    {
        isSignedIn = Manager.Instance.CurrentUser != null;
        if (isSignedIn)
        {
            Debug.Log("I'm in");
        }
    }
}
