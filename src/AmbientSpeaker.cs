/*
 * Component that exposes two ambient audio sources, noise and wind.
 */
using UnityEngine;

public class AmbientSpeaker : MonoBehaviour
{

	public AudioSource ambientNoise;
	public AudioSource ambientWind;
}
