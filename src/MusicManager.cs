/*
 * Keeps one music player alive across scene loads. Awake keeps the first instance and destroys
 * later copies. After each load the player moves to the scene's camera and plays a random looping
 * clip from the list that matches the build index.
 */
using UnityEngine;
using System.Collections.Generic;

public class MusicManager : MonoBehaviour
{
	public List<AudioClip> mainMenu;
	public List<AudioClip> easy;
	public List<AudioClip> medium;
	public List<AudioClip> hard;
	public Camera mainCam;
	public AudioSource songSource;


	static MusicManager _instance = null;
	public static MusicManager Instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = FindObjectOfType<MusicManager>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		if( _instance == null )
		{
			_instance = this;
		}
		else if( _instance != this )
		{
			Destroy (this.gameObject);   
		}
		// Destroy takes effect at the end of the frame, so this line still runs for a copy being
		// destroyed.
		DontDestroyOnLoad (this.gameObject);

	}

	// Use this for initialization
	void Start ()
	{
		mainCam = FindObjectOfType<Camera> ();
		songSource = GetComponent<AudioSource> ();
		transform.position = mainCam.transform.position;
		PickSong(mainMenu);
	}

	void OnLevelWasLoaded(int level)
	{
		mainCam = FindObjectOfType<Camera> ();
		songSource = GetComponent<AudioSource> ();
		transform.position = mainCam.transform.position;
		if( _instance != this)
			Destroy(gameObject);
		
		// Build indexes other than 0 to 3 leave the current clip playing.
		switch(level)
		{
		case 0:
			PickSong(mainMenu);
			break;
		case 1:
			PickSong(easy);
			break;
		case 2:
			PickSong(medium);
			break;
		case 3:
			PickSong(hard);
			break;

		}
	}

	void PickSong(List<AudioClip> songs)
	{
		// The integer Random.Range excludes its upper bound, so the index runs from 0 to Count -
		// 1.
		int randomIndex = Random.Range (0, songs.Count);
		songSource.clip = songs [randomIndex];
		songSource.loop = true;
		songSource.Play ();
	}

}
