/*
 * Central audio player that registers itself as BaseGame.sound and loads clips from Resources on
 * demand, indexed by CM_SOUND. Clips are routed to a pool of effect sources, a one-shot source, a
 * looping source and two music sources. The two music sources take turns as the main one: FadeBgm
 * starts the next track on the idle source at volume 0, and Update crossfades the two, then swaps
 * which one is main and stops the old one. The looping source has its own fade in and fade out,
 * also stepped in Update. Effects play only when SaveLoad.instance.option_effect is 1. Music
 * always plays, but it is muted when option_sound is 0.
 */
using UnityEngine;

public class cm_sound : MonoBehaviour {
	
	public AudioSource[] audio_effect;
	public AudioSource audio_music;
	public AudioSource audio_music2;
	public AudioSource audio_loop;
	public AudioSource audio_oneshot;
	
	/// <summary>
	/// Music source currently treated as main. It starts as audio_music in Awake and flips between
	/// audio_music and audio_music2 when a crossfade ends. Play_Music, Stop_Music, the pause calls
	/// and the volume calls all act on it.
	/// </summary>
	private AudioSource audio_music_main = null;

	/// <summary>
	/// Next slot in audio_effect used by Play_MultySound. With 3 sources the sequence is 0, 1, 2,
	/// then back to 0.
	/// </summary>
	private int audio_index;

	private int audio_Maxindex;

    private float audio_loop_volume = 1.0f;

    private float audio_loop_volume_fade_time = 0.0f;

    private bool _fadeInLoop = false;
    private bool _fadeOutLoop = false;
	
	 
	// Use this for initialization
	private void Awake()
	{
        audio_index = 0;

		// Assigned only here, so it reflects the array length at Awake.
		audio_Maxindex =audio_effect.Length;

		// Only the first instance to wake registers itself as the shared BaseGame.sound.
		if(BaseGame.sound ==null)
		{
			BaseGame.sound = GetComponent<cm_sound>();
		}
		
		// Empty slots fall back to this object's own AudioSource through the audio property, so
		// several slots may share one source.
		for(int _index =0; _index < audio_effect.Length; _index++)
		{
			if(!audio_effect[_index])
			{
				if(audio){
					audio_effect[_index] = audio;
				}
			}
		}
		
		// Same fallback for both music sources. If both fall back to one component, the crossfade
		// acts on a single source.
		if(!audio_music){			
			if(audio)
				audio_music = audio;
		}
		
		if(!audio_music2){			
			if(audio)
				audio_music2 = audio;
		}

        audio_music_main = audio_music;

        // Cache sized to the enum. Slots stay null until GetAudioClip loads them.
        audio_clips = new AudioClip[(int)CM_SOUND.Max];

        for(int i = 0; i < (int)CM_SOUND.Max; ++i)
        {
            audio_clips[i] = null;
        }
        // The name table is indexed by CM_SOUND value, so a length mismatch makes lookups pick the
        // wrong file or run past the array.
        if(_audioClipNames.Length != (int)CM_SOUND.Max)
        {
            Debug.LogError("_audioClipNames에 사운드 파일 경로를 추가나 삭제해 주세요.");
        }

        // Optional check enabled from the inspector. It loads each path and stops at the first
        // missing one, so at most one missing file is reported per run.
        if(_testSoundList)
        {
            for(int i = 0; i < (int)CM_SOUND.Max; ++i)
            {
                if(Resources.Load(_audioClipNames[i]) == null)
                {
                    Debug.LogError(_audioClipNames[i] + " 사운드 파일이 없습니다.");
                    break;
                }
            }
        }
	}
	
	/// <summary>
	/// Preloads the clips from SOUND_S1 through SOUND_S11 inclusive, relying on those enum values
	/// being consecutive.
	/// </summary>
	public void Awkeup_Load()
	{
        for (CM_SOUND sound = CM_SOUND.SOUND_S1; sound <= CM_SOUND.SOUND_S11; ++sound)
        {
            GetAudioClip((int)sound);
        }
	}

    /// <summary>
    /// Drops cached clip references so later calls load them again. It neither unloads assets nor
    /// stops any source.
    /// </summary>
    public void Clear()
    {
        Debug.Log("Clear");
        for (CM_SOUND sound = 0; sound < CM_SOUND.Max; ++sound)
        {
            audio_clips[(int)sound] = null;
        }
    }

    private float _fadeTime;
    private float _fadeDeltaTime;
    public bool _testSoundList;

    private bool _fadeBgm = false;

    /// <summary>
    /// Resource paths indexed by CM_SOUND value, so entry order must follow the enum order.
    /// </summary>
    private string[] _audioClipNames = {
        "sound/music_baobab",
        "sound/music_game",
        "sound/music_danger",
        "sound/music_gameover",
        "sound/music_title",
        "sound/music_title_start",
        "sound/sfx_ballpad",
        "sound/sfx_bear",
        "sound/sfx_bear2",
        "sound/sfx_beargune",
		"sound/sfx_beargune2",
        "sound/sfx_failscream",
        "sound/sfx_item_fire",
        "sound/sfx_item_gune",
        "sound/sfx_item_hammer",
        "sound/sfx_item_longpad",
        "sound/sfx_item_shortpad",
        "sound/sfx_pet1",
        "sound/sfx_pet1_effect",
        "sound/sfx_pet2",
        "sound/sfx_pet3",
        "sound/sfx_pet4",
        "sound/sfx_pet4_effect",
        "sound/sfx_startbutton",
        "sound/sound_baobab_get",
        "sound/sound_baobab_growup",
        "sound/sound_baobab_nutbreak",
        "sound/sound_baobab_nutdrop",
        "sound/sound_baobab_water",
        "sound/sound_coin",
        "sound/sound_combo",
        "sound/sound_combosuper",
        "sound/sound_comboultra",
        "sound/soudn_die",
        "sound/sound_itembuy",
        "sound/sound_itemselect",
        "sound/sound_levelup",
        "sound/sound_ready",
        "sound/sound_result",
        "sound/sound_result_best",
        "sound/sound_s1",
        "sound/sound_s2",
        "sound/sound_s3",
        "sound/sound_s4",
        "sound/sound_s5",
        "sound/sound_s6",
        "sound/sound_s7",
        "sound/sound_s8",
        "sound/sound_s9",
        "sound/sound_s10",
        "sound/sound_s11",
        "sound/sound_select",
        "sound/sound_start",
        "sound/sound_waveclear1",
		"sound/sound_waveclear2",
        "sound/sound_warning" };

    /// <summary>
    /// Steps both loop fades each frame, then the music crossfade. Example: with _fadeTime 2 and
    /// 0.5 s elapsed, progress is 0.25, so the main source plays at 0.75 and the other at 0.25.
    /// </summary>
    private void Update()
    {
        _FadeIn_Loop();
        _FadeOut_Loop();
        if(_fadeBgm)
        {
            _fadeDeltaTime += Time.deltaTime;
            // A fadeTime of 0 gives infinity on the first frame, which the clamp below turns into
            // an instant switch.
            float progress = _fadeDeltaTime / _fadeTime;
            if(progress >= 1)
            {
                progress = 1;
                _fadeBgm = false;
            }

            // Volumes move only while music is on, but the swap below still happens when the fade
            // ends.
            if(SaveLoad.instance.option_sound == 1)
            {
                if(audio_music_main == audio_music)
                {
                    audio_music.volume = 1 - progress;
                    audio_music2.volume = progress;
                }
                else
                {
                    audio_music.volume = progress;
                    audio_music2.volume = 1 - progress;
                }
            }

            // On completion the incoming source becomes main and the outgoing one is stopped, so
            // the next FadeBgm fades the other way.
            if(_fadeBgm == false)
            {
                if(audio_music_main == audio_music)
                {
                    audio_music_main = audio_music2;
                    audio_music.Stop();
                }
                else
                {
                    audio_music_main = audio_music;
                    audio_music2.Stop();
                }
            }
        }
    }

    private AudioClip[] audio_clips;

    /// <summary>
    /// A null slot is filled from Resources on first use. A load that returns null leaves the slot
    /// null, so it is tried again on every call.
    /// </summary>
    public AudioClip GetAudioClip(int index)
    {
        AudioClip clip = audio_clips[index];
        if(clip == null)
        {
            clip = (AudioClip)Resources.Load(_audioClipNames[index]);
            audio_clips[index] = clip;
        }
        return clip;
    }

    /// <summary>
    /// Starts the next track at volume 0 on whichever music source is not main. Update then raises
    /// it while lowering the main one. Calling again before the fade ends replaces the track on the
    /// same incoming source and restarts the timer.
    /// </summary>
    public void FadeBgm(float fadeTime, CM_SOUND nextBgm)
    {
        _fadeTime = fadeTime;
        _fadeDeltaTime = 0;
        _fadeBgm = true;
        if(audio_music_main == audio_music)
        {
            audio_music2.volume = 0;
            Play_Music(nextBgm, true, audio_music2);
        }
        else
        {
            audio_music.volume = 0;
            Play_Music(nextBgm, true, audio_music);
        }        
    }
	
	/// <summary>
	/// _audioindex selects the slot in audio_effect and must lie within its bounds.
	/// </summary>
	public void Play_Sound(CM_SOUND _index , int _audioindex , bool _isloop)
	{
        Play_Effect(_index, audio_effect[_audioindex], _isloop);
	}

	// Plays an effect clip on the given source, only while effects are on.
	void Play_Effect(CM_SOUND _index , AudioSource source, bool _isloop)
	{
        // The clip is loaded and cached even when effects are off.
        var clip = GetAudioClip((int)_index);

        if (SaveLoad.instance.option_effect == 1)
		{
            source.loop = _isloop;
            source.clip = clip;
            source.Play();
        }
	}

    /// <summary>
    /// PlayOneShot lets overlapping calls mix on audio_oneshot instead of cutting each other off.
    /// </summary>
    public void Play_OneShot(CM_SOUND _index)
    {
        var clip = GetAudioClip((int)_index);
        if (SaveLoad.instance.option_effect == 1)
        {
            audio_oneshot.PlayOneShot(clip);
        }
    }

    /// <summary>
    /// Rotates through the effect sources so successive sounds can overlap. With N sources, call
    /// N+1 reuses the first source and restarts it.
    /// </summary>
    public void Play_MultySound(CM_SOUND _index)
    {
        Play_Sound(_index, audio_index, false);

        audio_index = audio_index + 1;
        if (audio_index > audio_Maxindex - 1)
        {
            audio_index = 0;
        }
    }
		
	/// <summary>
	/// With music off, the source is muted rather than skipped. The track keeps playing silently,
	/// so Play_SoundOn only has to raise the volume.
	/// </summary>
	void Play_Music(CM_SOUND _index , bool _isloop, AudioSource source)
	{
        var bgm = GetAudioClip((int)_index);

        if (SaveLoad.instance.option_sound == 0)
		{
			source.volume = 0;
		}

		source.loop = _isloop;
		source.clip = bgm;
		source.Play ();
	}
	
	public void Play_Music(CM_SOUND _index , bool _isloop)
	{
        Play_Music(_index, _isloop, audio_music_main);
	}
	
	/// <summary>
	/// True only if the main source is playing exactly this clip. A track still fading in on the
	/// other source does not count.
	/// </summary>
	public bool Play_MusicIsPlaying(CM_SOUND _index)
	{
        AudioClip bgm = GetAudioClip((int)_index);

        if (audio_music_main.isPlaying && audio_music_main.clip == bgm)
        {
            return true;
        }

        return false;
	}

    /// <summary>
    /// Resets the volume and cancels any loop fade before starting, so a leftover fade-out cannot
    /// silence the new loop.
    /// </summary>
    public void Play_Loop(CM_SOUND _index)
    {
        audio_loop.volume = 1.0f;
        _fadeInLoop = false;
        _fadeOutLoop = false;

        Play_Effect(_index, audio_loop, true);
    }

    public void Stop_Loop()
    {
        _fadeInLoop = false;
        _fadeOutLoop = false;
        audio_loop.Stop();
    }

    /// <summary>
    /// Starts from the current volume and arms the fade only while the loop is playing. Update
    /// lerps with elapsed seconds as t, so from 0.4 the volume reaches 1 after one second.
    /// </summary>
    public void FadeIn_Loop()
    {
        audio_loop_volume = audio_loop.volume;
        audio_loop_volume_fade_time = 0.0f;
        if (audio_loop.isPlaying)
        {
            _fadeOutLoop = false;
            _fadeInLoop = true;
        }
    }
    public void FadeOut_Loop()
    {
        audio_loop_volume = audio_loop.volume;
        audio_loop_volume_fade_time = 0.0f;
        if (audio_loop.isPlaying == true)
        {
            _fadeOutLoop = true;
            _fadeInLoop = false;
        }
    }

    /// <summary>
    /// Mathf.Lerp clamps t to 0..1, so after one second the volume is exactly 0 and the flag
    /// clears.
    /// </summary>
    void _FadeOut_Loop()
    {
        if (_fadeOutLoop == false) return;

        audio_loop_volume_fade_time += Time.deltaTime;
        audio_loop.volume = Mathf.Lerp(audio_loop_volume, 0.0f, audio_loop_volume_fade_time);
        if (audio_loop.volume <= 0.0f)
        {
            _fadeOutLoop = false;
        }
    }

    void _FadeIn_Loop()
    {
        if (_fadeInLoop == false) return;

        audio_loop_volume_fade_time += Time.deltaTime;
        audio_loop.volume = Mathf.Lerp(audio_loop_volume, 1.0f, audio_loop_volume_fade_time);
        if (audio_loop.volume >= 1.0f)
        {
            _fadeInLoop = false;
        }
    }

	
	//---play on,off	
	public void Play_SoundOn()
	{
        
		audio_music_main.volume = 1;
		audio_loop.volume = 1;
	}
	
	/// <summary>
	/// Stops effects and mutes main music and the loop, but leaves both playing so Play_SoundOn can
	/// restore them.
	/// </summary>
	public void Play_SoundOff()
	{
		Stop_Sound();		
		audio_music_main.volume = 0;
		audio_loop.volume = 0;
	}
	
	public void Stop_Sound()
	{
		for(int _index =0; _index < audio_effect.Length; _index++)
		{
			audio_effect[_index].Stop();
		}
	}
	
	public void Stop_Sound(int _index)
	{
		audio_effect[_index].Stop();
	}
		
	public void Stop_Music()
	{	
		audio_music_main.Stop();
	}
	
	/// <summary>
	/// Pauses effects and main music only. The loop and one-shot sources keep running.
	/// </summary>
	public void Pause_Play(){
		for(int _index =0; _index < audio_effect.Length; _index++)
		{
			audio_effect[_index].Pause();
		}
		audio_music_main.Pause();
	}
	
	/// <summary>
	/// Mutes instead of pausing, so the track keeps advancing. Reaume_MainPlay restores full
	/// volume.
	/// </summary>
	public void Pause_MainPlay(){
		audio_music_main.volume = 0;
	}
	
	public void Reaume_MainPlay()
	{
		audio_music_main.volume = 1;
	}
	
	/// <summary>
	/// Stopping resets playback position, unlike Pause_Play. The loop source is left running.
	/// </summary>
	public void Stop_ALLPlay()
	{
		for(int _index =0; _index < audio_effect.Length; _index++)
		{
			audio_effect[_index].Stop();
		}
		audio_music_main.Stop();
	}
	
}
