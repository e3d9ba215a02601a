/// <summary>
/// Sound effects played by SoundManager.PlaySound.
/// </summary>
public enum Audio_Type_Enum
{
    Audio_Type_Click,
    Audio_Type_Reward,
    Audio_Type_Overlap,
    Audio_Type_Melin,
    Audio_Type_SlideCard
}
