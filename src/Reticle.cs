/*
 * Gaze reticle that sits a fixed distance along the gaze ray, facing the viewer. It swaps its
 * texture and tweens its scale when rollover state changes. While a tween runs, changes are
 * ignored. The next OnUIUpdate after the tween finishes compares again and catches up.
 */
using UnityEngine;

public class Reticle : MonoBehaviour
{
	protected const float RETICLE_DIST = 2;

	public Texture2D normalTex;
	public Texture2D rolloverTex;

	protected bool	 	animating;
	protected bool		isRollover;
	protected Vector3	scaleNorm;
	protected Vector3	scaleRoll;
	protected Vector3	initialPos;
	protected bool		haveInitialPos;

	public float normalScale = 0.15f;
	public float rolloverScale = 0.3f;
	public float scaleDuration = 0.2f;

	void Awake()
	{
		scaleNorm = new Vector3( normalScale, normalScale, normalScale );
		scaleRoll = new Vector3( rolloverScale, rolloverScale, rolloverScale );
		transform.localScale = scaleNorm;
	}

	public void OnUIUpdate( Ray gazeRay, bool rollover )
	{
		// A ray from (0,0,0) along (0,0,1) places the reticle at (0,0,2), with its forward
		// pointing back at the origin.
		transform.position = gazeRay.origin + gazeRay.direction*RETICLE_DIST;
		transform.forward = -gazeRay.direction;

		if ( !haveInitialPos )
		{
			haveInitialPos = true;
			// The position is recorded only once, from the first update.
			initialPos = transform.localPosition;
		}

		// The state and texture change only when not animating, so isRollover always matches the
		// target of the last tween started.
		if ( !animating && rollover != isRollover  )
		{
			isRollover = rollover;

			renderer.material.mainTexture = rollover ? rolloverTex : normalTex;
			TweenScale ts = TweenScale.Begin( gameObject, scaleDuration, rollover ? scaleRoll : scaleNorm );
			ts.method = UITweener.Method.EaseOut;
			ts.AddOnFinished( new EventDelegate( OnScaleFinished ) );
			animating = true;
		}
	}
	public void OnScaleFinished()
	{
		// The handler is removed from the finishing tweener, so it is not added again when
		// TweenScale.Begin reuses that component.
		UITweener.current.RemoveOnFinished( new EventDelegate( OnScaleFinished ) );
		animating = false;
	}

	public Vector3 InitialPos
	{
		get { return initialPos; }
	}
}
