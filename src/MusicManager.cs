/*
 * Plays background music from a clip list through the AudioSource of one shared instance that
 * survives scene loads and is driven by static methods. Each static call creates that instance
 * from a Resources prefab if none exists yet, then sets fields that Update reads every frame. A
 * fade-out lowers volume from maxVolume over fadeOutDuration, then either starts targetSong with a
 * fade-in or stops playback. Both fades measure elapsed time from songStartTime.
 */
using UnityEngine;

public class MusicManager: MonoBehaviour
	{
	//**************************************************
	//**************************************************

	private const string musicManagerPath = "MusicManager";
	public enum PlayState {
		FadeIn,
		Playing,
		Fadeout,
		Stopped
	};
	
	/// <summary>
	/// Set only in Initialize, by the first manager that has an AudioSource; later instances leave
	/// it unchanged.
	/// </summary>
	[HideInInspector] public static MusicManager musicManager = null;
	public AudioClip[] songs;
	
	private int currentlyPlaying;
	/// <summary>
	/// A value of -1, or any index outside songs, makes the end of a fade-out stop the music
	/// instead of starting another clip.
	/// </summary>
	private int targetSong = -1;
	private AudioSource audioSource;
	private float songStartTime;
	private float playDuration = 180.0f;
	
	private bool initialized = false;
	public float fadeInDuration = 5.0f;
	public float fadeOutDuration = 5.0f;
	public PlayState playState = PlayState.Stopped;
	
	//the audio volume the music should max out at
	public float maxVolume = 0.8f;
	
	//**************************************************
	//**************************************************
	
	void Start()
		{
		//sometimes the start function has to wait a few frames 
		//before it gets hit.  Not entirely sure why right now, 
		//but we can handle it that way to initialize the music
		//player correctly
		if(!initialized)
			{
			Initialize();
			}
		}
	
	//**************************************************
	
	void Initialize()
		{
		audioSource = GetComponent<AudioSource>();
		// A second manager, or one without an AudioSource, is not registered and is not kept
		// across scene loads.
		if(musicManager == null && audioSource != null)
			{
			musicManager = this;
			DontDestroyOnLoad(this.gameObject);
			initialized = true;
			}
	}
	
	//**************************************************
	
	void Update()
		{
		float elapsedTime = 0.0f;
		float elapsedRatio = 0.0f;
				
		switch(playState)
			{
			case PlayState.FadeIn:
			{
				if(fadeInDuration != 0)
					{
					elapsedTime = Time.time - songStartTime;
					// With fadeInDuration 5 and 2.5 seconds elapsed, the ratio is 0.5 and the
					// volume is 0.5 * 0.8 = 0.4; a zero duration jumps straight to full volume.
					elapsedRatio = (elapsedTime / fadeInDuration);
					}
				else
					{
					elapsedRatio = 1.0f;
					}
				
				audioSource.volume = (elapsedRatio * maxVolume);
				
				if(elapsedRatio >= 1.0f)
					{
					playState = PlayState.Playing;
					}
				break;
				}
			case PlayState.Fadeout:
				{
				if(fadeOutDuration != 0)
					{
					elapsedTime = Time.time - songStartTime;
					elapsedRatio = (elapsedTime / fadeOutDuration);
					}
				else
					{
					elapsedRatio = 1.0f;
					}
				
				// With 1 second of a 5 second fade gone, the volume is (1 - 0.2) * 0.8 = 0.64.
				audioSource.volume = ((1.0f - elapsedRatio) * maxVolume);
				
				if(elapsedRatio >= 1.0f)
					{
					//ok next song!
					if((targetSong < 0) || (targetSong >= songs.Length))
						{
						StopMusic();
						}
					else
						{
						// This switches the state to FadeIn and resets songStartTime for a valid
						// index, so the transition runs once.
						PlaySong(targetSong, fadeInDuration);
						}
					}
				break;
				}
			}
		}
		
	//**************************************************
	
	static public bool IsMusicManagerAvailable()
		{
		return(musicManager != null);
		}
		
	//**************************************************
	
	static public bool CreateMusicManager()
		{
		GameObject prefab = Resources.Load(musicManagerPath) as GameObject;
		// Initialize is called here instead of waiting for Start, so the static reference is set
		// before the caller continues.
		GameObject instance = (GameObject)Instantiate(prefab);
		MusicManager manager= instance.GetComponent<MusicManager>();
		if(manager)
			{
			manager.Initialize();
			}
		return(musicManager!=null);
		}
		
	//**************************************************
		
	static public void PlaySong(int songIndex, float fadeIn)
		{
		if(!IsMusicManagerAvailable())
			{
			bool success = CreateMusicManager();
			if(!success)
				{
				Debug.LogError("Failed to create musicManager");
				return;
				}
			}
		// The volume is zeroed after Play, and the FadeIn branch of Update raises it from the next
		// frame.
		PlaySong(songIndex);
		musicManager.fadeInDuration = fadeIn;
		musicManager.playState = PlayState.FadeIn;
		musicManager.audioSource.volume = 0;
		}
		
	//**************************************************
	
	static public void PlaySong(int songIndex, float fadeIn, float fadeOut)
		{
		if(!IsMusicManagerAvailable())
			{
			bool success = CreateMusicManager();
			if(!success)
				{
				Debug.LogError("Failed to create musicManager");
				return;
				}
			}
		musicManager.fadeInDuration = fadeIn;
		musicManager.fadeOutDuration = fadeOut;
		// The current clip keeps playing as it fades; the new song starts only when Update
		// finishes the fade.
		musicManager.playState = PlayState.Fadeout;
		musicManager.targetSong = songIndex;
		musicManager.songStartTime = Time.time;
		}
		
	//**************************************************
	
	static public void PlaySong(int songIndex)
		{
		if(!IsMusicManagerAvailable())
			{
			//create and initialize the musicManager
			bool success = CreateMusicManager();
			if(!success)
				{
				Debug.LogError("Failed to create musicManager");
				return;
				}
			}
		
		// An out-of-range index is ignored and the current clip keeps playing.
		if(songIndex >= 0 && songIndex < musicManager.songs.Length)
			{
			musicManager.currentlyPlaying = songIndex;
			musicManager.audioSource.clip = musicManager.songs[songIndex];
			musicManager.audioSource.Play();
			
			musicManager.songStartTime = Time.time;
			}
		}
		
	//**************************************************
	
	static public void StopMusic()
		{
		if(IsMusicManagerAvailable() && musicManager.audioSource != null)
			{
			musicManager.audioSource.Stop();
			musicManager.playState = PlayState.Stopped;
			}
		}
		
	//**************************************************
		
	static public void StopMusic(float fadeOut)
		{
		if(IsMusicManagerAvailable() && musicManager.audioSource != null)
			{
			// A zero or negative duration stops playback at once instead of fading.
			if(fadeOut <= 0)
				{
				StopMusic();
				}
			else
				{
				// No song is targeted, so the music stops once this fade-out ends.
				musicManager.targetSong = -1;
				musicManager.fadeOutDuration = fadeOut;
				musicManager.songStartTime = Time.time;
				musicManager.playState = PlayState.Fadeout;
				}
			}
		}
	
	//**************************************************
	//**************************************************
	}
