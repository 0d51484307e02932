/*
 * NGUI tween that animates one anchor's absolute pixel offset between two whole numbers.
 */
using UnityEngine;

/// <summary>
/// Tween WidgetOffset.
/// </summary>

[AddComponentMenu("NGUI/Tween/Offset")]
public class TweenOffset : UITweener
{
	public int from;
	public int to;

	public UIRect.AnchorPoint anchor;

	/// <summary>
	/// Reads and writes the anchor's absolute offset; with no anchor, reads return 0 and writes are
	/// dropped.
	/// </summary>
	public int value { get { return (anchor != null) ? anchor.absolute : 0; } set { if (anchor != null) anchor.absolute = value; } }

	/// <summary>
	/// Interpolated offset is rounded to whole pixels, e.g. from 0 to 10 at factor 0.34 gives 3.4,
	/// written as 3.
	/// </summary>
	protected override void OnUpdate (float factor, bool isFinished) { value = Mathf.RoundToInt(Mathf.Lerp(from, to, factor)); }

	/// <summary>
	/// Start the tweening operation.
	/// </summary>

	static public TweenOffset Begin (GameObject go, float duration, UIRect.AnchorPoint thisAnchor, int offset)
	{
		TweenOffset comp = UITweener.Begin<TweenOffset>(go, duration);
		comp.anchor = thisAnchor;
		// Starts from the anchor's current offset, so the tween continues from wherever the widget
		// already is.
		comp.from = comp.value;
		comp.to = offset;

		// A zero or negative duration jumps straight to the target and disables the tween.
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
