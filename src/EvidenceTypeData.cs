using System;

using UnityEngine;


/// <summary>
/// This file is something of a performance hack, designed to avoid setting up massive switch statements.  It gives the ability to enumerate data definitions, and to get the data from some element faster in a runtime-efficient way, by just exposing what are basically global instances from a static class.  These then have references to the other pieces of data which are related, thus skipping out on the need for any lookup tables.
///
/// For most things the implementation below is fine, but things where you do complex lookups a great many times per frame, or stuff getting cycled through with Linq a lot, might warrant additional caching.
/// </summary>

public static class EvidenceTypeExtensionMethods
{
    public static EvidenceTypeData GetData( this EvidenceType Type )
    {
        return EvidenceTypeData.Lookup[(int)Type];
    }
}

//If we get any experimental branches going, we could end up having to replace the total pool with something hash table based or have multiple
//copies of these, but leaving as the plain array for now.
public class ZenmevelEnumIndexedArray_EvidenceType<T>
{
    T[] internalArray = null;
    public ZenmevelEnumIndexedArray_EvidenceType( EvidenceType Length )
    {
        internalArray = new T[(int)Length];
    }

    public T this[EvidenceType key]
    {
        get { return internalArray[(int)key]; }
        set { internalArray[(int)key] = value; }
    }
}

public class EvidenceTypeData
{
    public static EvidenceTypeData [] Lookup = new EvidenceTypeData[ (int)EvidenceType.Length] ;
    
    public readonly EvidenceType Type;

    //these might be properties instead, but these seem fine too.
    public readonly string Name = "";
    public readonly string Description = "";
	public readonly EvidenceBlackmailType BlackmailType;
	public readonly EvidenceJudgeType JudgeType;
	public readonly int BlackmailValue;

    public EvidenceTypeData( EvidenceType Type )
    {
        this.Type = Type;
		bool shouldLoadText = true;
        switch ( this.Type )
        {
            case EvidenceType.None:
            case EvidenceType.Length:
            shouldLoadText = false;
            break;
            
			case EvidenceType.EvidenceOfBetrayal:
			BlackmailType = EvidenceBlackmailType.NonPrimeWarlord;
			JudgeType = EvidenceJudgeType.PrimeWarlord;
			BlackmailValue = 100;
			break;
			
			case EvidenceType.WidespreadConspiracy:
			BlackmailType = EvidenceBlackmailType.NonPrimeWarlord;
			JudgeType = EvidenceJudgeType.PrimeWarlord;
			BlackmailValue = 60;
			break;
			
			// These kinds leave JudgeType at the enum default.
			case EvidenceType.MurderCoverup:
			BlackmailType = EvidenceBlackmailType.AnyWarlord;
			BlackmailValue = 30;
			break;
			
			case EvidenceType.MateBetrayal:
			BlackmailType = EvidenceBlackmailType.AnyWarlord;
			BlackmailValue = 20;
			break;
			
			case EvidenceType.MinorGossip:
			BlackmailType = EvidenceBlackmailType.AnyWarlord;
			BlackmailValue = 5;
			break;

            default: throw new Exception("EvidenceTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!");
        }
		if ( shouldLoadText )
		{
			Name = Language.Current.GetValue("EvidenceType_Name_" + this.Type);
			Description = Language.Current.GetValue("EvidenceType_Desc_" + this.Type);
		}
    }

    private static bool HasInitialized = false;
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;

        // Fills every slot from None, so GetData on None returns a blank entry.
        for ( EvidenceType i = EvidenceType.None ; i < EvidenceType.Length ; i++ )
            Lookup[(int)i] = new EvidenceTypeData(i);

    }

    public void PreloadAllImages()
    {
        //if this had images, they would go here so that they were ready at the "loading" point during the game, so they wouldn't have to load dynamically.
        //none do so far though...
    }

    /// <summary>
    /// Only the two PrimeWarlord-judged kinds have effects here; the other kinds do nothing.
    /// </summary>
    public void DoResultOfTurningInEvidence( Alien Recipient, MetaMapNode Planet, bool DoPredictionOnly )
    {
		switch ( Type )
		{
            case EvidenceType.EvidenceOfBetrayal:
			Planet.DoBurlustWarlordDeathLogic(Recipient,false,false,false, DoPredictionOnly);
			// Leverage shift is half the value, e.g. 100 / 2 = 50 for EvidenceOfBetrayal.
			Planet.GetPrimeBurlustWarlord().ShiftLeverage(BlackmailValue/2, DoPredictionOnly);
			break;
			
			case EvidenceType.WidespreadConspiracy:
			// A coin flip: either both non-prime warlords lose leverage and the prime one dies, or
			// the prime one gains the full 60 and both non-prime ones die.
			if ( Configuration.PermanentRandom.NextBool() )
			{
				Planet.GetFirstNonPrimeBurlustWarlord().ClearLeverage(DoPredictionOnly);
				Planet.GetSecondNonPrimeBurlustWarlord().ClearLeverage(DoPredictionOnly);
				Planet.DoBurlustWarlordDeathLogic(Planet.GetPrimeBurlustWarlord(),false,false,false, DoPredictionOnly);
			}
			else
			{
				Planet.GetPrimeBurlustWarlord().ShiftLeverage(BlackmailValue, DoPredictionOnly);
				// The second is killed before the first; this order may matter if killing the
				// first changes which one counts as second.
				Planet.DoBurlustWarlordDeathLogic(Planet.GetSecondNonPrimeBurlustWarlord(),false,false,false, DoPredictionOnly);
				Planet.DoBurlustWarlordDeathLogic(Planet.GetFirstNonPrimeBurlustWarlord(),false,false,false, DoPredictionOnly);
			}
			break;
			
		}
    }
}
