/*
 * A gaze-selectable button that fills an indicator over gazeTime seconds and highlights its
 * background and title while gazed at. Awake caches the normal colours and font size, which
 * ResetGaze restores. StartGaze goes through the base, which calls the overridden ResetGaze,
 * before it applies the highlight.
 */
using UnityEngine;

public class GazeButton : Gazeable {
    public float gazeTime = 3f;
    
    public GameObject gazeIndicator;
    public UIWidget bkgndImg;
    public Color bkgndSelColor;
    
    public UILabel titleLbl;
    public Color titleSelColor;

    protected float timer;
    
    protected Color titleNormColor;
    protected UIWidget titleWidget;
    protected Color bkgndNormColor;
    protected int fontSize;
    
    public override bool IsFullGaze () {
        return timer >= gazeTime;
    }
    
	void Awake () {
        if (bkgndImg != null) {
            bkgndNormColor = bkgndImg.color;
        }
        if (titleLbl != null) {
            titleWidget = titleLbl.GetComponent<UIWidget>();
            titleNormColor = titleWidget.color;
        }
        fontSize = titleLbl.fontSize;
	}
	
	void Update () {
        if (activeGaze) {
            timer += Time.deltaTime;
            float p = timer / gazeTime;
            
            // Mathf.Lerp clamps p, so with gazeTime 3 the indicator is half full after 1.5 s and
            // stays full after 3 s while the timer keeps counting.
            float scale = Mathf.Lerp(0, 1f, p);
            SetScale (scale);
        }
	}
    
    protected void SetScale (float scale) {
        Vector3 scale3 = gazeIndicator.transform.localScale;
        scale3.x = scale;
        gazeIndicator.transform.localScale = scale3;
    }

    public override void ResetGaze() {
        base.ResetGaze();
        
        SetScale(0);
        timer = 0;

        if (bkgndImg) {
            bkgndImg.color = bkgndNormColor;
        }
        if (titleWidget != null) {
            titleWidget.color = titleNormColor;
        }
        titleLbl.fontSize = fontSize;
        
    }

    public override void StartGaze() {
        base.StartGaze();
        
        if (bkgndImg) {
            bkgndImg.color = bkgndSelColor;
        }
        if (titleWidget != null) {
            titleWidget.color = titleSelColor;
        }
        // Enlarges from the cached size each time, so a font size of 30 becomes 33 instead of
        // growing on every gaze.
        titleLbl.fontSize = Mathf.RoundToInt(fontSize * 1.1f);
   }
}
