/*
 * At start, shows the video texture from the MediaPlayerCtrl on the same object on this object's
 * material.
 */
using UnityEngine;

public class MediaPlayerSample : MonoBehaviour {

	void Start () {
		renderer.material.mainTexture = GetComponent<MediaPlayerCtrl> ().GetVideoTexture ();
	
	}
	
	void Update () {

	}



}
