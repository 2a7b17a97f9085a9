/// <summary>
/// Numbers debris kinds in four runs after None at 0: asteroids from 1 to 9, ice chunks from 10 to
/// 17, space junk from 18 to 44 and escape pods from 45 to 60. Only AsteroidSmall1 has an explicit
/// value, and every later member counts up from it, so Length comes out as 61. Numeric order
/// follows list order, not size: SpaceJunkSmall4 is 27, right after SpaceJunkLarge3 at 26.
/// Inserting a member anywhere in the list renumbers every member after it.
/// </summary>
public enum DebrisType {

    None = 0,

    AsteroidSmall1=1,
    AsteroidSmall2,
    AsteroidMedium1,
    AsteroidMedium2,
    AsteroidMedium3,
    AsteroidMedium4,
    AsteroidLarge1,
    AsteroidHuge1,
    AsteroidHuge2,
    IceChunkSmall1,
    IceChunkMedium1,
    IceChunkMedium2,
    IceChunkMedium3,
    IceChunkLarge1,
    IceChunkLarge2,
    IceChunkLarge3,
    IceChunkLarge4,

    SpaceJunkSmall1,
    SpaceJunkSmall2,
    SpaceJunkSmall3,
    SpaceJunkMedium1,
    SpaceJunkMedium2,
    SpaceJunkMedium3,
    SpaceJunkLarge1,
    SpaceJunkLarge2,
    SpaceJunkLarge3,
    SpaceJunkSmall4,
    SpaceJunkSmall5,
    SpaceJunkSmall6,
    SpaceJunkSmall7,
    SpaceJunkSmall8,
    SpaceJunkSmall9,
    SpaceJunkMedium4,
    SpaceJunkMedium5,
    SpaceJunkMedium6,
    SpaceJunkMedium7,
    SpaceJunkMedium8,
    SpaceJunkMedium9,
    SpaceJunkLarge4,
    SpaceJunkLarge5,
    SpaceJunkLarge6,
    SpaceJunkLarge7,
    SpaceJunkLarge8,
    SpaceJunkLarge9,

    EscapePod_Acutian,
    EscapePod_Andor,
    EscapePod_Boarine,
    EscapePod_Burlust,
    EscapePod_Evuck,
    EscapePod_Peltian,
    EscapePod_Skylaxian,
    EscapePod_Thoraxian,
    EscapePodSingle_Acutian,
    EscapePodSingle_Andor,
    EscapePodSingle_Boarine,
    EscapePodSingle_Burlust,
    EscapePodSingle_Evuck,
    EscapePodSingle_Peltian,
    EscapePodSingle_Skylaxian,
    EscapePodSingle_Thoraxian,

    Length
}
