/*
 * Steps a UISprite through frames named prefix plus a five-digit index, at fps frames per second,
 * forward or in reverse. Update collects real elapsed time and advances one frame for each full
 * frame period. In reverse, the rate rises every frame, so reverse playback speeds up. PlayForward
 * or PlayReverse must be called before anything animates, because they set the working rate,
 * currFps. Until then currFps is zero, the frame period is infinite and no frame advances. At
 * either end the index is clamped, not wrapped; loop only decides whether the component stays
 * active.
 */
using System;
using UnityEngine;

/// <summary>
/// Animates a UISprite by stepping through numbered sprite names that start with the given prefix.
/// </summary>

[RequireComponent(typeof(UISprite))]
[ExecuteInEditMode]

public class UISpriteAnimationPlus : MonoBehaviour
{
    protected UISprite mSprite;
    /// <summary>
    /// Leftover seconds not yet spent on a frame step.
    /// </summary>
    protected float mDelta = 0f;

    public int fps = 30;
    public float reverseFpsLerpSpeed = 440;
    public string prefix = string.Empty;
    public bool loop = true;
    public bool snap = true;
	public int numFrames = 50;
	public int numDigits = 5;

    protected int mIndex = 0;
    protected bool mActive = true;
    /// <summary>
    /// Working frame rate. PlayForward and PlayReverse reset it to fps, and reverse playback raises
    /// it every frame.
    /// </summary>
    protected float currFps;
    protected bool mForward = true;

    public bool isForward
    {
        get
        {
            return mForward;
        }
    }

	public int frames 
    {
		get {
            return numFrames;
        }
    }


    public int framesPerSecond
    {
        get
        {
            return fps;
        }

        set
        {
            fps = value;
        }
    }

    public string namePrefix
    {
        set
        {
            if (prefix != value)
            {
                prefix = value;
            }
        }

        get
        {
            return prefix;
        }
    }

    public bool isPlaying
    {
        get { return mActive; }
    }

    public float playPercentage()
    {
        // Fraction of frames already passed in the current direction: index 25 of 50 gives 0.5
        // either way. Forward play tops out at 49/50 = 0.98.
        float forwardPerc = (float)mIndex / frames;

        return (mForward) ? forwardPerc : 1.0f - forwardPerc;
    }

    protected virtual void Start()
    {
        // Update uses mSprite without a null check, so it depends on Start having run first.
        if (mSprite == null) mSprite = GetComponent<UISprite>();
    }

    private void Update()
    {
        // As long as there is something to animate and as long as the animation is not playing in editor, then animate.
        if (mActive && numFrames > 1 && Application.isPlaying && fps > 0)
        {
            if (mForward == false)
            {
                // With speed 440, a reverse run starting at 30 fps reaches 74 fps after 0.1
                // seconds of frames.
                currFps += (reverseFpsLerpSpeed * Time.deltaTime);
            }

            mDelta += RealTime.deltaTime;

            float rate = 1f / currFps;

            // A long frame can advance several frames at once: with rate 1/30 and 0.1 seconds
            // pending, three steps run.
            while (rate < mDelta)
            {
                mDelta = (rate > 0f) ? mDelta - rate : 0f;

                if (mForward)
                {
                    if (++mIndex >= numFrames)
                    {
                        mIndex = numFrames - 1;
                        // With loop set, the sprite stays on the last frame but remains active.
                        mActive = loop;
                    }
                }
                else
                {
                    if (--mIndex < 0)
                    {
                        mIndex = 0;
                        mActive = loop;
                    }
                }
            }

            // Index is always padded to five digits, e.g. index 7 gives the prefix followed by
            // 00007.
            mSprite.spriteName = String.Format("{0}{1:00000}", prefix, mIndex);
            
            if (snap) mSprite.MakePixelPerfect();
        }
    }

    public void Play()
    {
        mActive = true;
    }

    public void Pause()
    {
        mActive = false;
    }

    public void ResetToBeginning()
    {
        mActive = true;
        mIndex = 0;
        // Unlike Update, this guards against being called before Start has fetched the sprite.
        if (mSprite != null)
        {
            mSprite.spriteName = String.Format("{0}{1:00000}", prefix, mIndex);
            if (snap) mSprite.MakePixelPerfect();
        }
    }

    public void PlayForward()
    {
        mActive = true;
        mForward = true;
        mDelta = 0f;  //No extra delay for start.
        currFps = fps;
    }

    public void PlayReverse()
    {
        mActive = true;
        mForward = false;
        mDelta = 0f;  //No extra delay for start.
        currFps = fps;
    }

    public bool IsAtEnd()
    {
        // Only forward play reports an end; a reverse run sitting at frame 0 returns false.
        return (mForward && mIndex == (numFrames - 1));
    }
}
