/*
 * Screen that locks portrait orientation. When Continue is pressed, it refreshes assets through
 * MovieManager behind a modal loading indicator and then loads the MainMovieMenuScreen level.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HealthSafety : MonoBehaviour {

	public ContentManager contentManager;
	public MovieManager movieManager;
    public GameObject waitCursor;
    public GameObject modalPanel;

	void Awake() {
		Screen.orientation = ScreenOrientation.Portrait;
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// The indicator is hidden on either outcome. Success runs the callback if one was given.
    /// Failure shows a connection dialog whose result is ignored, so no level loads and the user
    /// stays on this screen.
    /// </summary>
    void UpdateAssets(Action success){
        Debug.Log("Starting UpdateAssets");

        DisplayLoadingIndicator(true);
        movieManager.UpdateAssets(() => {
						Debug.Log("(SUCCESS) movieManager.UpdateAsset");
						DisplayLoadingIndicator(false);
						if(success != null){
							success();
						}
        },() => { 
						Debug.Log("(FAIL) movieManager.UpdateAsset");
						DisplayLoadingIndicator(false);
						DialogManager.Instance.SetLabel("Ok","Cancel","Ok");
						string messageLabel = "Unable to connect to server. Please check Wifi connection and try again.";
						DialogManager.Instance.ShowSubmitDialog(messageLabel, (bool result) => {
						});	
		});
	}


    void DisplayLoadingIndicator(bool display){
        modalPanel.SetActive(display);
        waitCursor.SetActive(display);
    }

    public void Continue(){
        UpdateAssets(() => {
            AutoFade.LoadPortraitLevel("MainMovieMenuScreen");                        
        });
    }
}
