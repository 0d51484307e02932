/*
 * Holds inspector-editable settings for a single particle brush preset; it contains data only, no
 * behaviour.
 */
using UnityEngine;

public class PlaygroundBrushPresetC : MonoBehaviour
{
	public Texture2D texture;
	public string presetName = "Brush";
	public ParticlePlayground.BRUSHDETAILC detail;
	public bool exceedMaxStopsPaint;
	public float scale = 1f;
	public float distance = 10000f;
	public float spacing = 0.1f;
}
