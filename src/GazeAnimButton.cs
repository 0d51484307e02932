/*
 * Drives a two-phase indicator for a gaze-selectable button. While the button is gazed at, a Pre
 * phase lasting 0.4 s widens the secondary indicator and then slides its anchored edge. After
 * that, the sprite animation plays forward, and each frame its play percentage sets the width of
 * the main indicators. The button counts as fully gazed when the animation reaches its end. Ending
 * the gaze plays the animation in reverse, resets the Pre phase and zeroes the main indicators.
 */
using UnityEngine;

[RequireComponent (typeof (UISpriteAnimationPlus))]
public class GazeAnimButton : Gazeable {
    protected const float MAIN_SUB_MULT = 1.8f;
    protected const float SUB_MIN_SCALE = 0.5f;     // ratio which is scaled by parent scale
    protected const float SUB_MAX_SCALE = 1.0f;
    
    protected const float PRE_MODE_TIME = 0.4f;          // seconds
    protected const float PRE_STATE1_PERC = 0.6f;   // starts rectangle 60% into PRE_MODE_TIME

    public AudioSource gazeStartAudio;
    public AudioSource gazeStoppedAudio;

    public GameObject gazeMainLg;     // pre-initialized at full scale when gazing
    public GameObject gazeMainSm;     // filled indicator grows
    public GameObject gazeSubLg;		// secondary indicator slides outward as animation progresses - size 1.8x that of main
    public GameObject gazeSubSm;
    public bool fromLeft;

    protected UIWidget subWidget;			// sliding subwidget used in behaviors to slide in and out.

    protected enum AnimMode {
        Pre,            // first part of animation which is just to begin sliding mainLg over and mainSm scale
        Main            // main part of animmation which slides sub and grows shape
    };
    
    protected UISpriteAnimationPlus anim;
    protected float timer;
    protected AnimMode animMode;

    void Awake() {
        anim = GetComponent<UISpriteAnimationPlus>();
        // SetPreMode runs before subWidget is fetched, so in Awake only the scale is reset, not
        // the anchor.
        SetPreMode();
        if (gazeSubLg != null) {
            subWidget = gazeSubLg.GetComponent<UIWidget>();
        }
    }
    
	void Update () {
        if (activeGaze) {
            if (animMode == AnimMode.Pre) {
                UpdatePreMode();
            }
            else {
                SetScale(anim.playPercentage());
            }
        }
	}

    protected void UpdatePreMode() {
        // Example: after 0.12 s percComplete is 0.3 and state1Scale is 0.5, so the sub indicator's
        // x scale is 0.75; it reaches 1.0 at 0.24 s.
        float percComplete = Mathf.Min (1f, timer / PRE_MODE_TIME);
        float state1Scale = Mathf.Min (1f, percComplete / PRE_STATE1_PERC);
        
        if (gazeSubLg != null) {
            Vector3 scale = gazeSubLg.transform.localScale;
            scale.x = (SUB_MIN_SCALE + (state1Scale * 0.5f));
            gazeSubLg.transform.localScale = scale;
        }
        
        // In the last 40% of the phase the anchor follows ratio: at percComplete 0.8 ratio is 0.5,
        // and a left anchor of -50 sets the right anchor to -25, rounded to the nearest whole
        // unit.
        if (subWidget != null && percComplete > PRE_STATE1_PERC) {
            float ratio = (percComplete - PRE_STATE1_PERC) / (1f - PRE_STATE1_PERC);
            if (fromLeft) {
                subWidget.rightAnchor.absolute = Mathf.FloorToInt (subWidget.leftAnchor.absolute * ratio + 0.5f);
            }
            else {
                subWidget.leftAnchor.absolute = Mathf.FloorToInt (subWidget.rightAnchor.absolute * ratio + 0.5f);
            }
        }

        // The timer advances after the values are computed, so each frame shows the previous
        // frame's progress; the switch to Main happens on the frame where percComplete reaches 1.
        timer += Time.deltaTime;
        if (percComplete >= 1) {
            animMode = AnimMode.Main;
            anim.PlayForward();
        }
    }
    
    protected void SetScale (float scale) {
        scale = Mathf.Max (0, Mathf.Min (1f, scale));

        if (gazeMainLg != null) {
            Vector3 scale3 = gazeMainLg.transform.localScale;
            scale3.x = scale;
            gazeMainLg.transform.localScale = scale3;
        }

        if (gazeMainSm != null) {
            Vector3 scale3 = gazeMainSm.transform.localScale;
            // The small indicator fills 1.8 times faster and is full from about 0.56: a scale of
            // 0.3 gives 0.54.
            scale3.x = Mathf.Min (1f, scale * MAIN_SUB_MULT);
            gazeMainSm.transform.localScale = scale3;
        }
    }
    
    protected void SetPreMode() {
        animMode = AnimMode.Pre;
        timer = 0;
        
        if (gazeSubLg != null) {
            Vector3 scale = gazeSubLg.transform.localScale;
            scale.x = SUB_MIN_SCALE;
            gazeSubLg.transform.localScale = scale;
        }

        if (subWidget != null) {
            if (fromLeft) {
                subWidget.rightAnchor.absolute = 0;
            }
            else {
                subWidget.leftAnchor.absolute = 0;
            }
        }
    }
        
    public override bool IsFullGaze() {
        return anim.IsAtEnd();
    }
        
    /// <summary>
    /// Overrides without calling the base. Only an active gaze reverses the animation and swaps the
    /// audio, but the main indicators are always zeroed, including when Gazeable.Start calls this.
    /// </summary>
    public override void ResetGaze() {
        if (activeGaze) {
            anim.PlayReverse();
            
            activeGaze = false;
			SetPreMode();
			if (gazeStoppedAudio != null) {
				gazeStoppedAudio.Play();
			}
			if (gazeStartAudio != null) {
				gazeStartAudio.Stop ();
			}

        }
        SetScale(0);
    }

    /// <summary>
    /// Repeated calls while active are ignored, so the Pre phase is not restarted mid-gaze; the
    /// base method, which would reset first, is not called.
    /// </summary>
    public override void StartGaze() {
        if (!activeGaze) {
            SetPreMode();
            activeGaze = true;
			if (gazeStartAudio != null) {
				gazeStartAudio.Play();
			}
        }
    }
}
