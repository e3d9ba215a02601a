/*
 * Serializable sound preferences: music and sound effects, both switched on by default.
 */
using System;

[Serializable]
public class SoundSettings
{
    public bool MusicOn = true;
    public bool SfxOn = true;
}
