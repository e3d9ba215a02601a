/*
 * Builds a looping 2D audio source for SoundClip at start and hands it to the SoundManager
 * singleton to play.
 */
using UnityEngine;

public class BackgroundMusic : MonoBehaviour
{
    // Start is called before the first frame update
    public AudioClip SoundClip;
    protected AudioSource _source;
    protected virtual void Start()
    {
        _source = gameObject.AddComponent<AudioSource>();

        _source.playOnAwake = false;
        // A blend of 0 makes the clip fully 2D, ignoring listener position.
        _source.spatialBlend = 0.0f;
        _source.rolloffMode = AudioRolloffMode.Logarithmic;
        _source.loop = true;
        _source.clip = SoundClip;
        SoundManager.Instance.PlayBackgroundMusic(_source, true);
    }
}
