using System;

using UnityEngine;


/// <summary>
/// This file is something of a performance hack, designed to avoid setting up massive switch statements.  It gives the ability to enumerate data definitions, and to get the data from some element faster in a runtime-efficient way, by just exposing what are basically global instances from a static class.  These then have references to the other pieces of data which are related, thus skipping out on the need for any lookup tables.
///
/// For most things the implementation below is fine, but things where you do complex lookups a great many times per frame, or stuff getting cycled through with Linq a lot, might warrant additional caching.
/// </summary>

public static class MetagameModifierTypeExtensionMethods
{
    public static MetagameModifierTypeData GetData( this MetagameModifierType Type )
    {
        return MetagameModifierTypeData.Lookup[(int)Type];
    }
}

//If we get any experimental branches going, we could end up having to replace the total pool with something hash table based or have multiple
//copies of these, but leaving as the plain array for now.
public class ZenmevelEnumIndexedArray_MetagameModifierType<T>
{
    T[] internalArray = null;
    public ZenmevelEnumIndexedArray_MetagameModifierType( MetagameModifierType Length )
    {
        internalArray = new T[(int)Length];
    }

    public T this[MetagameModifierType key]
    {
        get { return internalArray[(int)key]; }
        set { internalArray[(int)key] = value; }
    }
}

public class MetagameModifierTypeData
{
    public static MetagameModifierTypeData [] Lookup = new MetagameModifierTypeData[ (int)MetagameModifierType.Length] ;
    
    public readonly MetagameModifierType Type;

    //these might be properties instead, but these seem fine too.
    public readonly string Name = "";

    public MetagameModifierTypeData( MetagameModifierType Type )
    {
        this.Type = Type;
        switch ( this.Type )
        {
            case MetagameModifierType.None:
            case MetagameModifierType.Length:
            // Returns early, so None and Length keep the empty Name and make no language lookup.
            return; //skip loading these
        }

		Name = Language.Current.GetValue("MetagameModifierType_Name_" + this.Type);
    }

    private static bool HasInitialized = false;
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;

        // Starts at BudgetEffectiveness_Penalty_10, leaving None null; it is assumed to be the
        // first value after None.
        for ( MetagameModifierType i = MetagameModifierType.BudgetEffectiveness_Penalty_10 ; i < MetagameModifierType.Length ; i++ )
            Lookup[(int)i] = new MetagameModifierTypeData(i);

    }
}


public class MetagameModifier
{
	public MetagameModifierType Modifier;
	public int RemainingMonths;

	private MetagameModifier()
	{
	}

    /// <summary>
    /// Duration is stored as is; nothing here rejects zero or negative months.
    /// </summary>
    public static MetagameModifier Create(MetagameModifierType Modifier, int Duration )
	{
		return new MetagameModifier() { Modifier = Modifier, RemainingMonths = Duration };
	}
	
	//network coding
	
    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
		// Writes the type as an int, then the months; DeserializeFrom must read them in this same
		// order.
		Buffer.AddItem((int)Modifier).AddItem(RemainingMonths);
    }
    
    public static MetagameModifier DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion )
    {
		return new MetagameModifier() 
		{ 
			Modifier = (MetagameModifierType)InputBuffer.ReadInt32(), 
			RemainingMonths = InputBuffer.ReadInt32() 
		};
    }
}
