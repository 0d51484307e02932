/*
 * Holds the audio sources for the main panel's ambient loop and button sounds.
 */
using UnityEngine;

public class MainPanelAudio : MonoBehaviour {
	public AudioSource ambientLoop;
	public AudioSource home;
	public AudioSource more;	
	public AudioSource support;	
	public AudioSource back;
	public AudioSource ok;
	public AudioSource credits;
}
