using UnityEngine;
using UnityEngine.UI;
using GameJolt.API.Objects;

/// <summary>
/// Tela de login do GameJolt, usada apenas na versão de Windows. Nas outras plataformas vai direto para o menu principal.
/// </summary>
public class PClogger : MonoBehaviour
{
    [SerializeField]
    private InputField usertxt;
    [SerializeField]
    private InputField pw;
    [SerializeField]
    private Text errorMSG;

    void Start()
    {
        // Any platform other than the Windows player skips this screen and goes straight to the
        // main menu, so the fields are only used on Windows.
        if (Application.platform != RuntimePlatform.WindowsPlayer)
        {
            Application.LoadLevel("mainMenu");
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
            LogIn();
        }
    }

    //Tenta logar com o usuário e o token digitados, caso falhe mostra a mensagem de erro
    public void LogIn()
    {
        // The password field is passed as the second argument of User; sign-in is asynchronous and
        // the result only arrives in the callback.
        User user = new User(usertxt.text, pw.text);
        user.SignIn((bool success) =>
        {
            if (success)
            {
                Application.LoadLevel("mainMenu");
            }
            else
            {
                // The error text is only shown, never hidden again, so it stays visible after a
                // later failed attempt.
                errorMSG.gameObject.SetActive(true);
            }
        });
    }

    public void Cancel()
    {
        Application.LoadLevel("mainMenu");
    }
}
