/*
 * Controls a portrait screen offering navigation to other scenes and text sharing: each share
 * button builds a fixed message and hands it to an Android share chooser, where the user picks the
 * app.
 */
using UnityEngine;

public class CallToActionScreenController : MonoBehaviour
{
    #region Unity methods

    void Awake()
    {
        // Set in Awake so the orientation changes before this screen's first frame.
        Screen.orientation = ScreenOrientation.Portrait;
    }

    void Start()
    {
        // Stops the display from dimming or sleeping.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        
    }


    void Update()
    {
        
    }
    #endregion

    public void MoreVR()
    {
        Application.LoadLevel("MainMovieMenuScreen");
    }

    public void MoreInfo()
    {
        Application.LoadLevel("MovieAvailableScreen");
    }

    private void shareTextActivity(string message)
    {
        Debug.Log("Android Sharing Intent: " + message);

        // Builds an ACTION_SEND plain-text intent through Unity's Android Java bridge, wraps it in
        // a chooser titled Share Via, and starts it from Unity's current activity.
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", chooser);
    }

    public void Facebook()
    {
        // All three share buttons use the same generic chooser; only this message lacks the
        // hashtag.
        string message = "I stepped into the world of Starfall VR. Experience it for yourself at http://www.starfall-vr.example/VR";
        shareTextActivity(message);
    }

    public void Twitter()
    {
        string message = "I stepped into the world of #StarfallVR. Experience it for yourself at http://www.starfall-vr.example/VR";
        shareTextActivity(message);
    }
    public void Instagram()
    {
        string message = "I stepped into the world of #StarfallVR. Experience it for yourself at http://www.starfall-vr.example/VR";
        shareTextActivity(message);
    }
}
