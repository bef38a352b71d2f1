/*
 * Splash screen that waits one frame and then two seconds. A user with the stored Facebook login
 * flag goes through a register-or-update call and on to the menu; everyone else goes to the login
 * scene. On the auto-login path, every failure falls back to the login scene: no internet, slow
 * speed, a failed request, or a reply whose success is not "true". Update spins the loader image
 * every frame.
 */
using AssemblyCSharp;
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Splash : MonoBehaviour
{
    public GameObject ResponsePopup;
    public GameObject LoaderPanel;
    public GameObject LoaderImage;
    public Text TextMessage;
    public RestClient RClient;
    Preferences PlayerPref;

    public IEnumerator Start()
    {
        yield return null;
        Debug.Log("Code Done By ->".Colored(Colors.red) + "Jane Doe .. Welcome .." );
        // Find looks the client up by object name; if there is no active object with that name,
        // the GetComponent call on the null result throws.
        RClient = GameObject.Find("RestClient").GetComponent<RestClient>();
        PlayerPref = new Preferences();
        yield return new WaitForSeconds(2);
        if (PlayerPrefs.GetString ("FacebookLogin") == "true")
        {
                AlreadyRegistered();
        }
        else
        {
            SceneManager.LoadScene("Login");
        }

    }
    private void Update()
    {
        // Turns about the z axis at 500 degrees per second, scaled by deltaTime so the speed does
        // not depend on frame rate.
        LoaderImage.transform.Rotate(Vector3.forward * Time.deltaTime * 500);
    }
    public void AlreadyRegistered()
    {
        LoaderPanel.SetActive(true);
        if (InternetChecker.CheckInternet())
        {
            StartCoroutine(new InternetChecker().CheckConnectionSpeed((Responce) => {
                // The user type is set only after the speed check passes.
                Constants.User_Type =  "Facebook";
                RClient.RegisterOrUpdateUser(PlayerPref.GetAllSetPlayerData(), (JsonResponce) =>
                {
                    ModelSocialProfile.ModelSuccesFailure modelSuccess = JsonUtility.FromJson<ModelSocialProfile.ModelSuccesFailure>(JsonResponce);
                    if (modelSuccess.success == "true")
                    {
                        // Only the first profile in the returned data array is used.
                        ModelSocialProfile.FbUserProfile fbUserProfile = modelSuccess.data[0];
                        // The flag is written again on success so the next launch auto-logs in;
                        // the failure paths leave it as it was.
                        PlayerPrefs.SetString("FacebookLogin", "true");
                        PlayerPref.SetUserProfile(fbUserProfile);
                        SceneManager.LoadScene("Menu");
                    }
                    else
                    {
                        SceneManager.LoadScene("Login");
                    }
                }, (JsonResponce) =>
                {
                    SceneManager.LoadScene("Login");
                });
            }, (Responce) => {
                SceneManager.LoadScene("Login");
            }));
        }
        else
        {
            SceneManager.LoadScene("Login");
        }
    }
    public void ShowMessagePopup(string message)
    {
        // The loader is hidden before the message shows, so the two never appear together.
        LoaderPanel.SetActive(false);
        ResponsePopup.SetActive(true);
        TextMessage.text = message;
    }
   
}
