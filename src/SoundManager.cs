using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sound effects from Resources/Audio through an AudioSource of its own.
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    private AudioSource audioSource;
    private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// loop true replaces the looping clip; otherwise the clip plays once over whatever is playing.
    /// </summary>
    public void PlaySound(Audio_Type_Enum audioType, bool loop = false)
    {
        Play("Audio/" + audioType, loop);
    }

    /// <summary>
    /// The skill sound of dinosaur card cardId.
    /// </summary>
    public void PlaySound(int cardId)
    {
        Play("Audio/Audio_Skill_" + cardId, false);
    }

    private void Play(string path, bool loop)
    {
        AudioClip clip;
        if (!clips.TryGetValue(path, out clip))
        {
            clip = Resources.Load<AudioClip>(path);
            clips.Add(path, clip);
        }
        if (clip == null)
        {
            return;
        }
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        if (loop)
        {
            audioSource.clip = clip;
            audioSource.loop = true;
            audioSource.Play();
        }
        else
        {
            audioSource.PlayOneShot(clip);
        }
    }
}
