/*
 * Exposes one sound-effect player through a static instance that is set in Awake. Playing a sound
 * or setting the volume needs Start to have fetched the AudioSource first.
 */
using UnityEngine;

public class SFX_C : MonoBehaviour {
	#region Singleton

	private static SFX_C instance;
	public static SFX_C Instance { get { return instance; } }

	#endregion
	
	private AudioSource audioSrc;

	public AudioClip shotSnd;

	private void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		audioSrc = gameObject.GetComponent<AudioSource> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void Play_Shot_Sound()
	{
		audioSrc.PlayOneShot(shotSnd);
	}

	public void SetVolume(float v)
	{
		audioSrc.volume = v;
	}
}
