using System;
using System.IO;

public class ArmadaTypeData
{
  public readonly ArmadaType Type;
  /// <summary>
  /// Indexed by race; a slot stays null when no image file exists for that race.
  /// </summary>
  public readonly ZenmevelEnumIndexedArray_RaceType<GameImage>
    //Yes, ZenmevelEnumIndexedArray is actually what we want here as well!
    ImagesByRace = new ZenmevelEnumIndexedArray_RaceType<GameImage>( RaceType.Length );

  public ArmadaTypeData( ArmadaType Type )
  {
    this.Type = Type;

    bool Work = true;
    // Always true in this code, so every type other than None and Length looks for images.
    bool LoadImages = true;
    switch ( this.Type )
    {
      case ArmadaType.None:
      case ArmadaType.Length:
        Work = false;
        break;
    }

    if ( !Work )
      return;

    // The basic pattern we have is Armada_ArmadaType and Armada_ArmadaType_RaceType -- but the latter is optional,
    // so we only load the images whose files actually exist
    if ( LoadImages )
    {
      string PrefixBase = "Ships/MetaMap/Armada_" + this.Type;
      // RaceType.None loads the plain Armada_<type> image that GetImage falls back to; each other
      // race adds a _<race> suffix, for example Armada_Pirate_<race>.
      for ( RaceType race = RaceType.None; race < RaceType.Length; race++ )
      {
        string ModifiedPrefix = PrefixBase;
        if ( race != RaceType.None )
          ModifiedPrefix = ModifiedPrefix + "_" + race.ToString();
        string FilePath = Configuration.CurrentDirectory + "Images/" + ModifiedPrefix + ".png";
        // Race-specific files are optional, so a missing file leaves the slot null instead of
        // failing.
        if ( !File.Exists( FilePath ) ) continue;

        ImagesByRace[race] = Game.Instance.LoadImage( ModifiedPrefix, 48,
                                                      CompressionType.OptionalCompressed,
                                                      UnityEngine.TextureWrapMode.Clamp );
      } //foreach race
    }
  }

  public static ArmadaTypeData[] Lookup = new ArmadaTypeData[(int)ArmadaType.Length];
  private static bool HasInitialized = false;
  public static void Initialize()
  {
    // Later calls are no-ops, so the images are loaded once per run.
    if ( HasInitialized )
      return;
    HasInitialized = true;

    for ( ArmadaType type = ArmadaType.None; type < ArmadaType.Length; type++ )
    {
      ArmadaTypeData data = new ArmadaTypeData( type );
      Lookup[(int)type] = data;
    }
  }
} //endofclass
