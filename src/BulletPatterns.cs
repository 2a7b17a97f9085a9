/*
 * Loads bullet patterns from XML into a static table indexed by the BulletPattern enum, then
 * spawns scripted shots from them and steps them each frame. Initialize fills every slot with an
 * empty pattern and reads Bullets.xml from the base Configuration folder and then from the current
 * texture pack, so a later load overwrites slots by name. A pattern holds Bullet templates, each
 * with a starting angle, a speed and a list of BulletAction steps. DoSpawn gives every new Shot a
 * mutable copy of a bullet, whose DoShotStep walks its actions and passes leftover frame time from
 * one action to the next by reference. Templates and running copies serialize their fields in a
 * fixed order that the matching DeserializeFrom reads back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Holds one named pattern as a list of Bullet templates. Instances stored in Lookup are shared
/// templates; per-shot state is kept only in the copies that DoSpawn makes.
/// </summary>
public class BulletPatternData {
  #region BulletPatternData from XML
  /// <summary>
  /// Element and attribute names matched against the XML. Element names select the parser (pattern,
  /// bullet, or one of the action kinds), and attribute names are read off those elements.
  /// </summary>
  public const string BULLET_PATTERN_SCHEMA_NAME_bulletpattern = "bullet_pattern";
  public const string BULLET_PATTERN_SCHEMA_NAME_bullet = "bullet";
  public const string BULLET_PATTERN_SCHEMA_NAME_angle = "angle";
  public const string BULLET_PATTERN_SCHEMA_NAME_speed = "speed";

  public const string BULLET_PATTERN_SCHEMA_NAME_loop = "loop";
  public const string BULLET_PATTERN_SCHEMA_NAME_iterations = "iterations";

  public const string BULLET_PATTERN_SCHEMA_NAME_wait = "wait";
  public const string BULLET_PATTENR_SCHEMA_NAME_time = "time";

  public const string BULLET_PATTERN_SCHEMA_NAME_change = "change";
  /// <summary>
  /// These three attributes hold a min,max pair, read as a float list by BulletAction_Change. Each
  /// pair becomes a random offset drawn once per shot.
  /// </summary>
  public const string BULLET_PATTERN_SCHEMA_NAME_speedrand = "speed_rand";
  public const string BULLET_PATTERN_SCHEMA_NAME_anglerand = "angle_ran";
  public const string BULLET_PATTERN_SCHEMA_NAME_timerand = "time_rand";

  public const string BULLET_PATTERN_SCHEMA_NAME_die = "die";

  public const string BULLET_PATTERN_SCHEMA_NAME_spawnbulletpattern = "spawn";

  #region data and caching
  /// <summary>
  /// Guards Initialize so the table is built and the disk read only once per run.
  /// </summary>
  private static bool HasInitialized = false;
  public readonly List<Bullet> Bullets = new List<Bullet>();
  /// <summary>
  /// Sized to BulletPattern.Length and indexed by the enum's integer value. After Initialize every
  /// slot holds a non-null pattern, empty unless the XML filled it.
  /// </summary>
  public static readonly BulletPatternData[] Lookup = new BulletPatternData[(int)BulletPattern.Length];
  #endregion

  #region Initialize
  public static void Initialize() {
    if ( HasInitialized ) {
      return;
    }
    // Set before any loading, so a second call returns at once even if loading fails part way.
    HasInitialized = true;
    
    //first populate the eventpattern datas that are created programmatically. We do this before ExternalData, so that
    //the ExternalData can override it after it loads.
    #region BulletPattern Hardcoded in Code
    {
      //0 should always be None
      BulletPattern SourceType;
      BulletPatternData bulletPatternData;
      // Gives every enum value from None up to the one before Length an empty pattern. Loading
      // below only replaces slots, so a name missing from the XML still resolves to a pattern with
      // no bullets.
      for (SourceType = BulletPattern.None; SourceType < BulletPattern.Length; SourceType++) {
        bulletPatternData = new BulletPatternData();
        Lookup[(int)SourceType] = bulletPatternData;

      }
    }

    #endregion
    // Runs after the defaults so XML patterns replace them.
    ReadAllExternalConfigurationDataFromDisk();
  }
  #endregion

  #region ReadAllExternalConfigurationDataFromDisk
  /// <summary>
  /// Reads the base configuration first and the texture pack second. Both write into the same
  /// Lookup slots, so a pattern defined in both places ends up with the texture pack's version.
  /// </summary>
  public static void ReadAllExternalConfigurationDataFromDisk() {
    //first up, let's try to get the generic, unmodded files that load
    ReadAllExternalConfigurationDataFromDiskInner( Configuration.CurrentDirectory + "Configuration/" );

    //and then try to load the ones from the texture pack
    //  (yes, we're also using it for ship sets, now)
    if ( Game.Instance.GameSettings != null && Game.Instance.GameSettings.CurrentTexturePack != null && Game.Instance.GameSettings.CurrentTexturePack != "" ) {
      // Reached only when a texture pack name is set and not empty.
      ReadAllExternalConfigurationDataFromDiskInner( Configuration.CurrentDirectory + "TexturePacks/" + Game.Instance.GameSettings.CurrentTexturePack + "/Configuration/" );
    }
  }

  /// <summary>
  /// Loads DirectoryPath + "Bullets.xml", so DirectoryPath must end with a separator. A missing
  /// folder or file is skipped quietly; a parse error or a document with no root element is written
  /// to BulletScriptErrors.txt and nothing from that file is applied.
  /// </summary>
  private static void ReadAllExternalConfigurationDataFromDiskInner( string DirectoryPath ) {
    if ( !Directory.Exists( DirectoryPath ) ) {
      return; //no override folder
    }
    string Filename = "Bullets.xml";
    string FileFullPath = DirectoryPath + Filename;

    if ( !File.Exists( FileFullPath ) ) {
      return; //no such file
    }

    XmlDocument Doc = null;
    XmlElement Root = null;
    try {
      Doc = new XmlDocument();
      // XmlDocument.Load throws on malformed XML; the catch turns that into a logged error instead
      // of stopping startup.
      Doc.Load( FileFullPath );
      Root = Doc.DocumentElement;
    } catch ( Exception e ) {
      Configuration.WriteToErrorFile( "BulletScriptErrors.txt", "Error Opening file: " + e, FileFullPath );
      return; //file couldn't be read
    }
    if ( Root == null ) {
      Configuration.WriteToErrorFile( "BulletScriptErrors.txt", "Missing root xml element in file", FileFullPath );
      return;
    }

    BulletPatternData.ProcessLoadedXml( Root );
  }
  #endregion

  /// <summary>
  /// Each top-level child of the root is parsed as a pattern. Elements named "#comment" are skipped
  /// before parsing. A null result, such as an element with the wrong name, leaves the slot
  /// unchanged.
  /// </summary>
  public static void ProcessLoadedXml( XmlElement Root ) {
    List<XmlElement> Elements = ZenmevelXML.ZenmevelGetChildren( Root );
    for ( int i = 0; i < Elements.Count; i++ ) {
      BulletPattern patternType;
      BulletPatternData pattern;

      switch( Elements[i].Name ) {
        case "#comment":
          continue;
      }
      pattern = CreatePatternFromXmlElement( Elements[i], out patternType );
      // Assigning by enum index means a pattern that appears twice in one file keeps its last
      // definition.
      if ( pattern != null )
        Lookup[(int)patternType] = pattern;
    }
  }

  /// <summary>
  /// Like CreateFromXmlElement but also reads the "name" attribute into patternType. If the name is
  /// not a BulletPattern member, Enum.Parse throws, the failure is logged, and patternType stays
  /// None, so ProcessLoadedXml stores the pattern in the None slot.
  /// </summary>
  public static BulletPatternData CreatePatternFromXmlElement( XmlElement Element, out BulletPattern patternType ) {
    patternType = BulletPattern.None;

    if ( !Element.Name.Equals( BULLET_PATTERN_SCHEMA_NAME_bulletpattern ) ) {
      ZenmevelDebugging.ZenmevelDebugLog( "BulletPattern::CreateFromXmlElement called on element with Name " + Element.Name + ", expected " + BULLET_PATTERN_SCHEMA_NAME_bulletpattern );
      return null;
    }

    try {
      // Enum.Parse is case-sensitive here, so the attribute has to match the enum member's
      // spelling exactly.
      patternType = ( BulletPattern )Enum.Parse( typeof( BulletPattern ), Element.GetAttribute( "name" ) );
    } catch (System.Exception e) {
      ZenmevelDebugging.ZenmevelDebugLog( "BulletPattern::CreateFromXmlElement name not found! " + e );
    }

    BulletPatternData data = new BulletPatternData();
    
    //Populate Settings
    List<XmlElement> Children = ZenmevelXML.ZenmevelGetChildren( Element );
    for ( int i = 0; i < Children.Count; i++ ) {
      // Children that are not bullet elements give null and are dropped, so stray elements inside
      // a pattern are logged and ignored.
      Bullet bullet = Bullet.CreateFromXmlElement( Children[i] );
      if ( bullet == null )
        continue;
      data.Bullets.Add( bullet );
    }

    return data;
  }

  /// <summary>
  /// Builds a pattern from a bullet_pattern element without reading its name. Returns null, after
  /// logging, when the element has another name.
  /// </summary>
  public static BulletPatternData CreateFromXmlElement( XmlElement Element ) {
    if ( !Element.Name.Equals( BULLET_PATTERN_SCHEMA_NAME_bulletpattern ) ) {
      ZenmevelDebugging.ZenmevelDebugLog( "BulletPattern::CreateFromXmlElement called on element with Name " + Element.Name + ", expected " + BULLET_PATTERN_SCHEMA_NAME_bulletpattern );
      return null;
    }
    
    BulletPatternData data = new BulletPatternData();
    
    //Populate Settings
    List<XmlElement> Children = ZenmevelXML.ZenmevelGetChildren( Element );
    for ( int i = 0; i < Children.Count; i++ ) {
      Bullet bullet = Bullet.CreateFromXmlElement( Children[i] );
      if ( bullet == null )
        continue;
      data.Bullets.Add( bullet );
    }

    return data;
  }
  #endregion

  #region Serialization

  /// <summary>
  /// Writes the bullet count and then each bullet. DeserializeFrom reads the count first and
  /// expects exactly that many bullets after it.
  /// </summary>
  public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork ) {
    Buffer.AddItem( Bullets.Count );

    for ( int i = 0; i < Bullets.Count; i++ )
      Bullets[i].SerializeTo( Buffer, IsForSendingOverNetwork );
  }

  /// <summary>
  /// Mirrors SerializeTo. The version and network flags are passed down unchanged to each Bullet.
  /// </summary>
  public static BulletPatternData DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion ) {
    BulletPatternData result = new BulletPatternData();
    int count = InputBuffer.ReadInt32();
    for ( int i = 0; i < count; i++ ) {
      result.Bullets.Add( Bullet.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );
    }

    return result;
  }
  #endregion
  /// <summary>
  /// Spawns one Shot per bullet in the pattern, all at SpawnLocation. Each shot gets its own
  /// mutable copy of the bullet template, with angles rotated by the aim angle, so the templates in
  /// Lookup are never changed by combat.
  /// </summary>
  public void DoSpawn( ShipSystem OriginShipSystem, Vector2 SpawnLocation, float AngleToShotTargetDegrees, bool IsInitialFiring ) {
    //Used if the origin system is a Dumbfire weapon to fix it's ability to spawn only towards Ship Forward
    if ( OriginShipSystem != null && OriginShipSystem.TypeData.IsDumbfire && OriginShipSystem.ParentShip != null ) {
      // A dumbfire weapon ignores the target direction and fires along the parent ship's heading.
      // The heading in radians is converted to degrees because the bullet copies work in degrees.
      AngleToShotTargetDegrees = Mat.RadiansToDegrees( (float)OriginShipSystem.ParentShip.CurrentAngleRadians );
    }

    for ( int i = 0; i < Bullets.Count; i++ ) {
      Bullet bullet = Bullets[i];

      Shot result = Shot.Create( OriginShipSystem.TypeData.ShotType, OriginShipSystem.ParentShip.Side );
      // The copy's InitialAngle is the template angle plus the aim. A bullet written at angle 30
      // and aimed at 90 starts at 120, passed through SafeAngleAddDegrees.
      result.SpecialBulletLogic = bullet.GetMutableCopy( AngleToShotTargetDegrees );
      // The scripted speed lives on the shot, so Change actions can read and change it while the
      // shot flies.
      result.SpecialBulletLogicSpeed = bullet.InitialSpeed;

      result.SetWorldLocation( SpawnLocation );
      result.Origin = OriginShipSystem;
      // Converted back to radians because the shot stores its heading in radians.
      result.CurrentAngleRadians = Mat.DegreesToRadiansD( result.SpecialBulletLogic.InitialAngle );
      result.AttackPower = OriginShipSystem.GetAttackPower( false );
      // Set to 100 together with HasRolledToHit below, so no hit roll is made for scripted shots.
      result.ToHitChance = 100;
      // Travel distance before expiry is the weapon's attack range times the type's
      // RangeToLiveMultiplier.
      result.RangeToLive = OriginShipSystem.GetAttackRange( true, false ) * OriginShipSystem.TypeData.RangeToLiveMultiplier;
      if ( IsInitialFiring ) {
        // Only on the first volley, the shot ignores debris for its first 100 units of travel, so
        // it does not hit debris next to the muzzle.
        result.RangeToNotCollideWithDebris = 100f; //don't let us collide with debris immediately
      }
      World.Instance.CurrentCombat.Shots.Add( result );
      if ( IsInitialFiring ) {
        result.PlayJustFiredSound();
      }

      result.HasRolledToHit = true;

      //Weapon Sabotage effect
      if ( World.Instance.CurrentCombat.GetIsCurrentlyInEffect( CombatModifierEffectType.SabotageFiringPorts ) ) {
        // Sabotage costs the firing ship 5 percent of the shot's attack power, rounded up, once
        // for every bullet spawned. With attack power 30 that is 1.5, rounded to 2, so a
        // three-bullet pattern costs 6.
        int SelfDamage = Mathf.CeilToInt( result.AttackPower * 0.05f );
        OriginShipSystem.ParentShip.TakeDamage( SelfDamage, OriginShipSystem, false );
      }   
    }
  }
}
/// <summary>
/// One scripted projectile: a starting angle and speed plus an ordered list of actions. Templates
/// come from XML; GetMutableCopy makes the per-shot instance that DoShotStep advances.
/// </summary>
public class Bullet {
  #region data and caching
  public readonly List<BulletAction> Actions = new List<BulletAction>();
  public float InitialAngle;
  public float InitialSpeed;
  /// <summary>
  /// True only on copies made by GetMutableCopy, or when read back true from serialized data.
  /// DoShotStep logs when called on a template.
  /// </summary>
  public bool IsMutable;

  /// <summary>
  /// Index of the first action not yet finished, so each frame resumes where the previous one
  /// stopped instead of rerunning finished actions.
  /// </summary>
  private int CurrentActionIndex; //for caching
  #endregion

  #region Initialization
  //mutability stuff is handled in the BulletPatternData level
  public static Bullet CreateFromXmlElement( XmlElement Element ) {
    // Only bullet elements are accepted; any other name is logged and returns null, which the
    // pattern loader skips.
    if ( !Element.Name.Equals( BulletPatternData.BULLET_PATTERN_SCHEMA_NAME_bullet ) ) {
      ZenmevelDebugging.ZenmevelDebugLog( "Bullet::CreateFromXmlElement called on element with Name " + Element.Name + ", expected " + BulletPatternData.BULLET_PATTERN_SCHEMA_NAME_bullet );
      return null;
    }

    Bullet result = new Bullet();
    // A missing angle attribute gives 0. Adding it to 0 through SafeAngleAddDegrees keeps the
    // stored value in that helper's angle range.
    result.InitialAngle = ( float )Mat.SafeAngleAddDegrees( 0, ZenmevelXML.ZenmevelGetAttributeAsFloat( Element, BulletPatternData.BULLET_PATTERN_SCHEMA_NAME_angle, 0 ) );
    result.InitialSpeed = ZenmevelXML.ZenmevelGetAttributeAsFloat( Element, BulletPatternData.BULLET_PATTERN_SCHEMA_NAME_speed, 0 );

    List<XmlElement> Children = ZenmevelXML.ZenmevelGetChildren( Element );
    for ( int i = 0; i < Children.Count; i++ ) {
      // Unknown child elements give null from BulletAction.CreateFromXmlElement and are left out,
      // so the remaining actions keep their order.
      BulletAction action = BulletAction.CreateFromXmlElement( Children[i] );
      if ( action == null )
        continue;
      else
        result.Actions.Add( action );
    }

    return result;
  }

  /// <summary>
  /// Builds the per-shot instance. The aim angle is added to InitialAngle and handed down to every
  /// action, so angles written in XML are relative to the target direction.
  /// </summary>
  public Bullet GetMutableCopy( float AngleToShotTarget ) {
    Bullet result = new Bullet();
    result.IsMutable = true;
    result.InitialAngle = (float)Mat.SafeAngleAddDegrees( InitialAngle, AngleToShotTarget );
    result.InitialSpeed = InitialSpeed;

    for ( int i = 0; i < Actions.Count; i++ ) {
      BulletAction copyAction = Actions[i].GetMutableCopy( AngleToShotTarget );
      result.Actions.Add( copyAction );
      // The reset has to follow the copy: it sets the runtime counters, such as a Change's
      // DurationRemaining or a Loop's IterationsRemaining, that DoShotStep relies on.
      copyAction.ResetForNewLoopIteration();
    }

    return result;
  }
  #endregion

  #region Serialization

  /// <summary>
  /// Writes runtime state as well as template data, so an in-flight shot resumes at the same
  /// action. The field order must match DeserializeFrom exactly.
  /// </summary>
  public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork ) {
    Buffer.AddItem( InitialAngle );
    Buffer.AddItem( InitialSpeed );
    Buffer.AddItem( IsMutable );
    Buffer.AddItem( CurrentActionIndex );
    Buffer.AddItem( Actions.Count );
    for ( int i = 0; i < Actions.Count; i++ )
      Actions[i].SerializeTo( Buffer, IsForSendingOverNetwork );
  }

  /// <summary>
  /// Reads fields in the order SerializeTo wrote them: angle, speed, mutability, action index, then
  /// a count and that many actions.
  /// </summary>
  public static Bullet DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion ) {
    Bullet result = new Bullet();
    result.InitialAngle = InputBuffer.ReadFloat();
    result.InitialSpeed = InputBuffer.ReadFloat();
    result.IsMutable = InputBuffer.ReadBool();
    result.CurrentActionIndex = InputBuffer.ReadInt32();
    int count = InputBuffer.ReadInt32();
    for ( int i = 0; i < count; i++ ) {
      result.Actions.Add( BulletAction.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );
    }
    return result;
  }
  #endregion

  /// <summary>
  /// Advances actions from CurrentActionIndex onward with this frame's time. EffectiveDeltaTime is
  /// passed by reference, so time an action does not use goes to the next one. A 0.3 step that
  /// finishes a Wait with 0.2 left gives the following action 0.1 in the same frame.
  /// </summary>
  public void DoShotStep( Shot Shot, float EffectiveDeltaTime, out bool ShotShouldBeRemoved ) {
    if ( !IsMutable )
      ZenmevelDebugging.ZenmevelDebugLog( "Bullet.DoShotStep called with non-mutable Bullet object!" );

    ShotShouldBeRemoved = false;
    // The loop stops at the first action that is not finished, so later actions cannot run before
    // earlier ones complete.
    for ( int i = CurrentActionIndex; i < Actions.Count; i++ ) {
      bool removeShot;
      bool moveToNextAction = Actions[i].DoShotStep( Shot, ref EffectiveDeltaTime, out removeShot );
      // A removal request is remembered but the loop goes on, so the action index is still
      // advanced past the finished action.
      if ( removeShot ) {
        //we don't return early because we still want to cache our position!
        ShotShouldBeRemoved = true;
      }
      if ( moveToNextAction ) {
        // Kept in step with i, so the next call starts at the first unfinished action. Once every
        // action is done it equals Actions.Count and further calls do nothing.
        CurrentActionIndex++;
        continue;
      } else {
        return; //with cached value remaining at this point
      }
    }

    //if we've gotten to the end we don't need to update the cached value
    return;
  }
}
/// <summary>
/// Base class for one step of a bullet script. Each subclass supplies XML parsing, a mutable copy,
/// its own serialized fields, a per-frame step and a reset for loop repeats.
/// </summary>
public abstract class BulletAction {
  #region data and caching
  /// <summary>
  /// Fixed by the subclass constructor and written first when serializing, so DeserializeFrom can
  /// choose the subclass to build.
  /// </summary>
  public readonly BulletActionType Type;
  public bool IsMutable;
  #endregion

  #region de-serialization
  public abstract BulletAction GetMutableCopy(float AngleToShotTarget);

  protected BulletAction( BulletActionType Type ) {
    this.Type = Type;
  }

  /// <summary>
  /// Dispatches on the element name to the matching subclass parser. Unrecognized names are logged
  /// and return null so callers can skip them.
  /// </summary>
  public static BulletAction CreateFromXmlElement( XmlElement Element ) {
    switch ( Element.Name ) {
      case BulletPatternData.BULLET_PATTERN_SCHEMA_NAME_wait:
        return BulletAction_Wait.SubclassCreateFromXmlElement( Element );
      case BulletPatternData.BULLET_PATTERN_SCHEMA_NAME_die:
        return BulletAction_Die.SubclassCreateFromXmlElement( Element );
      case BulletPatternData.BULLET_PATTERN_SCHEMA_NAME_change:
        return BulletAction_Change.SubclassCreateFromXmlElement( Element );
      case BulletPatternData.BULLET_PATTERN_SCHEMA_NAME_spawnbulletpattern:
        return BulletAction_SpawnBulletPattern.SubclassCreateFromXmlElement( Element );
      case BulletPatternData.BULLET_PATTERN_SCHEMA_NAME_loop:
        return BulletAction_Loop.SubclassCreateFromXmlElement( Element );
      default:
        ZenmevelDebugging.ZenmevelDebugLog( "BulletAction::CreateFromXmlElement called on element with Name " + Element.Name + ", expected one of the following:" +
          BulletPatternData.BULLET_PATTERN_SCHEMA_NAME_wait         +
          "," + BulletPatternData.BULLET_PATTERN_SCHEMA_NAME_die    +
          "," + BulletPatternData.BULLET_PATTERN_SCHEMA_NAME_change +
          "," + BulletPatternData.BULLET_PATTERN_SCHEMA_NAME_spawnbulletpattern );
        return null;
    }
  }
  #endregion

  #region Serialization

  /// <summary>
  /// Writes the type tag and mutability flag before the subclass fields. DeserializeFrom reads them
  /// back in that order before handing the rest of the buffer to a subclass.
  /// </summary>
  public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork ) {
    Buffer.AddItem( (int)Type );
    Buffer.AddItem( IsMutable );
    SublclassSerializeTo( Buffer, IsForSendingOverNetwork );
  }

  public abstract void SublclassSerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork );

  public static BulletAction DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion ) {
    // The type tag chooses which subclass reader consumes the rest of the record. A value with no
    // case throws, because the remaining bytes could not be read correctly.
    BulletActionType type = ( BulletActionType )InputBuffer.ReadInt32();
    bool IsMutable = InputBuffer.ReadBool();
    switch ( type ) {
      case BulletActionType.Change:
        return BulletAction_Change.SubclassDeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion );
      case BulletActionType.Die:
        return BulletAction_Die.SubclassDeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion );
      case BulletActionType.Loop:
        return BulletAction_Loop.SubclassDeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion );
      case BulletActionType.Spawn:
        return BulletAction_SpawnBulletPattern.SubclassDeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion );
      case BulletActionType.Wait:
        return BulletAction_Wait.SubclassDeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion );
      default:
        throw new Exception( "BulletAction::DeserializeFrom does not have case for BulletActionType." + type );
    }
  }
  #endregion

  #region BulletAction interface methods
  /// <summary>
  /// Returns true when the action has finished and the caller should move on. The step may use up
  /// part of EffectiveDeltaTime, and sets ShotShouldBeRemoved when the shot should be destroyed.
  /// </summary>
  public abstract bool DoShotStep(Shot Shot, ref float EffectiveDeltaTime, out bool ShotShouldBeRemoved);
  /// <summary>
  /// Restores an action's runtime counters so it can run again from the start, both after copying
  /// and when a Loop repeats.
  /// </summary>
  public abstract void ResetForNewLoopIteration();
  #endregion
}
/// <summary>
/// Holds the shot's current motion for a fixed time before the next action runs.
/// </summary>
public class BulletAction_Wait : BulletAction {
  #region data and caching
  public float InitialDuration;

  /// <summary>
  /// Time left in the current run, restored to InitialDuration by ResetForNewLoopIteration.
  /// </summary>
  public float DurationRemaining; //cache
  #endregion

  private BulletAction_Wait() : base( BulletActionType.Wait ) { }

  #region de/serialization
  public static BulletAction SubclassCreateFromXmlElement( XmlElement Element ) {
    // A missing time attribute gives 0, so the wait finishes on its first step without using any
    // time.
    float duration = ZenmevelXML.ZenmevelGetAttributeAsFloat( Element, BulletPatternData.BULLET_PATTENR_SCHEMA_NAME_time, 0 );

    return new BulletAction_Wait() {
      InitialDuration = duration
    };
  }

  public override BulletAction GetMutableCopy(float AngleToShotTarget) {
    BulletAction_Wait mutable = new BulletAction_Wait();
    mutable.IsMutable = true;
    mutable.InitialDuration = InitialDuration;
    mutable.DurationRemaining = mutable.InitialDuration;
    return mutable;
  }

  public override void SublclassSerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork ) {
    Buffer.AddItem( InitialDuration );
    Buffer.AddItem( DurationRemaining );
  }

  public static BulletAction_Wait SubclassDeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion ) {
    return new BulletAction_Wait() {
      InitialDuration = InputBuffer.ReadFloat(),
      DurationRemaining = InputBuffer.ReadFloat(),
    };
  }
  #endregion

  /// <summary>
  /// Uses as much of the frame as the wait still needs and hands the rest back. With 0.5 remaining
  /// and a 0.2 step it uses all 0.2 and returns false; with 0.1 remaining it uses 0.1, leaves 0.1
  /// for the next action and returns true.
  /// </summary>
  public override bool DoShotStep( Shot Shot, ref float EffectiveDeltaTime, out bool ShotShouldBeRemoved ) {
    float deltaTimeToUse = EffectiveDeltaTime;
    if ( deltaTimeToUse > DurationRemaining ) {
      deltaTimeToUse = DurationRemaining;
    }
    DurationRemaining -= deltaTimeToUse;
    EffectiveDeltaTime -= deltaTimeToUse; //subtract off the time we are going to use for the total shot step so far

    ShotShouldBeRemoved = false;
    return DurationRemaining <= 0;
  }

  public override void ResetForNewLoopIteration() {
    DurationRemaining = InitialDuration;
  }
}
/// <summary>
/// Blends the shot's speed and/or angle from their values when the action starts toward target
/// values over a duration. Random offsets for duration, speed and angle are drawn once when the
/// per-shot copy is made.
/// </summary>
public class BulletAction_Change : BulletAction {
  #region data and caching
  public float InitialDuration;
  public float DurationRandomOffsetMinimum;
  public float DurationRandomOffsetMaximum;

  public float InitialTargetSpeed;
  public float TargetSpeedRandomOffsetMinimum;
  public float TargetSpeedRandomOffsetMaximum;
  /// <summary>
  /// Set only when the XML gives a speed attribute, so a change without one leaves the speed alone.
  /// HasAngleChange works the same way for angle.
  /// </summary>
  public bool HasSpeedChange;

  public float InitialTargetAngle;
  public float TargetAngleRandomOffsetMinimum;
  public float TargetAngleRandomOffsetMaximum;
  public bool HasAngleChange;


  //Cached Values
  public float TotalDuration;
  public float ShotSpeedAtStartOfAction;
  public float ShotAngleAtStartOfAction;

  public float DurationRemaining;
  public float TargetSpeed;
  public float TargetAngle;
  #endregion

  private BulletAction_Change() : base( BulletActionType.Change ) { }

  #region de/serialization
  public static BulletAction SubclassCreateFromXmlElement( XmlElement Element ) {
    BulletAction_Change result = new BulletAction_Change();
    result.InitialDuration = ZenmevelXML.ZenmevelGetAttributeAsFloat( Element, BulletPatternData.BULLET_PATTENR_SCHEMA_NAME_time, 0 );
    // A time of zero or less is only logged; the action is still built and finishes on its first
    // step without changing anything.
    if ( result.InitialDuration <= 0 )
      ZenmevelDebugging.ZenmevelDebugLog( "BulletAction_Change.SubclassCreateFromXmlElement: did not find greater-than-zero value for attribute '" + BulletPatternData.BULLET_PATTENR_SCHEMA_NAME_time + "', element text as follows\n" + Element.OuterXml );

    // When present, the list's first two values are read as the minimum and maximum of the random
    // offset.
    float[] durationRange = ZenmevelXML.ZenmevelGetAttributeAsFloatList( Element, BulletPatternData.BULLET_PATTERN_SCHEMA_NAME_timerand );
    if ( durationRange != null ) {
      result.DurationRandomOffsetMinimum = durationRange[0];
      result.DurationRandomOffsetMaximum = durationRange[1];
    }

    if ( Element.HasAttribute( BulletPatternData.BULLET_PATTERN_SCHEMA_NAME_speed ) ) {
      result.HasSpeedChange = true;
      result.InitialTargetSpeed = ZenmevelXML.ZenmevelGetAttributeAsFloat( Element, BulletPatternData.BULLET_PATTERN_SCHEMA_NAME_speed, 0 );

      float[] speedRange = ZenmevelXML.ZenmevelGetAttributeAsFloatList( Element, BulletPatternData.BULLET_PATTERN_SCHEMA_NAME_speedrand );
      if ( speedRange != null ) {
        result.TargetSpeedRandomOffsetMinimum = speedRange[0];
        result.TargetSpeedRandomOffsetMaximum = speedRange[1];
      }
    }

    if ( Element.HasAttribute( BulletPatternData.BULLET_PATTERN_SCHEMA_NAME_angle ) ) {
      result.HasAngleChange = true;
      result.InitialTargetAngle = ( float )Mat.SafeAngleAddDegrees( 0, ZenmevelXML.ZenmevelGetAttributeAsFloat( Element, BulletPatternData.BULLET_PATTERN_SCHEMA_NAME_angle, 0 ) );

      float[] angleRange = ZenmevelXML.ZenmevelGetAttributeAsFloatList( Element, BulletPatternData.BULLET_PATTERN_SCHEMA_NAME_anglerand );
      if ( angleRange != null ) {
        result.TargetAngleRandomOffsetMinimum = angleRange[0];
        result.TargetAngleRandomOffsetMaximum = angleRange[1];
      }
    }

    return result;
  }

  public override BulletAction GetMutableCopy(float AngleToShotTarget) {
    BulletAction_Change mutable = new BulletAction_Change();
    mutable.IsMutable = true;
    mutable.InitialDuration = InitialDuration;
    mutable.DurationRandomOffsetMinimum = DurationRandomOffsetMinimum;
    mutable.DurationRandomOffsetMaximum = DurationRandomOffsetMaximum;

    mutable.HasSpeedChange = HasSpeedChange;
    mutable.InitialTargetSpeed = InitialTargetSpeed;
    mutable.TargetSpeedRandomOffsetMinimum = TargetSpeedRandomOffsetMinimum;
    mutable.TargetSpeedRandomOffsetMaximum = TargetSpeedRandomOffsetMaximum;

    mutable.HasAngleChange = HasAngleChange;
    mutable.InitialTargetAngle = InitialTargetAngle;
    mutable.TargetAngleRandomOffsetMinimum = TargetAngleRandomOffsetMinimum;
    mutable.TargetAngleRandomOffsetMaximum = TargetAngleRandomOffsetMaximum;

    //Cache Values
    mutable.TotalDuration = mutable.InitialDuration;
    // An offset is drawn only when min is less than max, so an absent range, or one with equal
    // ends, adds nothing. The same test guards the speed and angle offsets below.
    if ( mutable.DurationRandomOffsetMinimum < mutable.DurationRandomOffsetMaximum )
      mutable.TotalDuration += World.Instance.CombatRandom.NextFloat(mutable.DurationRandomOffsetMinimum, mutable.DurationRandomOffsetMaximum);

    mutable.TargetSpeed = mutable.InitialTargetSpeed;
    if ( mutable.TargetSpeedRandomOffsetMinimum < mutable.TargetSpeedRandomOffsetMaximum )
      mutable.TargetSpeed += World.Instance.CombatRandom.NextFloat(mutable.TargetSpeedRandomOffsetMinimum, mutable.TargetSpeedRandomOffsetMaximum);

    // The target angle is relative to the aim, like the bullet's starting angle, and the random
    // angle offset is added on top of it.
    mutable.TargetAngle = ( float )Mat.SafeAngleAddDegrees( mutable.InitialTargetAngle, AngleToShotTarget );
    if ( mutable.TargetAngleRandomOffsetMinimum < mutable.TargetAngleRandomOffsetMaximum )
      mutable.TargetAngle = ( float )Mat.SafeAngleAddDegrees( mutable.TargetAngle, World.Instance.CombatRandom.NextFloat(mutable.TargetAngleRandomOffsetMinimum, mutable.TargetAngleRandomOffsetMaximum ));

    return mutable;
  }

  /// <summary>
  /// Restores the full duration so the next DoShotStep sees DurationRemaining &gt;= TotalDuration
  /// and captures fresh start values. The random targets are not drawn again, so each loop repeat
  /// reuses them.
  /// </summary>
  public override void ResetForNewLoopIteration() {
    DurationRemaining = TotalDuration;
    ShotAngleAtStartOfAction = 0;
    ShotSpeedAtStartOfAction = 0;
  }

  /// <summary>
  /// Writes template fields first, then cached values, in the exact order SubclassDeserializeFrom
  /// reads them.
  /// </summary>
  public override void SublclassSerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork ) {
    Buffer.AddItem( InitialDuration );
    Buffer.AddItem( DurationRandomOffsetMinimum );
    Buffer.AddItem( DurationRandomOffsetMaximum );
    Buffer.AddItem( HasSpeedChange );
    Buffer.AddItem( InitialTargetSpeed );
    Buffer.AddItem( TargetSpeedRandomOffsetMinimum );
    Buffer.AddItem( TargetSpeedRandomOffsetMaximum );
    Buffer.AddItem( HasAngleChange );
    Buffer.AddItem( InitialTargetAngle );
    Buffer.AddItem( TargetAngleRandomOffsetMinimum );
    Buffer.AddItem( TargetAngleRandomOffsetMaximum );
    Buffer.AddItem( TotalDuration );
    Buffer.AddItem( ShotSpeedAtStartOfAction );
    Buffer.AddItem( ShotAngleAtStartOfAction );
    Buffer.AddItem( DurationRemaining );
    Buffer.AddItem( TargetSpeed );
    Buffer.AddItem( TargetAngle );
  }

  public static BulletAction_Change SubclassDeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion ) {
    return new BulletAction_Change() {
      InitialDuration = InputBuffer.ReadFloat(),
      DurationRandomOffsetMinimum = InputBuffer.ReadFloat(),
      DurationRandomOffsetMaximum = InputBuffer.ReadFloat(),
      HasSpeedChange = InputBuffer.ReadBool(),
      InitialTargetSpeed = InputBuffer.ReadFloat(),
      TargetSpeedRandomOffsetMinimum = InputBuffer.ReadFloat(),
      TargetSpeedRandomOffsetMaximum = InputBuffer.ReadFloat(),
      HasAngleChange = InputBuffer.ReadBool(),
      InitialTargetAngle = InputBuffer.ReadFloat(),
      TargetAngleRandomOffsetMinimum = InputBuffer.ReadFloat(),
      TargetAngleRandomOffsetMaximum = InputBuffer.ReadFloat(),
      TotalDuration = InputBuffer.ReadFloat(),
      ShotSpeedAtStartOfAction = InputBuffer.ReadFloat(),
      ShotAngleAtStartOfAction = InputBuffer.ReadFloat(),
      DurationRemaining = InputBuffer.ReadFloat(),
      TargetSpeed = InputBuffer.ReadFloat(),
      TargetAngle = InputBuffer.ReadFloat()
    };
  }
  #endregion

  public override bool DoShotStep( Shot Shot, ref float EffectiveDeltaTime, out bool ShotShouldBeRemoved ) {
    //If this is the first time this action is run in this iteration of the bulletpattern
    // cache the shots current angle and speed for future calculations.
    if ( DurationRemaining >= TotalDuration ) {
      ShotSpeedAtStartOfAction = Shot.SpecialBulletLogicSpeed;
      ShotAngleAtStartOfAction = Mat.RadiansToDegrees( (float)Shot.CurrentAngleRadians );
    }

    // Time is capped at what remains, and the rest goes back to the caller for the next action.
    float deltaTimeToUse = EffectiveDeltaTime;
    if ( deltaTimeToUse > DurationRemaining ) {
      deltaTimeToUse = DurationRemaining;
    }
    DurationRemaining -= deltaTimeToUse;
    EffectiveDeltaTime -= deltaTimeToUse; //subtract off the time we are going to use for the total shot step so far

    //Handle Applying our change
    if ( TotalDuration > 0 ) {
      float percentageOfTimeRemainingOnAction = DurationRemaining / TotalDuration; //value from 0.0 to 1.0, describing how close to having finished this action we are
      float percentageOfTimePastOnAction = 1.0f - percentageOfTimeRemainingOnAction; //value from 0.0 to 1.0, describing how close to finished with this action we are

      //set shot speed
      if ( HasSpeedChange ) {
        // Linear blend from the start speed to the target. Start 4, target 10, TotalDuration 2:
        // after 0.5 seconds, 1.5 remains, fractions 0.75 and 0.25, giving 4*0.75 + 10*0.25 = 5.5.
        float newSpeed = ( ( ShotSpeedAtStartOfAction * percentageOfTimeRemainingOnAction ) + ( TargetSpeed * percentageOfTimePastOnAction ) );
        Shot.SpecialBulletLogicSpeed = newSpeed;
      }

      //set shot angle
      if ( HasAngleChange ) {
        float distClockwise, distCounterClockwise; //Find the closest path by going in both directions.
	      // Measures the turn both ways around the circle. From 350 to 10 the else branch gives
	      // clockwise 10 + (360 - 350) = 20 and counter-clockwise 350 - 10 = 340, so the shot
	      // turns +20.
	      if ( ShotAngleAtStartOfAction <= TargetAngle )	{
		      distClockwise = TargetAngle - ShotAngleAtStartOfAction;
          distCounterClockwise = ShotAngleAtStartOfAction + ( 360.0f - TargetAngle );
	      } else  {
		      distClockwise = TargetAngle + (360.0f - ShotAngleAtStartOfAction );
          distCounterClockwise = ShotAngleAtStartOfAction - TargetAngle;
	      }

        //Determine what angle between target and shot is smaller and rotate that direction
        float angleToRotateDegrees = distClockwise <= distCounterClockwise ? distClockwise : -distCounterClockwise;
        float adjustedAngle = angleToRotateDegrees * percentageOfTimePastOnAction;

        // The angle is always computed from the captured start angle, not from the previous frame,
        // so frame size cannot make errors build up. Halfway through the 350 to 10 turn this is
        // 350 + 10, passed through SafeAngleAddDegrees.
        Shot.CurrentAngleRadians = Mat.DegreesToRadiansD( Mat.SafeAngleAddDegrees( ShotAngleAtStartOfAction, adjustedAngle ) );
      }
    }

    ShotShouldBeRemoved = false;
    return DurationRemaining <= 0;
  }
}
/// <summary>
/// Runs its child actions in order, then resets them and starts over until its iteration count is
/// used up. It then tells the parent it is finished.
/// </summary>
public class BulletAction_Loop : BulletAction {
  #region data and caching
  public int InitialIterations;
  public readonly List<BulletAction> Actions = new List<BulletAction>();
  
  private int CurrentActionIndex; //cache
  /// <summary>
  /// Only set by ResetForNewLoopIteration, which is why a copy is reset by its parent after
  /// GetMutableCopy before it runs.
  /// </summary>
  private int IterationsRemaining; //cache
  #endregion

  private BulletAction_Loop() : base( BulletActionType.Loop ) { }

  #region de/serialization
  public static BulletAction SubclassCreateFromXmlElement( XmlElement Element ) {
    BulletAction_Loop result = new BulletAction_Loop();
    // A missing iterations attribute gives 0. Because the count is lowered after each full pass
    // and then tested for greater than zero, 0 and 1 both run the children once.
    result.InitialIterations = ZenmevelXML.ZenmevelGetAttributeAsInt( Element, BulletPatternData.BULLET_PATTERN_SCHEMA_NAME_iterations, 0 );

    List<XmlElement> Children = ZenmevelXML.ZenmevelGetChildren( Element );
    for ( int i = 0; i < Children.Count; i++ ) {
      BulletAction action = BulletAction.CreateFromXmlElement( Children[i] );
      if ( action == null )
        continue;
      else
        result.Actions.Add( action );
    }

    return result;
  }

  public override BulletAction GetMutableCopy(float AngleToShotTarget) {
    BulletAction_Loop mutable = new BulletAction_Loop();
    mutable.IsMutable = true;
    mutable.InitialIterations = InitialIterations;

    for ( int i = 0; i < Actions.Count; i++ ) {
      BulletAction copyAction = Actions[i].GetMutableCopy( AngleToShotTarget );
      mutable.Actions.Add( copyAction );
      // Each copied child is reset right away, so its counters are ready before the loop first
      // steps it.
      copyAction.ResetForNewLoopIteration();
    }
    return mutable;
  }

  /// <summary>
  /// Saves the position inside the loop and the iterations left along with the children, so a
  /// restored shot continues mid-loop.
  /// </summary>
  public override void SublclassSerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork ) {
    Buffer.AddItem( InitialIterations );
    Buffer.AddItem( CurrentActionIndex );
    Buffer.AddItem( IterationsRemaining );
    Buffer.AddItem( Actions.Count );
    for ( int i = 0; i < Actions.Count; i++ )
      Actions[i].SerializeTo( Buffer, IsForSendingOverNetwork );
  }

  public static BulletAction_Loop SubclassDeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion ) {
    BulletAction_Loop result = new BulletAction_Loop();
    result.InitialIterations = InputBuffer.ReadInt32();
    result.CurrentActionIndex = InputBuffer.ReadInt32();
    result.IterationsRemaining = InputBuffer.ReadInt32();
    int count = InputBuffer.ReadInt32();
    for ( int i = 0; i < count; i++ ) {
      result.Actions.Add( BulletAction.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );
    }
    return result;
  }
  #endregion

  /// <summary>
  /// Works like Bullet.DoShotStep over the child list, with leftover time flowing through the same
  /// ref parameter. Reaching the end starts a new pass while iterations remain. With no children
  /// the body never runs and the method returns false.
  /// </summary>
  public override bool DoShotStep( Shot Shot, ref float EffectiveDeltaTime, out bool ShotShouldBeRemoved ) {
    ShotShouldBeRemoved = false;

    //for loop child actions, we need to run the shot step and detect when we've reached the end, if we reach the end
    //   we need to reset the children, and count our remaining iterations. Once we're out, we should return a value
    //   that tells our parent that we've completed (ie, complete our action and move onto to the next action in the
    //   parent list)

    for ( int i = CurrentActionIndex; i < Actions.Count; i++ ) {
      BulletAction action = Actions[i];
      bool removeShot;
      bool moveToNextAction = action.DoShotStep( Shot, ref EffectiveDeltaTime, out removeShot );
      if ( removeShot ) {
        //we don't return early because we still want to cache our position!
        ShotShouldBeRemoved = true;
      }
      if ( moveToNextAction ) {
        // The index is raised in step with i, and the end of the list is checked right away, so a
        // pass can finish and restart within one call.
        CurrentActionIndex++;

        if ( CurrentActionIndex >= Actions.Count ) {
          IterationsRemaining--;
          if ( IterationsRemaining > 0 ) {

            //reset to zero and run the new step that this causes
            CurrentActionIndex = 0;
            // Set to -1 because the for loop's increment makes it 0, so the first child runs again
            // in this same call with whatever time is left.
            i = -1;

            //reset all children actions for an entirely new set of iteration for this loop
            for ( int j = 0; j < Actions.Count; j++ )
              Actions[j].ResetForNewLoopIteration();
          } else {
            // Last pass done: returning true lets the parent move past this loop.
            return true;
          }
        }
      } else {
        // A child still running keeps the rest of the frame's time and ends this step.
        break; //with cached value remaining at this point
      }
    }

    return false;
  }

  /// <summary>
  /// Puts the loop back at its first child with the full iteration count and resets every child,
  /// nested loops included.
  /// </summary>
  public override void ResetForNewLoopIteration() {
    CurrentActionIndex = 0;
    IterationsRemaining = InitialIterations;

    for ( int i = 0; i < Actions.Count; i++ )
      Actions[i].ResetForNewLoopIteration();

  }
}

/// <summary>
/// Ends the shot when reached. It carries no data, so its XML element's attributes are not read and
/// it writes nothing beyond the base fields.
/// </summary>
public class BulletAction_Die : BulletAction {
  private BulletAction_Die() : base( BulletActionType.Die ) { }

  #region de/serialization
  public static BulletAction SubclassCreateFromXmlElement( XmlElement Element ) {
    BulletAction_Die result = new BulletAction_Die();
    return result;
  }

  public override BulletAction GetMutableCopy(float AngleToShotTarget) {
    BulletAction_Die mutable = new BulletAction_Die();
    mutable.IsMutable = true;
    return mutable;
  }

  public override void SublclassSerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork ) { }

  public static BulletAction_Die SubclassDeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion ) {
    BulletAction_Die result = new BulletAction_Die();
    return result;
  }
  #endregion

  /// <summary>
  /// Asks for removal and reports done at once without using any time. Bullet.DoShotStep therefore
  /// still moves its index past this action.
  /// </summary>
  public override bool DoShotStep( Shot Shot, ref float EffectiveDeltaTime, out bool ShotShouldBeRemoved ) {
    ShotShouldBeRemoved = true;
    return true;
  }

  public override void ResetForNewLoopIteration() { } //already irrelevant
}
