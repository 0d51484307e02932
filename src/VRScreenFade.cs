using UnityEngine;
using System.Collections;

/// <summary>
/// Sits on a VR camera and fades its view to black and back. BlackScreen covers the view at once,
/// above any fade, until it is lifted.
/// </summary>
public class VRScreenFade : MonoBehaviour
{
	public Color fadeColor = Color.black;

	protected Material fadeMaterial;
	protected float fadeAlpha = 0;
	protected bool blackScreen = false;

	void Awake()
	{
		fadeMaterial = new Material();
		UpdateMaterial();
	}

	public void BlackScreen(bool set)
	{
		blackScreen = set;
		UpdateMaterial();
	}

	public void StartFadeIn(float time)
	{
		StopAllCoroutines();
		StartCoroutine(Fade(1, 0, time, false));
	}

	/// <summary>
	/// With hold the view stays covered when the fade ends; without it the cover is lifted.
	/// </summary>
	public void StartFadeOut(float time, bool hold)
	{
		StopAllCoroutines();
		StartCoroutine(Fade(0, 1, time, hold));
	}

	protected IEnumerator Fade(float from, float to, float time, bool hold)
	{
		float elapsed = 0;
		while (elapsed < time)
		{
			fadeAlpha = Mathf.Lerp(from, to, elapsed / time);
			UpdateMaterial();
			yield return null;
			elapsed += Time.deltaTime;
		}
		fadeAlpha = hold ? to : 0;
		UpdateMaterial();
	}

	protected void UpdateMaterial()
	{
		Color color = fadeColor;
		color.a = blackScreen ? 1 : fadeAlpha;
		fadeMaterial.color = color;
	}
}
