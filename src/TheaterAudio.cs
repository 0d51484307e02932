/*
 * Plays scene audio on request: a single intro, outro and glass-breaking source, plus a looping
 * noise bed on each listed ambient speaker.
 */
using UnityEngine;

public class TheaterAudio : MonoBehaviour
{
	public System.Collections.Generic.List<AmbientSpeaker> ambientSpeakers;

	public AudioSource glassBreaking;
	public AudioSource introMusic;
	public AudioSource outroMusic;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void PlayIntroMusic(){
		introMusic.Play();
	}

	public void PlayOutroMusic(){
		// Stops the intro first so the two music tracks never overlap.
		introMusic.Stop();

		outroMusic.Play();
	}
	
	public void PlayAmbientNoise(){
		foreach (AmbientSpeaker a in ambientSpeakers){
			a.ambientNoise.loop = true;
			a.ambientNoise.Play();
		}


	}

	public void PlayWindNoise(){
		foreach (AmbientSpeaker a in ambientSpeakers){
			// Each speaker swaps its noise loop for a wind loop; the noise is stopped, not faded.
			a.ambientNoise.Stop();
			a.ambientWind.loop = true;
			a.ambientWind.Play();
		}
	}

	public void PlayGlassBreaking(){
		glassBreaking.Play();

	}
}
