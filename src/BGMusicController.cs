/*
 * Plays background music through one AudioSource that is kept across scene loads. Start mutes it
 * when UserSettings reports music off, then subscribes to active-scene changes. On each change it
 * swaps in the map clip for MainMenu or the gameplay clip for GameScene. Other code can force the
 * gameplay or fail clip and set the volume directly.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class BGMusicController : SingletonBehaviour<BGMusicController>
{
    [SerializeField] private AudioSource source;
    [SerializeField] private AudioClip mapClip, gamePlayClip, gameFailClip;

    void Start()
    {
        DontDestroyOnLoad(gameObject);
        if (!UserSettings.instance.IsMusicOn())
        {
            VolumeOff();
        }

        SceneManager.activeSceneChanged += SceneChanged;
    }

    void SceneChanged(Scene previousScene, Scene newScene)
    {
        // A clip restarts only when it differs from the current one, so re-entering a scene keeps
        // its track running. Scene names other than these two leave the music as it is.
        if (newScene.name == "MainMenu" && source.clip != mapClip)
        {
            source.Stop();
            source.clip = mapClip;
            source.Play();
        }
        else if (newScene.name == "GameScene" && source.clip != gamePlayClip)
        {
            source.Stop();
            source.clip = gamePlayClip;
            source.Play();
        }
    }

    public void PlayGamePlayClip()
    {
        if (source.clip != gamePlayClip)
        {
            source.Stop();
            source.clip = gamePlayClip;
            source.Play();    
        }
    }

    public void PlayGameFailClip()
    {
        if (source.clip != gameFailClip)
        {
            source.Stop();
            source.clip = gameFailClip;
            source.Play();    
        }
    }

    /// <summary>
    /// Muting works through volume, not Stop, so clips still switch while music is off and become
    /// audible as soon as VolumeOn or SetVolume raises the volume.
    /// </summary>
    public void VolumeOff()
    {
        if (source)
        {
            source.volume = 0f;
        }
    }
    
    public void VolumeOn()
    {
        if (source)
        {
            source.volume = 1f;
        }
    }
    
    public void SetVolume(float v)
    {
        if (source)
        {
            source.volume = v;
        }
    }
}
