/*
 * Drives the login screen: user name and password registration and login, Facebook login, and
 * automatic device login, all sent as GameSparks requests whose callbacks update the UI. Each
 * attempt shows ConnectingPanel, and a failure hides it and puts a message in MsgPanel. Device
 * login, or a session that is already authenticated, loads the card database, shows MainMenu and
 * hides this window. Password and Facebook login instead destroy PersistentObjects and load build
 * index 1. Facebook login runs in steps: FB.Init, then InitCallback asks for read permissions,
 * AuthCallback sends the token to GameSparks, and GameSparksFacebookLogin sends it again before
 * loading the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Messages;
using System;
using GameSparks.Api.Requests;
using GameSparks.Core;
using GameSparks.Api.Responses;
using Facebook.Unity;
using System.Collections.Generic;

public class RegisterAccount : MonoBehaviour {

    public InputField userNameInput;
    public InputField passwordInput;
    public GameObject MainMenu;
    public GameObject ConnectingPanel;
    public GameObject MsgPanel;
    public GameObject FacebookLoginButton;
    public Text MsgText;

    public GameObject PersistentObjects;

	// Use this for initialization
	void Start () {
        // Only the Windows standalone player hides the Facebook button; every other platform keeps
        // it.
        if (Application.platform == RuntimePlatform.WindowsPlayer) //Hide FB on Windows standalone
        {
            FacebookLoginButton.SetActive(false);
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Register()
    {
        // Shown at once and hidden again by every branch below, including the two validation
        // failures.
        ConnectingPanel.SetActive(true);

        // Lengths are checked on the client before any request is sent: a name of "ab" (2
        // characters) fails here while "abc" passes, and the password then needs at least 6
        // characters.
        if (userNameInput.text.Length < 3)
        {
            ConnectingPanel.SetActive(false);
            MsgPanel.SetActive(true);
            MsgText.text = "Error: User name must be at least 3 characters long.";
        }
        else if (passwordInput.text.Length < 6)
        {
            ConnectingPanel.SetActive(false);
            MsgPanel.SetActive(true);
            MsgText.text = "Error: Password must be at least 6 characters long.";
        }
        else
        {
            Debug.Log("Registering Player...");
            Debug.Log(userNameInput.text);
            // The user name is also sent as the display name.
            new RegistrationRequest()
            .SetDisplayName(userNameInput.text)
            .SetUserName(userNameInput.text)
            .SetPassword(passwordInput.text)
            .Send((response) => {
                if (!response.HasErrors)
                {
                    ConnectingPanel.SetActive(false);
                    MsgPanel.SetActive(true);
                    MsgText.text = "Account registered!";
                    Debug.Log("Player Registered \n User Name: " + response.DisplayName);
                }
                else
                {
                    ConnectingPanel.SetActive(false);
                    MsgPanel.SetActive(true);

                    // Falls back to the raw error JSON when no known code matches.
                    string tMessage = response.Errors.JSON;

                    // Any error JSON containing TAKEN is shown as the existing-account message
                    // instead of the raw text.
                    if (response.Errors.JSON.Contains("TAKEN"))
                    {
                        tMessage = "Account already exists!";
                    }

                    MsgText.text = tMessage;
                    Debug.Log("Error Authenticating Player... \n " + response.Errors.JSON);
                }
            });
        }          
    }

    public void Login()
    {

        // Unlike Register, only the user name length is checked, and ConnectingPanel is shown only
        // after that check passes; the password goes to the server as typed.
        if (userNameInput.text.Length < 3)
        {
            ConnectingPanel.SetActive(false);
            MsgPanel.SetActive(true);
            MsgText.text = "User name must be at least 3 characters long.";
        }
        else
        {
            ConnectingPanel.SetActive(true);
            Debug.Log("Authorizing Player...");
            Debug.Log(userNameInput.text);
            new AuthenticationRequest()
          .SetUserName(userNameInput.text)
          .SetPassword(passwordInput.text)
          .Send((response) => {
              if (!response.HasErrors)
              {
                  // PersistentObjects is removed before switching to the scene at build index 1;
                  // Destroy takes effect at the end of the frame.
                  Destroy(PersistentObjects);
                  Application.LoadLevel(1);
              }
              else
              {
                  ConnectingPanel.SetActive(false);
                  MsgPanel.SetActive(true);               


                  string tMessage = response.Errors.JSON;

                  // Both checks run in order, so an error containing both UNRECOGNISED and timeout
                  // ends with the connection message.
                  if (response.Errors.JSON.Contains("UNRECOGNISED"))
                  {
                      tMessage = "Incorrect login!";
                  }

                  if (response.Errors.JSON.Contains("timeout"))
                  {
                      tMessage = "No connection to server!";
                  }

                    MsgText.text = tMessage;

                Debug.Log("Error Authenticating Player... \n " + response.Errors.JSON);
              }
          });
        }     
    }

    public void FacebookLogin()
    {

        // When the SDK is already initialized only the activation event is sent, and no login
        // prompt starts from this call.
        if (!FB.IsInitialized)
        {
            FB.Init(InitCallback);
        }
        else
        {
            FB.ActivateApp();
        }
    }

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();

            // These read permissions are requested from the user, and AuthCallback receives the
            // outcome of the login dialog.
            var perms = new List<string>() { "public_profile", "email", "user_friends" };
            FB.LogInWithReadPermissions(perms, AuthCallback);

        }
        else
        {
            // FB.Init finished without the SDK initializing, so the error is shown instead of
            // starting a login.
            ConnectingPanel.SetActive(false);
            MsgPanel.SetActive(true);
            string Message = "Error connecting to Facebook!";
            MsgText.text = Message;
            Debug.Log(Message);
        }
    }

    private void AuthCallback(ILoginResult result)
    {
        // Decides by the SDK's login state; the result argument is not read.
        if (FB.IsLoggedIn)
        {
            // AccessToken class will have session details
            var aToken = Facebook.Unity.AccessToken.CurrentAccessToken;
            // Print current access token's User ID
            Debug.Log(aToken.UserId);
            // Print current access token's granted permissions
            foreach (string perm in aToken.Permissions)
            {
                Debug.Log(perm);
            }
            // Sends the Facebook token to GameSparks; on success the response goes to
            // GameSparksFacebookLogin, and a failure here is only logged, with no message panel
            // shown.
            new GameSparks.Api.Requests.FacebookConnectRequest()
            .SetAccessToken(Facebook.Unity.AccessToken.CurrentAccessToken.TokenString).Send((response) =>
            {
                    if (!response.HasErrors)
                    {
                        Debug.Log("Logged into gamesparks with facebook");
                        GameSparksFacebookLogin(response);
                    }
                    else
                    {
                        Debug.Log("Error Logging into facebook");
                    }
                });
        }
        else
        {
            ConnectingPanel.SetActive(false);
            MsgPanel.SetActive(true);
            string Message = "Error connecting to Facebook!";
            MsgText.text = Message;
            Debug.Log(Message);

        }
    }

    public void RequestDeviceLogin()
    {
        ConnectingPanel.SetActive(true);
        Debug.Log("Requesting device login...");
        // An existing GameSparks session skips the request and goes straight to the main menu,
        // using the same UI steps DeviceLogin runs on success.
        if (GS.Authenticated)
        {
            ConnectingPanel.SetActive(false);
            FindObjectOfType<CardDatabase>().Load();
            MainMenu.SetActive(true);
            GetComponent<UIWindow>().Hide();
            Debug.Log("Device Authenticated...");
        }
        else
        {
            // Otherwise login waits until GameSparks reports it is available; the handler stays
            // subscribed and is added again on every call, so each later report of availability
            // starts another DeviceLogin.
            GS.GameSparksAvailable += (available) =>
            {
                if (available)
                {
                    Debug.Log("Device login...");
                    DeviceLogin();
                }
            };
        }
    }


    public void DeviceLogin()
    {
        // No credentials are set on this request, and on success the card database is loaded
        // before the main menu is shown.
        new DeviceAuthenticationRequest().Send((response) => {
            if (!response.HasErrors)
            {
                ConnectingPanel.SetActive(false);
                FindObjectOfType<CardDatabase>().Load();
                MainMenu.SetActive(true);
                GetComponent<UIWindow>().Hide();                
                Debug.Log("Device Authenticated...");
            }
            else
            {
                ConnectingPanel.SetActive(false);
                MsgPanel.SetActive(true);

                string Message = "Error connecting to game servers!";
                

                MsgText.text = Message;
                Debug.Log("Error Authenticating Player... \n " + response.Errors.JSON);
            }
        });
    }

    /// <summary>
    /// The result argument is not read: the Facebook login state is checked again and the same
    /// token is sent once more, and if Facebook is no longer logged in nothing happens and the
    /// panels stay as they are.
    /// </summary>
    public void GameSparksFacebookLogin(AuthenticationResponse result)
    {
        if (FB.IsLoggedIn)
        {
            new GameSparks.Api.Requests.FacebookConnectRequest()
					  .SetAccessToken(Facebook.Unity.AccessToken.CurrentAccessToken.TokenString).Send((response) =>
					  {
                          if (!response.HasErrors)
                          {
                              Destroy(PersistentObjects);
                              Application.LoadLevel(1);
                          }
                          else
                          {
                              ConnectingPanel.SetActive(false);
                              MsgPanel.SetActive(true);

                              string Message = "Error connecting to Facebook!";

                              MsgText.text = Message;
                              Debug.Log("Error Authenticating Player... \n " + response.Errors.JSON);
                          }
                      });
        }
    }
}
