/*
 * Cross-fades ambient noise and music, each over its own pool of AudioSources. PlayNoise and
 * PlayMusic step a round-robin index to the next source, load the clip there at zero volume and
 * start it. They then either switch over at once or set a flag. While that flag is set, Update
 * ramps the new source up and the others down over fadeTime seconds. Target volumes come from
 * soundData, and GameManager mute flags stop anything from starting. Activate resets the indices
 * and flags and attaches the object to the main camera.
 */
using UnityEngine;
/// <summary>
/// Менеджер музыки и ишумов.
/// </summary>
public class MusicManager : BaseGameLogicManager
{ 
    /// <summary>
    /// PlayNoise cycles through this pool; PlayCurrentNoise only ever touches indices 0 and 1, so
    /// it needs at least two entries.
    /// </summary>
    public AudioSource[] noiseAudioSources;
    public AudioSource[] musicAudioSources;

    public SoundData soundData;
    /// <summary>
    /// Length of each cross-fade in seconds; Update divides the elapsed time by it, so it needs to
    /// be above zero.
    /// </summary>
    public float fadeTime = 2.0f;

  
    /// <summary>
    /// Index of the noise source that is fading in or playing; the other noise methods act on this
    /// source.
    /// </summary>
    private int _currenNoiseIndex;
    private bool _isChangeNoise;
    /// <summary>
    /// Elapsed fade seconds, clamped to fadeTime on the last step so the final volume ratio is
    /// exactly 1.
    /// </summary>
    private float _curFadeTime;

    private int _currentMusicIndex;
    private bool _isChangeMusic;
    private float _curMusicFadeTime;

    private void Update()
    {
        float deltaTime = Time.deltaTime;

        if (_isChangeNoise == true)
        {
            // With fadeTime 2 and 0.5 s elapsed, the ratio is 0.25: the incoming source plays at
            // 25% of noiseVolume and the outgoing ones at 75%.
            _curFadeTime += deltaTime;
            if (_curFadeTime >= fadeTime)
            {
                // The flag is cleared before the loop, so this final frame still runs and sets the
                // end volumes.
                _isChangeNoise = false;
                _curFadeTime = fadeTime;
            }
            for (int i = 0; i < noiseAudioSources.Length; i++)
            {
                AudioSource source = noiseAudioSources[i];

                if (i == _currenNoiseIndex)
                {
                    source.volume = soundData.noiseVolume * (_curFadeTime / fadeTime);
                }
                else if (source.clip != null)
                {
                    // Only on the final frame are the outgoing sources stopped, after their volume
                    // has reached zero.
                    if (_curFadeTime >= fadeTime)
                    {
                        source.Stop();
                    }
                    source.volume = soundData.noiseVolume * (1 - _curFadeTime / fadeTime);
                }

            }
        }

        if (_isChangeMusic == true)
        {
            _curMusicFadeTime += deltaTime;
            if (_curMusicFadeTime >= fadeTime)
            {
                _isChangeMusic = false;
                _curMusicFadeTime = fadeTime;
            }
            for (int i = 0; i < musicAudioSources.Length; i++)
            {
                AudioSource source = musicAudioSources[i];

                if (i == _currentMusicIndex)
                {
                    source.volume = soundData.musicVolume * (_curMusicFadeTime / fadeTime);
                }
                else if (source.clip != null)
                {
                    if (_curMusicFadeTime >= fadeTime)
                    {
                        source.Stop();
                    }
                    source.volume = soundData.musicVolume * (1 - _curMusicFadeTime / fadeTime);
                }

            }
        }
    }

    public void PlayNoise(AudioClip clip, bool isPlayNow = false)
    {
        // With two sources the index goes 0, 1, 0, 1, so each new clip lands on the source that
        // was not just playing.
        _currenNoiseIndex++;
        if (_currenNoiseIndex >= noiseAudioSources.Length)
        {
            _currenNoiseIndex = 0;
        }

        noiseAudioSources[_currenNoiseIndex].clip = clip;
                
        // The clip is assigned at zero volume even when muted, so PlayCurrentNoise can start it
        // later.
        noiseAudioSources[_currenNoiseIndex].volume = 0.0f;
        if (GameManager.isMuteSound == false)
        { 
            noiseAudioSources[_currenNoiseIndex].Play();

            // An immediate switch plays at full volume and stops every other source, with no fade.
            if (isPlayNow == true)
            {
                noiseAudioSources[_currenNoiseIndex].volume = soundData.noiseVolume;
                for (int i = 0; i < noiseAudioSources.Length; i++)
                {
                    if (i != _currenNoiseIndex)
                    {
                        noiseAudioSources[i].Stop();
                    }
                }
                _isChangeNoise = false;
            }
            else
            {
                _isChangeNoise = true;
            }
            // Any fade already under way restarts from zero, measured against the new target.
            _curFadeTime = 0.0f;
        }
    }

    public void PlayCurrentNoise()
    {
        // Restarts the clip already loaded on the current source, for example after sound is
        // unmuted, and fades it in from zero.
        if (GameManager.isMuteSound == false && noiseAudioSources[_currenNoiseIndex].clip != null)
        {
            noiseAudioSources[_currenNoiseIndex].Play();
            int index;
            // Picks the other source by treating the pool as two entries: index 1 when the current
            // index is 0, otherwise index 0.
            if (_currenNoiseIndex == 0)
            {
                index = 1;
            }
            else
            {
                index = 0;
            }
            noiseAudioSources[index].clip = null;
            _curFadeTime = 0.0f;
            _isChangeNoise = true;
        }
    }

    public void StopCurrentNoise()
    {
        noiseAudioSources[_currenNoiseIndex].Stop();
    }

    public void PlayMusic(AudioClip clip, bool isPlayNow = false)
    {
        _currentMusicIndex++;
        if (_currentMusicIndex >= musicAudioSources.Length)
        {
            _currentMusicIndex = 0;
        }

        musicAudioSources[_currentMusicIndex].clip = clip;

        musicAudioSources[_currentMusicIndex].volume = 0.0f;
        if (GameManager.isMuteMusic == false)
        {
            musicAudioSources[_currentMusicIndex].Play();

            if (isPlayNow == true)
            {
                musicAudioSources[_currentMusicIndex].volume = soundData.musicVolume;
                for (int i = 0; i < musicAudioSources.Length; i++)
                {
                    if (i != _currentMusicIndex)
                    {
                        musicAudioSources[i].Stop();
                    }
                }
                _isChangeMusic = false;
            }
            else
            {
                _isChangeMusic = true;
            }
            _curMusicFadeTime = 0.0f;
        }
    }

    /// <summary>
    /// While a music fade is running, Update overwrites this volume on the next frame.
    /// </summary>
    public void ChangeCurrentMusicVolume(float volume)
    {
        musicAudioSources[_currentMusicIndex].volume = volume;
    }

    public float GetCurrentMusicVolume()
    {
        return musicAudioSources[_currentMusicIndex].volume;
    }

    public void PlayCurrentMusic()
    {
        if (GameManager.isMuteMusic == false && musicAudioSources[_currentMusicIndex].clip != null)
        {
            musicAudioSources[_currentMusicIndex].Play();
            int index;
            if (_currentMusicIndex == 0)
            {
                index = 1;
            }
            else
            {
                index = 0;
            }
            musicAudioSources[index].clip = null;
            _curMusicFadeTime = 0.0f;
            _isChangeMusic = true;
        }
    }

    public void StopCurrentMusic()
    {
        musicAudioSources[_currentMusicIndex].Stop();
    }
    
    public override void Activate()
    {
        base.Activate();
        
        gameObject.name = "MusicManager";
        // Keeps the audio object at the main camera's position by parenting it there at local
        // origin.
        gameObject.transform.parent = Camera.mainCamera.transform;
        gameObject.transform.localPosition = new Vector3(0, 0, 0);

        // Indices restart at 0, so the first PlayNoise or PlayMusic call lands on index 1.
        _currenNoiseIndex = 0;
        _curFadeTime = 0.0f;
        _isChangeNoise = false;

        _currentMusicIndex = 0;
        _curMusicFadeTime = 0.0f;
        _isChangeMusic = false;
        
        NGUITools.soundVolume = 100f;
    }
}
