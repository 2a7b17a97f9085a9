/// <summary>
/// All of the sprite dictionaries that have been set up, named by the
/// sizes of the atlases they hold.
/// </summary>
public enum SpriteDict : int
{
    /// <summary>
    /// None takes zero, and the other entries count up in order. Inserting an entry renumbers every
    /// entry after it.
    /// </summary>
    None,

    /// <summary>
    /// Each trailing comment gives the largest atlas size in that dictionary.
    /// </summary>
    d512, //512
    d512_512, //512
    d1024, //1024
    d1024_1024, //1024
    d1024_1024_512, //1024
    d1024_512, //1024
    d1024_1024_1024_1024, //1024
    d1024_1024_256, //1024
    d1024_1024_1024, //1024
    d128_128, //128
    d64, //64
    d128, //128
    d32, //32
    d256, //256
    d2048, //2048
    d2048_512, //2048
    d2048_1024, //2048
    d2048_2048, //2048
    d16, //16
    d2048_2048_2048, //2048
    d2048_2048_2048_2048, //2048
}
