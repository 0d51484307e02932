/*
 * Builds the Support panel and forwards its two button actions to the main menu singleton. Awake
 * gathers every Gazeable child, including inactive ones, so VRMainMenu can raycast against them.
 * Awake also fills the title's "@1" placeholder with the name of the viewing mode the app is not
 * currently in.
 */
using UnityEngine;
using System;

public class SupportPanel : MonoBehaviour
{
	protected const float SCALE_IN_DURATION = 0.5f;
	
	public UIWidget dataContainer;
	public UILabel titleLbl;
	protected Gazeable[] btns;

    private void Awake()
    {
		// Buttons returns this array, so it is null until Awake has run.
		btns = gameObject.GetComponentsInChildren<Gazeable>(true);

        titleLbl.text = titleLbl.text.Replace("@1", VRCamMgr.VRModeEnabled ? "2D" : "Google Cardboard");
    }

	public void OnAboutToShow()
	{
		// Collapses the container to zero height and tweens it back to full scale over 0.5
		// seconds, so the panel unfolds vertically each time it is shown.
		Vector3 small = new Vector3(1,0,1);
		dataContainer.transform.localScale = small;
		
		TweenScale tween = TweenScale.Begin(dataContainer.gameObject, SCALE_IN_DURATION, Vector3.one);
		tween.from = small;
		tween.method = UITweener.Method.EaseInOut;
	}

    public void OnRestartBtn()
    {
		VRMainMenu.Instance.OnRestart();
    }

    public void OnBackBtn()
    {
		VRMainMenu.Instance.SetActivePanel( VRMainMenu.Panel.Main );
    }

	public Gazeable[] Buttons
    {
        get
        {
			return btns;
        }
    }
}
