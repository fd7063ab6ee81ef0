/*
 * Plays music and sound effects from fixed pools of AudioSources on one persistent object: two for
 * music and twenty for effects. Instance finds or creates the manager; Awake reads the saved music
 * and sound settings, fills the pools and applies the settings as volume. Play calls take the
 * first idle source of the right pool, and stop, pause and query calls find sources by the clip
 * last assigned to them, which stays set after the clip ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class AudioManager : MonoBehaviour
{
    private const int sameTimePlayBgaCount = 2;
    private const int sameTimePlayEffectCount = 20;

    private bool m_isAwake = false;
    private List<AudioSource> m_vBgaAudioSource = new List<AudioSource>();
    private List<AudioSource> m_vEffectAudioSources = new List<AudioSource>();    
    private bool m_isEffect = true;


    private static AudioManager m_instance;
    /// <summary>
    /// Set on quit so Instance and StopClipAudio stop creating a new manager while the application
    /// shuts down; Awake clears it again.
    /// </summary>
    public static bool m_isApplicationQuit = false;
    
    public static AudioManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                // A manager already in the scene is used first; otherwise a new one is made with
                // its own AudioListener and kept across scene loads. After quit this returns null.
                m_instance = (AudioManager)FindObjectOfType(typeof(AudioManager));
                if (m_instance == null)
                {
                    if (!m_isApplicationQuit)
                    {
                        GameObject objectManager = new GameObject("_AudioManager");
                        objectManager.AddComponent<AudioListener>();
                        m_instance = (AudioManager)objectManager.AddComponent(typeof(AudioManager));

                        DontDestroyOnLoad(m_instance);
                    }                                        
                }
            }
            return m_instance;
        }
    }
    
    void OnApplicationQuit()
    {
        m_isApplicationQuit = true;
    }
    
    void Awake()
    {
        m_isApplicationQuit = false;

        bool isBGMOn = GameDefine.Define._enablemusic;
        m_isEffect = GameDefine.Define._enablesound;

        // The pools are filled only once per component, and only then are the saved on/off
        // settings applied.
        if (!m_isAwake)
        {
            for(int i = 0; i < sameTimePlayBgaCount; i++)
            {
                m_vBgaAudioSource.Add(gameObject.AddComponent<AudioSource>());
            }
            for(int i = 0; i < sameTimePlayEffectCount; i++)
            {
                m_vEffectAudioSources.Add(gameObject.AddComponent<AudioSource>());
            }

            BGAOnOff(isBGMOn);
            // IsEffect here returns the _enablesound value just copied into m_isEffect.
            EffectOnOff(IsEffect);
            m_isAwake = true;
        }    
    }
    
    /// <summary>
    /// Returns null when all twenty effect sources are busy, so a further effect is skipped instead
    /// of cutting one off.
    /// </summary>
    private AudioSource GetEmptyEffectAudioSource()
    {
        foreach(AudioSource source in m_vEffectAudioSources)
        {

            if(!source.isPlaying)
            {
                return source;
            }
        }
        return null;
    }

    private AudioSource GetEmptyBgaAudioSource()
    {
        foreach(AudioSource source in m_vBgaAudioSource)
        {
            if (!source.isPlaying)
            {
                return source;
            }
        }
        return null;
    }
    
    /// <summary>
    /// Music sources are searched first, and only the first source holding the clip is returned,
    /// whether or not it is still playing.
    /// </summary>
    public AudioSource FindAudioSource(AudioClip clip)
    {
        foreach(AudioSource source in m_vBgaAudioSource)
        {
            if (source.clip == clip)
            {
                return source;
            }
        }
        foreach(AudioSource source in m_vEffectAudioSources)
        {
            if (source.clip == clip)
            {
                return source;
            }
        }
        return null;
    }

    /// <summary>
    /// Music on/off is kept only as volume, so music still plays while off, silently; effects are
    /// instead skipped entirely through m_isEffect.
    /// </summary>
    public void BGAOnOff(bool isOn)
    {
        float result = (isOn) ? 1f : 0f;
        foreach(AudioSource source in m_vBgaAudioSource)
        {
            source.volume = result;
        }
    }

    public void EffectOnOff(bool isOn)
    {
        float result = (isOn) ? 1f : 0f;
        m_isEffect = isOn;
        foreach(AudioSource source in m_vEffectAudioSources)
        {
            source.volume = result;
        }
    }
    
    public void StopBGA()
    {
        foreach(AudioSource source in m_vBgaAudioSource)
        {
            source.Stop();
        }
    }

    public void PauseBGA(AudioClip clip)
    {
        foreach(AudioSource source in m_vBgaAudioSource)
        {
            if (source.clip == clip)
            {
                source.Pause();
            }
        }
    }
    public void PauseBGA()
    {
        foreach (AudioSource source in m_vBgaAudioSource)
        {
            source.Pause();
        }
    }

    public void ResumeBGA(AudioClip clip)
    {
        foreach (AudioSource source in m_vBgaAudioSource)
        {
            if (source.clip == clip)
            {
                source.Play();
            }
        }
    }
    public void ResumeBGA()
    {
        foreach (AudioSource source in m_vBgaAudioSource)
        {
            source.Play();
        }
    }

    public bool isBGAOpend()
    {
        return (m_vBgaAudioSource.Count > 0);
    }

    public void PlayBGAClip(AudioClip clip, bool isLoop)
    {
        PlayAudioClip(clip, isLoop, false);
    }

    public void PlayAudioClip(AudioClip clip)
    {
        PlayAudioClip(clip, false, true);
    }
    
    public void PlayAudioClip(AudioClip clip, bool isLoop, bool isEffect)
    {
        // A null clip is refused for looping or effect play; an effect is also refused while
        // effects are off.
        if (clip == null && isLoop)
        {
            return;
        }
        
        if ((clip == null || !m_isEffect) && isEffect)
        {
            return;
        }
        
        // When the chosen pool has no idle source the request is dropped.
        AudioSource audioSource = (isEffect) ? GetEmptyEffectAudioSource() : GetEmptyBgaAudioSource();
        if (audioSource == null)
        {
            return;
        }

        audioSource.clip = clip;
        audioSource.loop = isLoop;
        audioSource.Play();
    }
    public void PlayAudioClip(AudioClip clip, bool isLoop, bool isEffect, float volume, float pan = 0f)
    {
        if (clip == null && isLoop)
        {
            return;
        }
        
        if ((clip == null || !m_isEffect) && isEffect)
        {
            return;
        }
        
        AudioSource audioSource = (isEffect) ? GetEmptyEffectAudioSource() : GetEmptyBgaAudioSource();
        if (audioSource == null)
        {
            return;
        }

        audioSource.clip = clip;
        audioSource.loop = isLoop;
        // This volume replaces the on/off level for that source until the next BGAOnOff or
        // EffectOnOff call; pan runs from -1 left to 1 right.
        audioSource.volume = volume;
        audioSource.panStereo = pan;
        audioSource.Play();
    }

    public void StopAudioClip(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }
        
        // Every source holding the clip is checked, as one may hold it but already be finished; the
        // playing ones are stopped.
        foreach (AudioSource audioSource in m_vBgaAudioSource.Concat(m_vEffectAudioSources))
        {
            if (audioSource.clip == clip && audioSource.isPlaying)
            {
                audioSource.Stop();
            }
        }
    }
    
    public static void StopClipAudio(AudioClip clip)
    {        
        if (!m_isApplicationQuit)
        {
            Instance.StopAudioClip(clip);
        }
    }
    
    public bool IsPlaying(AudioClip clip)
    {
        // Every source holding the clip is checked, so a copy still playing is seen even when an
        // earlier source holding the clip has finished.
        foreach (AudioSource audioSource in m_vBgaAudioSource.Concat(m_vEffectAudioSources))
        {
            if (audioSource.clip == clip && audioSource.isPlaying)
            {
                return true;
            }
        }
        return false;
    }
    public bool IsEffect
    {
        get
        { 
            return m_isEffect;
        }
    }
}
