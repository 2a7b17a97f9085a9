/*
 * Carries the outcome of one ability use as a small record that is written once by the process
 * that creates it and can be rebuilt elsewhere from a serialization buffer. CreateNew makes a
 * writable instance. DeserializeFrom makes one that accepts writes only while it is being filled
 * from the buffer and is read-only afterward. Every getter and setter first checks a game-wide
 * switch and throws if the game is not inside ability deserialization or processing. SerializeTo
 * and DeserializeFrom must walk the fields in the same order: result type, tile-ID count and tile
 * IDs, related tile ID, connection flag, then the pre-serialized string.
 */
using System;
using System.Collections.Generic;

  public class AbilityUseResult {

    /// <summary>
    /// Starts as Unknown, so a result whose type is never set serializes that value.
    /// </summary>
    private AbilityUseResultType resultType = AbilityUseResultType.Unknown;
    public AbilityUseResultType ResultType {
      get {
        // This guard throws only when the game turns the requirement on and
        // IsInAbilityDeserializationOrProcessing is null. Otherwise access is unrestricted.
        if ( Game.Instance.IsRequiringNoAbilityUseResultReadOrWriteOutsideAbilityProcessing &&
             Game.Instance.IsInAbilityDeserializationOrProcessing == null )
          throw new Exception("Error: AbilityUseResult.ResultType_get called when not in ability processing");
        return this.resultType;
      }
      set {
        if ( Game.Instance.IsRequiringNoAbilityUseResultReadOrWriteOutsideAbilityProcessing &&
             Game.Instance.IsInAbilityDeserializationOrProcessing == null )
          throw new Exception("Error: AbilityUseResult.ResultType_set called when not in ability processing");
        // Writes also need ownership: the instance came from CreateNew, or DeserializeFrom is
        // filling it. A deserialized copy therefore rejects later changes.
        if ( !this.IsBeingGeneratedByThisProcess &&
             !this.isInTheMiddleOfBeingDeserialized )
          throw new Exception("Error: AbilityUseResult.ResultType_set called when !this.IsBeingGeneratedByThisProcess");
        this.resultType = value;
      }
    }

    /// <summary>
    /// Left null until the first ID is added. SerializeTo writes a null list as a count of 0, and
    /// reading back a count of 0 leaves it null again.
    /// </summary>
    private List<int> GeneratedTileIDs = null;
    /// <summary>
    /// Read cursor for GetGeneratedTileID. It is never written to the buffer, so each deserialized
    /// copy starts reading from the first ID.
    /// </summary>
    private int notSerialized_index_GetGeneratedRandomInt = 0;
    public void AddGeneratedTileID( int RandomInt ) {
      if ( Game.Instance.IsRequiringNoAbilityUseResultReadOrWriteOutsideAbilityProcessing &&
           Game.Instance.IsInAbilityDeserializationOrProcessing == null )
        throw new Exception("Error: AbilityUseResult.AddGeneratedRandomInt called when not in ability processing");
      if ( !this.IsBeingGeneratedByThisProcess &&
           !this.isInTheMiddleOfBeingDeserialized )
        throw new Exception("Error: AbilityUseResult.AddGeneratedRandomInt called when !this.IsBeingGeneratedByThisProcess");
      if ( this.GeneratedTileIDs == null ) this.GeneratedTileIDs = new List<int>();
      this.GeneratedTileIDs.Add( RandomInt );
    }
    /// <summary>
    /// Hands out the stored IDs one per call, in the order they were added, and advances the cursor
    /// each time. With IDs [7, 12], successive calls return 7, then 12, then 0 forever; with no
    /// list it returns 0. Reading needs no ownership, only the processing guard.
    /// </summary>
    public int GetGeneratedTileID() {
      if ( Game.Instance.IsRequiringNoAbilityUseResultReadOrWriteOutsideAbilityProcessing &&
           Game.Instance.IsInAbilityDeserializationOrProcessing == null )
        throw new Exception("Error: AbilityUseResult.UnspecifiedMember called when not in ability processing");
      if ( this.GeneratedTileIDs == null ||
           this.GeneratedTileIDs.Count <= notSerialized_index_GetGeneratedRandomInt ) return 0;
      int ret = this.GeneratedTileIDs[notSerialized_index_GetGeneratedRandomInt];
      this.notSerialized_index_GetGeneratedRandomInt++;
      return ret;
    }

    private int relatedTileID = 0;
    public int RelatedTileID {
      get {
        if ( Game.Instance.IsRequiringNoAbilityUseResultReadOrWriteOutsideAbilityProcessing &&
             Game.Instance.IsInAbilityDeserializationOrProcessing == null )
          throw new Exception("Error: AbilityUseResult.relatedTileID_get called when not in ability processing");
        return this.relatedTileID;
      }
      set {
        if ( Game.Instance.IsRequiringNoAbilityUseResultReadOrWriteOutsideAbilityProcessing &&
             Game.Instance.IsInAbilityDeserializationOrProcessing == null )
          throw new Exception("Error: AbilityUseResult.relatedTileID_set called when not in ability processing");
        if ( !this.IsBeingGeneratedByThisProcess &&
             !this.isInTheMiddleOfBeingDeserialized )
          throw new Exception("Error: AbilityUseResult.relatedTileID_set called when !this.IsBeingGeneratedByThisProcess");
        this.relatedTileID = value;
      }
    }
    
    private bool currentIsConnectedForRelatedPlayerAccount = false;
    public bool CurrentIsConnectedForRelatedPlayerAccount {
      get {
        if ( Game.Instance.IsRequiringNoAbilityUseResultReadOrWriteOutsideAbilityProcessing &&
             Game.Instance.IsInAbilityDeserializationOrProcessing == null )
          throw new Exception("Error: AbilityUseResult.currentIsConnectedForRelatedPlayerAccount_get called when not in ability processing");
        return this.currentIsConnectedForRelatedPlayerAccount;
      }
      set {
        if ( Game.Instance.IsRequiringNoAbilityUseResultReadOrWriteOutsideAbilityProcessing &&
             Game.Instance.IsInAbilityDeserializationOrProcessing == null )
          throw new Exception("Error: AbilityUseResult.currentIsConnectedForRelatedPlayerAccount_set called when not in ability processing");
        if ( !this.IsBeingGeneratedByThisProcess &&
             !this.isInTheMiddleOfBeingDeserialized )
          throw new Exception("Error: AbilityUseResult.currentIsConnectedForRelatedPlayerAccount_set called when !this.IsBeingGeneratedByThisProcess");
        this.currentIsConnectedForRelatedPlayerAccount = value;
      }
    }
    
    private string preSerializedData = "";
    public string PreSerializedData {
      get {
        if ( Game.Instance.IsRequiringNoAbilityUseResultReadOrWriteOutsideAbilityProcessing &&
             Game.Instance.IsInAbilityDeserializationOrProcessing == null )
          throw new Exception("Error: AbilityUseResult.preSerializedData_get called when not in ability processing");
        return this.preSerializedData;
      }
      set {
        if ( Game.Instance.IsRequiringNoAbilityUseResultReadOrWriteOutsideAbilityProcessing &&
             Game.Instance.IsInAbilityDeserializationOrProcessing == null )
          throw new Exception("Error: AbilityUseResult.preSerializedData_set called when not in ability processing");
        if ( !this.IsBeingGeneratedByThisProcess &&
             !this.isInTheMiddleOfBeingDeserialized )
          throw new Exception("Error: AbilityUseResult.preSerializedData_set called when !this.IsBeingGeneratedByThisProcess");
        this.preSerializedData = value;
      }
    }
    
    private readonly bool isBeingGeneratedByThisProcess = false;
    public bool IsBeingGeneratedByThisProcess { get { return this.isBeingGeneratedByThisProcess; } }

    private bool isInTheMiddleOfBeingDeserialized = false;

    /// <summary>
    /// Private so that only CreateNew (writable) and DeserializeFrom (written only while loading)
    /// can make instances.
    /// </summary>
    private AbilityUseResult( bool isBeingGeneratedByThisProcess ) {
      this.isBeingGeneratedByThisProcess = isBeingGeneratedByThisProcess;
    }
    public static AbilityUseResult CreateNew() {
      return new AbilityUseResult(true);
    }
    /// <summary>
    /// Reads through the public properties, so serializing is also subject to the processing guard.
    /// The enum is written as its int value, and the bool and string go through their own AddItem
    /// overloads.
    /// </summary>
    public void SerializeTo( ZenmevelSerializationBuffer OutputBuffer ) {
      OutputBuffer.AddItem( (int)this.ResultType );
      if ( this.GeneratedTileIDs == null ) OutputBuffer.AddItem( 0 );
      else {
        OutputBuffer.AddItem( this.GeneratedTileIDs.Count );
        for ( int i = 0; i < this.GeneratedTileIDs.Count; i++ )
          OutputBuffer.AddItem( this.GeneratedTileIDs[i] );
      }
      OutputBuffer.AddItem( this.RelatedTileID );
      OutputBuffer.AddItem( this.CurrentIsConnectedForRelatedPlayerAccount );
      OutputBuffer.AddItem( this.PreSerializedData );
    }
    /// <summary>
    /// Builds a non-owned instance and raises the deserialization flag so the setters' ownership
    /// check passes. The flag is cleared before return, after which the copy is read-only. The read
    /// order must mirror SerializeTo exactly, or later fields are read from the wrong positions.
    /// </summary>
    public static AbilityUseResult DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer ) {
      AbilityUseResult result = new AbilityUseResult(false);
      result.isInTheMiddleOfBeingDeserialized = true;
      result.ResultType = (AbilityUseResultType)InputBuffer.ReadInt32();
      // The first int is the count: 2 followed by 7 and 12 restores [7, 12] in that order.
      for ( int genCount = InputBuffer.ReadInt32(), i = 0; i < genCount; i++ )
        result.AddGeneratedTileID( InputBuffer.ReadInt32() );
      result.RelatedTileID = InputBuffer.ReadInt32();
      result.CurrentIsConnectedForRelatedPlayerAccount = InputBuffer.ReadBool();
      result.PreSerializedData = InputBuffer.ReadString();
      result.isInTheMiddleOfBeingDeserialized = false;
      return result;
    }

    public void CleanupAfterUse() {
    }
  } //AbilityUseResult
