using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Fades the screen to a colour, loads a level, then fades back in. The fader survives the load,
/// and a request made while a fade runs is ignored.
/// </summary>
public class AutoFade : MonoBehaviour
{
	private const float DEFAULT_FADE_TIME = 0.5f;

	private static AutoFade m_Instance = null;
	private Color m_Color = Color.black;
	private float m_Alpha = 0;
	private bool m_Fading = false;

	private static AutoFade Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new GameObject("AutoFade").AddComponent<AutoFade>();
				DontDestroyOnLoad(m_Instance.gameObject);
			}
			return m_Instance;
		}
	}

	public static bool Fading
	{
		get { return Instance.m_Fading; }
	}

	public static void LoadLevel(string levelName)
	{
		LoadLevel(levelName, DEFAULT_FADE_TIME, DEFAULT_FADE_TIME, Color.black);
	}

	public static void LoadLevel(string levelName, float fadeOutTime, float fadeInTime, Color color)
	{
		if (Fading)
		{
			return;
		}
		Instance.StartCoroutine(Instance.Fade(fadeOutTime, fadeInTime, color, levelName, null));
	}

	public static void LoadPortraitLevel(string levelName)
	{
		Screen.orientation = ScreenOrientation.Portrait;
		LoadLevel(levelName);
	}

	public static void LoadLandscapeLevel(string levelName)
	{
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		LoadLevel(levelName);
	}

	/// <summary>
	/// Fades out and calls onFaded, leaving the screen covered until the next load fades it in.
	/// </summary>
	public static void FadeOut(float fadeOutTime, Color color, Action onFaded)
	{
		if (Fading)
		{
			return;
		}
		Instance.StartCoroutine(Instance.Fade(fadeOutTime, 0, color, null, onFaded));
	}

	private IEnumerator Fade(float fadeOutTime, float fadeInTime, Color color, string levelName, Action onFaded)
	{
		m_Fading = true;
		m_Color = color;
		while (m_Alpha < 1)
		{
			yield return null;
			m_Alpha = (fadeOutTime > 0) ? Mathf.Clamp01(m_Alpha + Time.deltaTime / fadeOutTime) : 1;
		}

		if (levelName == null)
		{
			m_Fading = false;
			if (onFaded != null)
			{
				onFaded();
			}
			yield break;
		}

		AsyncOperation async = Application.LoadLevelAsync(levelName);
		yield return async;

		while (m_Alpha > 0)
		{
			yield return null;
			m_Alpha = (fadeInTime > 0) ? Mathf.Clamp01(m_Alpha - Time.deltaTime / fadeInTime) : 0;
		}
		m_Fading = false;
	}

	void OnGUI()
	{
		if (m_Alpha > 0)
		{
			GUI.color = new Color(m_Color.r, m_Color.g, m_Color.b, m_Alpha);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Texture2D.whiteTexture);
		}
	}
}
