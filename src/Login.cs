/*
 * Drives the login screen. Each button runs an internet check, a connection-speed coroutine and a
 * GPS check, then registers the user with the server through RestClient and loads the Menu scene.
 * The Facebook path first obtains a social profile and reports every failure in a message popup
 * that also hides the loader. The guest path registers a new empty profile and, on any failure
 * other than GPS, falls back to offline mode with cleared preferences and still loads the Menu. A
 * static Instance exposes this screen to other code.
 */
using AssemblyCSharp;
using static ModelJson;
using static ModelSocialProfile;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Login : MonoBehaviour
{
    public static Login Instance;
    public Button ButtonFb;
    public Button ButtonGuest;
    public Text TextMessage;
    public GameObject ResponsePopup;
    public GameObject LoaderPanel;
    public GameObject LoaderImage;
    public RestClient RClient;

    private Preferences PlayerPref;

    // Use this for initialization
    void Start()
    {
        // The RestClient is found by the game object name "RestClient", so that object must exist
        // in the scene when Start runs.
        RClient = GameObject.Find("RestClient").GetComponent<AssemblyCSharp.RestClient>();
        Instance = this;
        PlayerPref = new Preferences();

        ButtonFb.onClick.AddListener(() =>
        {
            FbLogin();
        });

        ButtonGuest.onClick.AddListener(() =>
        {
            GuestLogin();
        });
    }

    // Update is called once per frame
    void Update()
    {
        // Spins the loader about its z axis at 500 degrees per second; at 60 fps, deltaTime is
        // about 0.0167, giving about 8.3 degrees per frame.
        LoaderImage.transform.Rotate(Vector3.forward * Time.deltaTime * 500);
    }

    public void FbLogin()
    {
        // The loader is shown up front; ShowMessagePopup hides it on each failure, while success
        // leaves it up until the scene changes.
        LoaderPanel.SetActive(true);
        if (InternetChecker.CheckInternet())
        {
            StartCoroutine(new InternetChecker().CheckConnectionSpeed((Responce) =>
            {

                if (LatLongUnity.Instance.GetLatLong())
                {


                    SocialLogin.Instance.FacebookLogin((Response) =>
                    {
                        Constants.User_Type = "Facebook";

                        RClient.RegisterOrUpdateUser(Response, (JsonResponces) =>
                        {

                            var response = JsonUtility.FromJson<ModelSuccesFailure>(JsonResponces);
                            if (response.success == "true")
                            {
                                // Only the first profile in the response data is stored.
                                var userProfile = response.data[0];

                                PlayerPrefs.SetString("FacebookLogin", "true");
                                PlayerPref.SetUserProfile(userProfile);
                                LoadMenuScene();


                            }

                            else
                            {

                                ShowMessagePopup(response.message);

                            }


                        }, (JsonResponces) =>
                        {

                            // The error body is parsed as the same success/failure model, so its
                            // message field is what the user sees.
                            var response = JsonUtility.FromJson<ModelSuccesFailure>(JsonResponces);
                            ShowMessagePopup(response.message);



                        });

                    }, (Response) =>
                    {
                        ShowMessagePopup("Login Failed");
                    });

                }

                else
                {
                    //Show Poup Turn On Gps
                    Instance.ShowMessagePopup("Please Turn On Your Gps Location For Getting Your Country Name");
                }

            }, (Responce) =>
            {
                ShowMessagePopup(Responce);

            }));

        }

        else
        {
            //Show Popup No Internet
            ShowMessagePopup("No Internet Connection");
        }

    }

    void GuestLogin()
    {
        LoaderPanel.SetActive(true);
        if (InternetChecker.CheckInternet())
        {
            StartCoroutine(new InternetChecker().CheckConnectionSpeed((Responce) =>
            {

                if (LatLongUnity.Instance.GetLatLong())
                {
                    Constants.User_Type = "Guest";
                    // A freshly constructed profile with no Facebook login behind it is sent for
                    // guest registration.
                    FbUserProfile profile = new FbUserProfile();


                    RClient.RegisterOrUpdateUser(profile, (JsonResponces) =>
                    {
                        var response = JsonUtility.FromJson<ModelSuccesFailure>(JsonResponces);

                        if (response.success == "true")
                        {
                            var userProfile = response.data[0];

                            PlayerPref.SetUserProfile(userProfile);
                            PlayerPrefs.SetString("FacebookLogin", "false");
                            LoadMenuScene();


                        }

                        else
                        {
                            Constants.Offline = true;
                            // DeleteAll runs before the flag is written, so FacebookLogin survives
                            // the wipe; reversing the order would erase it. The same four steps
                            // repeat on every guest failure path below.
                            PlayerPrefs.DeleteAll();
                            PlayerPrefs.SetString("FacebookLogin", "false");
                            LoadMenuScene();
                        }


                    }, (JsonResponces) =>
                    {
                        Constants.Offline = true;
                        PlayerPrefs.DeleteAll();
                        PlayerPrefs.SetString("FacebookLogin", "false");
                        LoadMenuScene();

                    });

                }

                else
                {
                    //Show Poup Turn On Gps
                    Instance.ShowMessagePopup("Please Turn On Your Gps Location For Getting Your Country Name");
                }

            }, (Responce) =>
            {
                Constants.Offline = true;
                PlayerPrefs.DeleteAll();
                PlayerPrefs.SetString("FacebookLogin", "false");
                LoadMenuScene();

            }));
        }

        else
        {

            Constants.Offline = true;
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("FacebookLogin", "false");
            LoadMenuScene();
        }



    }

    /// <summary>
    /// Hides the loader and shows the response popup with the given text; the Facebook error paths
    /// and both GPS checks end here.
    /// </summary>
    public void ShowMessagePopup(string message)
    {
        LoaderPanel.SetActive(false);
        ResponsePopup.SetActive(true);
        TextMessage.text = message;
    }

    /// <summary>
    /// Loads the Menu scene by name, so a scene with that name must be in the build settings.
    /// </summary>
    public void LoadMenuScene()
    {
        SceneManager.LoadScene("Menu");
    }
}
