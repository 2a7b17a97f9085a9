/// <summary>
/// The channels a sound can be played on.
/// </summary>
public enum SoundType : int
{
    /// <summary>
    /// The default value of zero plays on the general channel.
    /// </summary>
    GeneralSound = 0,
    Interface = 1,
    Ambience = 2,
    VoiceNormal = 3,
    VoiceLoud = 4
}
