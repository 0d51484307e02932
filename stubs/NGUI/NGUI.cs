// Stand-in for the NGUI plug-in: widgets with anchors and alpha, UIRoot.list, tweens with easing and finished callbacks, EventDelegate, NGUITools and RealTime.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIRect : MonoBehaviour
{
	public class AnchorPoint
	{
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	public virtual float alpha { get; set; }
}

public class UIWidget : UIRect
{
	[SerializeField] Color tint = Color.white;
	public int width = 100;

	public Color color { get { return tint; } set { tint = value; } }
	public override float alpha { get { return tint.a; } set { tint.a = value; } }
}

public class UILabel : UIWidget
{
	[SerializeField] string content = "";
	public int fontSize = 16;
	public string text { get { return content; } set { content = value; } }
}

public class UISprite : UIWidget
{
	public string spriteName;
	/// <summary>
	/// The body is empty in this stub, unlike NGUI, where MakePixelPerfect resizes the sprite to
	/// its pixel dimensions.
	/// </summary>
	public void MakePixelPerfect() { }
}

public class UIPanel : UIRect
{
	[SerializeField] float panelAlpha = 1f;
	/// <summary>
	/// In this stub the value is only stored and no widget reads it, whereas NGUI multiplies a
	/// panel's alpha into the widgets it draws.
	/// </summary>
	public override float alpha { get { return panelAlpha; } set { panelAlpha = value; } }
}

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();
	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }
}

public static class RealTime
{
	public static float deltaTime { get { return Time.deltaTime; } }
}

/// <summary>Two delegates for the same method of the same object are equal, so a handler can remove itself with a new one.</summary>
public class EventDelegate
{
	public delegate void Callback();
	readonly Callback call;

	public EventDelegate(Callback call) { this.call = call; }
	public void Execute() { if (call != null) call(); }
	public override bool Equals(object obj)
	{
		EventDelegate other = obj as EventDelegate;
		return other != null && Equals(other.call, call);
	}
	public override int GetHashCode() { return call != null ? call.GetHashCode() : 0; }
}

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }

	public static UITweener current;
	public Method method = Method.Linear;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float factor;
	float startTime = -1;

	public void AddOnFinished(EventDelegate del) { onFinished.Add(del); }
	public void RemoveOnFinished(EventDelegate del) { onFinished.Remove(del); }

	void Update()
	{
		if (startTime < 0) startTime = Time.time + delay;
		if (Time.time < startTime) return;
		factor = duration > 0 ? Mathf.Clamp01(factor + Time.deltaTime / duration) : 1f;
		Sample(factor, factor >= 1f);
		if (factor >= 1f)
		{
			enabled = false;
			UITweener before = current;
			current = this;
			foreach (EventDelegate del in onFinished.ToArray()) del.Execute();
			current = before;
		}
	}

	/// <summary>Applies the easing to factor, then the tweened value.</summary>
	public void Sample(float factor, bool isFinished)
	{
		float f = Mathf.Clamp01(factor);
		if (method == Method.EaseIn) f = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - f));
		else if (method == Method.EaseOut) f = Mathf.Sin(0.5f * Mathf.PI * f);
		else if (method == Method.EaseInOut) f = f - Mathf.Sin(2f * Mathf.PI * f) / (2f * Mathf.PI);
		OnUpdate(f, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.delay = 0;
		comp.factor = 0;
		comp.startTime = -1;
		comp.method = Method.Linear;
		comp.enabled = true;
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
	protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = comp.value;
		comp.to = scale;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get { UIRect rect = GetComponent<UIRect>(); return rect != null ? rect.alpha : 1f; }
		set { UIRect rect = GetComponent<UIRect>(); if (rect != null) rect.alpha = value; }
	}
	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state) { go.SetActive(state); }

	/// <summary>Clones prefab under parent, at the parent's origin and layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}
}
