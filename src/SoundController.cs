/*
 * Singleton holding the background and swing audio clips.
 */
using UnityEngine;

public class SoundController : Singleton<SoundController> {
	public AudioClip background, swingSound;

	public override void AfterInitInstance(){
	}
	// Use this for initialization
	void Awake(){
		InitInstance ();
	}
}
