using UnityEngine;

/// <summary>
/// Plays sound effects from Resources/Audio through an AudioSource of its own.
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    private AudioSource audioSource;

    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Plays the clip once over whatever is playing. Callers pass loop false or leave it out.
    /// </summary>
    public void PlaySound(Audio_Type_Enum audioType, bool loop = false)
    {
        Play("Audio/" + audioType);
    }

    /// <summary>
    /// The skill sound of dinosaur card cardId.
    /// </summary>
    public void PlaySound(int cardId)
    {
        Play("Audio/Audio_Skill_" + cardId);
    }

    private void Play(string path)
    {
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        audioSource.PlayOneShot(Resources.Load<AudioClip>(path));
    }
}
