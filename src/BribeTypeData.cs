/*
 * Holds the fixed data for each bribe (effectiveness per race, buy and sell price, rarity) and
 * turns a bribe given to an alien into game effects plus a localized message. Initialize builds
 * one BribeTypeData per BribeType through the constructor and stores it in Lookup. It also files
 * every entry with a nonzero Rarity into a draw bag, a name-sorted list and per-race lists ranked
 * by effectiveness. The constructor reads Language.Current for names and descriptions, so the
 * language data has to be loaded before Initialize runs. DoBribeEffects branches on the target's
 * race and, unless IsForPredictionOnly is set, changes influence, alien or node state as well as
 * building the text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each instance is the immutable record for one BribeType, and all shared indexes over those
/// records live in the static fields below, filled once by Initialize.
/// </summary>
public class BribeTypeData
{

    /// <summary>
    /// Receives only bribes with nonzero Rarity, so None and Length never appear; Initialize sorts
    /// it by localized Name and then by Rarity, which means the order depends on the current
    /// language.
    /// </summary>
    public static List<BribeTypeData> SortedByName = new List<BribeTypeData>();
    /// <summary>
    /// Indexed by (int)RaceType; each list holds the rarity-bearing bribes whose Effectiveness for
    /// that race is above 0. The lists are sorted highest effectiveness first, then cheapest
    /// BuyPrice, then Name, then Rarity. Every slot stays null until Initialize processes its first
    /// bribe with a nonzero Rarity.
    /// </summary>
    public static List<BribeTypeData>[] SortedByRace = new List<BribeTypeData>[(int)RaceType.Length];
    /// <summary>
    /// Initialize adds each bribe with nonzero Rarity here and passes that Rarity as the second
    /// AddItem argument, so Kitchen goes in with 1 and RawAspMeat with 50.
    /// </summary>
    public static ZenmevelRandomDrawBag<BribeTypeData> RandomBribesDrawBag = new ZenmevelRandomDrawBag<BribeTypeData>();
    /// <summary>
    /// Indexed by (int)BribeType and filled by Initialize for every value from None up to, but not
    /// including, Length; BribeType.GetData reads from it.
    /// </summary>
    public static BribeTypeData[] Lookup = new BribeTypeData[(int)BribeType.Length];
    /// <summary>
    /// Makes a second Initialize call return at once, so the lists and draw bag are not filled
    /// twice with duplicate entries.
    /// </summary>
    private static bool HasInitialized = false;
    public readonly BribeType Type;
    /// <summary>
    /// Name and the two descriptions stay empty for None and Length, because the constructor only
    /// does its text lookups for real bribe types.
    /// </summary>
    public readonly string Name = "";
    public readonly string BaseDescription = "";
    public readonly string GeneralizedDescription = "";
    /// <summary>
    /// To clarify, this is --effectiveness-- not cost.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_RaceType<int> Effectiveness = new ZenmevelEnumIndexedArray_RaceType<int>( RaceType.Length );
    public readonly int BuyPrice;
    public readonly int SellPrice;
    /// <summary>
    /// A zero Rarity excludes a type from the draw bag and both sorted lists; None and Length keep
    /// the default 0 for this and both prices.
    /// </summary>
    public readonly int Rarity;


    /// <summary>
    /// Sets the per-type numbers in the switch, then for real types logs any missing values, looks
    /// up localized text and builds the description. The text steps rely on Effectiveness already
    /// being filled by the switch.
    /// </summary>
    public BribeTypeData( BribeType Type )
    {
        this.Type = Type;
        switch ( this.Type )
        {
            // None and Length exist only as enum bounds; leaving every number at 0 keeps them out
            // of all of Initialize's collections.
            case BribeType.None:
            case BribeType.Length:
                break;
            #region RoboticPersonalAssistant
            case BribeType.RoboticPersonalAssistant:
                Effectiveness[RaceType.Acutian] = 0;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine] = 0;
                Effectiveness[RaceType.Burlust] = 0;
                Effectiveness[RaceType.Evuck] = 0;
                Effectiveness[RaceType.Peltian] = 0;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 60;
                this.BuyPrice = 1600;
                this.SellPrice = 800;
                Rarity = 30;
                break;
            #endregion
            #region BookOfCael
            case BribeType.BookOfCael:
                Effectiveness[RaceType.Acutian] = 100;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine] = 100;
                Effectiveness[RaceType.Burlust] = 0;
                Effectiveness[RaceType.Evuck] = 100;
                Effectiveness[RaceType.Peltian] = 100;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 100;
                this.BuyPrice = 5000;
                this.SellPrice = 2500;
                Rarity = 2;
                break;
            #endregion
            #region WoodValleyVenisonSteak
            case BribeType.WoodValleyVenisonSteak:
                Effectiveness[RaceType.Acutian] = 0;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine] = 30;
                Effectiveness[RaceType.Burlust] = 40;
                Effectiveness[RaceType.Evuck] = 20;
                Effectiveness[RaceType.Peltian] = 30;
                Effectiveness[RaceType.Thoraxian] = 70;
                Effectiveness[RaceType.Skylaxian] = 10;
                this.BuyPrice = 2000;
                this.SellPrice = 1000;
                Rarity = 50;
                break;
            #endregion
            #region ChaliceOfRikhas
            case BribeType.ChaliceOfRikhas:
                Effectiveness[RaceType.Acutian] = 0;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine] = 100;
                Effectiveness[RaceType.Burlust] = 75;
                Effectiveness[RaceType.Evuck] = 15;
                Effectiveness[RaceType.Peltian] = 0;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 100;
                this.BuyPrice = 5000;
                this.SellPrice = 3000;
                Rarity = 5;
                break;
            #endregion
            #region DaggerOfArgheg
            case BribeType.DaggerOfArgheg:
                Effectiveness[RaceType.Acutian] = 100;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine] = 50;
                Effectiveness[RaceType.Burlust] = 100;
                Effectiveness[RaceType.Evuck] = 70;
                Effectiveness[RaceType.Peltian] = 40;
                Effectiveness[RaceType.Thoraxian] = 10;
                Effectiveness[RaceType.Skylaxian] = 85;
                this.BuyPrice = 5000;
                this.SellPrice = 3000;
                Rarity = 5;
                break;
            #endregion
            #region ShieldOfArgheg
            case BribeType.ShieldOfArgheg:
                Effectiveness[RaceType.Acutian] = 100;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine] = 90;
                Effectiveness[RaceType.Burlust] = 100;
                Effectiveness[RaceType.Evuck] = 80;
                Effectiveness[RaceType.Peltian] = 50;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 75;
                this.BuyPrice = 5000;
                this.SellPrice = 3000;
                Rarity = 5;
                break;
            #endregion
            #region RawAspMeat
            case BribeType.RawAspMeat:
                Effectiveness[RaceType.Acutian] = 0;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine] = 30;
                Effectiveness[RaceType.Burlust] = 20;
                Effectiveness[RaceType.Evuck] = 0;
                Effectiveness[RaceType.Peltian] = 0;
                Effectiveness[RaceType.Thoraxian] = 100;
                Effectiveness[RaceType.Skylaxian] = 0;
                this.BuyPrice = 3000;
                this.SellPrice = 1500;
                Rarity = 50;
                break;
            #endregion
            #region NytakMireTeak
            case BribeType.NytakMireTeak:
                Effectiveness[RaceType.Acutian] = 0;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine] = 0;
                Effectiveness[RaceType.Burlust] = 80;
                Effectiveness[RaceType.Evuck] = 0;
                Effectiveness[RaceType.Peltian] = 100;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 20;
                this.BuyPrice = 2400;
                this.SellPrice = 1200;
                Rarity = 50;
                break;
            #endregion
            #region CircletOfViGrelciol
            case BribeType.CircletOfViGrelciol:
                Effectiveness[RaceType.Acutian] = 0;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine] = 2;
                Effectiveness[RaceType.Burlust] = 10;
                Effectiveness[RaceType.Evuck] = 60;
                Effectiveness[RaceType.Peltian] = 5;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 90;
                this.BuyPrice = 2100;
                this.SellPrice = 1050;
                Rarity = 5;
                break;
            #endregion
            #region BourForestCocoa
            case BribeType.BourForestCocoa:
                Effectiveness[RaceType.Acutian] = 20;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine] = 3;
                Effectiveness[RaceType.Burlust] = 40;
                Effectiveness[RaceType.Evuck] = 3;
                Effectiveness[RaceType.Peltian] = 10;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 5;
                this.BuyPrice = 1600;
                this.SellPrice = 800;
                Rarity = 50;
                break;
            #endregion
            #region RiskelCastlePaleAle
            case BribeType.RiskelCastlePaleAle:
                Effectiveness[RaceType.Acutian] = 0;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine] = 80;
                Effectiveness[RaceType.Burlust] = 0;
                Effectiveness[RaceType.Evuck] = 0;
                Effectiveness[RaceType.Peltian] = 30;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 45;
                this.BuyPrice = 2000;
                this.SellPrice = 1000;
                Rarity = 50;
                break;
            #endregion
            #region UncsannableHandheldPhaser
            case BribeType.UncsannableHandheldPhaser:
                Effectiveness[RaceType.Acutian] = 70;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine] = 80;
                Effectiveness[RaceType.Burlust] = 100;
                Effectiveness[RaceType.Evuck] = 45;
                Effectiveness[RaceType.Peltian] = 30;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 0;
                this.BuyPrice = 3000;
                // Unlike most entries, SellPrice here is not half of BuyPrice (2600 against 3000).
                this.SellPrice = 2600;
                Rarity = 50;
                break;
            #endregion
            #region SorulDarkChocolate
            case BribeType.SorulDarkChocolate:
                Effectiveness[RaceType.Acutian] = 0;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine] = 5;
                Effectiveness[RaceType.Burlust] = 30;
                Effectiveness[RaceType.Evuck] = 5;
                Effectiveness[RaceType.Peltian] = 25;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 25;
                this.BuyPrice = 1200;
                this.SellPrice = 400;
                Rarity = 50;
                break;
            #endregion
            #region OorulGoat
            case BribeType.OorulGoat:
                Effectiveness[RaceType.Acutian] = 0;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine] = 0;
                Effectiveness[RaceType.Burlust] = 0;
                Effectiveness[RaceType.Evuck] = 0;
                Effectiveness[RaceType.Peltian] = 0;
                Effectiveness[RaceType.Thoraxian] = 100;
                Effectiveness[RaceType.Skylaxian] = 0;
                this.BuyPrice = 3000;
                this.SellPrice = 3000;
                Rarity = 50;
                break;
            #endregion
            #region GiantMarmot
            case BribeType.GiantMarmot:
                Effectiveness[RaceType.Acutian] = 40;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine] = 0;
                Effectiveness[RaceType.Burlust] = 50;
                Effectiveness[RaceType.Evuck] = 0;
                Effectiveness[RaceType.Peltian] = 0;
                Effectiveness[RaceType.Thoraxian] = 100;
                Effectiveness[RaceType.Skylaxian] = 43;
                this.BuyPrice = 3000;
                this.SellPrice = 1500;
                Rarity = 50;
                break;
            #endregion
            #region DornaFamilyPortrait
            case BribeType.DornaFamilyPortrait:
                Effectiveness[RaceType.Acutian] = 0;
                Effectiveness[RaceType.Andor] = 100;
                Effectiveness[RaceType.Boarine] = 0;
                Effectiveness[RaceType.Burlust] = 50;
                Effectiveness[RaceType.Evuck] = 75;
                Effectiveness[RaceType.Peltian] = 0;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 100;
                this.BuyPrice = 5000;
                this.SellPrice = 3000;
                Rarity = 2;
                break;
            #endregion
            #region ElpoStraplessGown
            case BribeType.ElpoStraplessGown:
                Effectiveness[RaceType.Acutian] = 30;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine] = 15;
                Effectiveness[RaceType.Burlust] = 20;
                Effectiveness[RaceType.Evuck] = 0;
                Effectiveness[RaceType.Peltian] = 100;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 100;
                this.BuyPrice = 5000;
                this.SellPrice = 3000;
                Rarity = 2;
                break;
            #endregion
            #region KE43Rover
            case BribeType.KE43Rover:
                Effectiveness[RaceType.Acutian] = 65;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine] = 0;
                Effectiveness[RaceType.Burlust] = 35;
                Effectiveness[RaceType.Evuck] = 0;
                Effectiveness[RaceType.Peltian] = 0;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 35;
                this.BuyPrice = 1600;
                this.SellPrice = 1600;
                Rarity = 50;
                break;
            #endregion
            #region KE43Yacht
            case BribeType.KE43Yacht:
                Effectiveness[RaceType.Acutian] = 50;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine] = 0;
                Effectiveness[RaceType.Burlust] = 45;
                Effectiveness[RaceType.Evuck] = 10;
                Effectiveness[RaceType.Peltian] = 0;
                Effectiveness[RaceType.Thoraxian] = 10;
                Effectiveness[RaceType.Skylaxian] = 50;
                this.BuyPrice = 1500;
                this.SellPrice = 1500;
                Rarity = 50;
                break;
            #endregion
            #region VacationHome
            case BribeType.VacationHome:
                Effectiveness[RaceType.Acutian] = 0;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine] = 40;
                Effectiveness[RaceType.Burlust] = 10;
                Effectiveness[RaceType.Evuck] = 50;
                Effectiveness[RaceType.Peltian] = 20;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 40;
                this.BuyPrice = 1500;
                this.SellPrice = 1000;
                Rarity = 20;
                break;
            #endregion
            #region Kitchen
            case BribeType.Kitchen:
                Effectiveness[RaceType.Acutian] = 100;
                Effectiveness[RaceType.Andor] = 100;
                Effectiveness[RaceType.Boarine] = 100;
                Effectiveness[RaceType.Burlust] = 100;
                Effectiveness[RaceType.Evuck] = 100;
                Effectiveness[RaceType.Peltian] = 100;
                Effectiveness[RaceType.Thoraxian] = 100;
                Effectiveness[RaceType.Skylaxian] = 100;
                // The only entry with 100 for every race; its BuyPrice of 20000 puts it after the
                // other 100-rated bribes in every SortedByRace list, because ties on effectiveness
                // are broken by the lower price first.
                this.BuyPrice = 20000;
                this.SellPrice = 1000;
                Rarity = 1;
                break;
            #endregion
            // Any BribeType value added without a case makes construction throw, and with it
            // Initialize.
            default:
                throw new Exception( "BribeTypeData.ctor: no switch case defined for '" + this.Type + "'!" );
        }

        // Skips validation and text work for the two bound values, which would otherwise log
        // missing prices and request localization keys that are not bribe names.
        if ( this.Type != BribeType.None && this.Type != BribeType.Length )
        {
            // These checks only log; a type with Rarity 0 still gets built and stored in Lookup
            // but is silently left out of the draw bag and the sorted lists.
            if ( Rarity == 0 )
                ZenmevelDebugging.ZenmevelDebugLogSingleLine( "No Rarity defined for BribeTypeData '" + this.Type + "'!", Verbosity.Displayed );
            if ( SellPrice == 0 )
                ZenmevelDebugging.ZenmevelDebugLogSingleLine( "No SellPrice defined for BribeTypeData '" + this.Type + "'!", Verbosity.Displayed );
            if ( BuyPrice == 0 )
                ZenmevelDebugging.ZenmevelDebugLogSingleLine( "No BuyPrice defined for BribeTypeData '" + this.Type + "'!", Verbosity.Displayed );


            // The keys are built from the enum name, for example "BribeType_Name_Kitchen" and
            // "BribeType_Desc_Kitchen", so renaming an enum value also needs the language entries
            // renamed.
            Name = Language.Current.GetValue("BribeType_Name_" + this.Type);
            BaseDescription = Language.Current.GetValue("BribeType_Desc_" + this.Type);

            // The description is the base text plus one extra line for each race with positive
            // effectiveness, in the fixed order Acutian, Boarine, Burlust, Evuck, Peltian,
            // Skylaxian, Thoraxian. Andor is not among these calls, so its value never appears
            // here. For RawAspMeat this adds the lines for Boarine 30, Burlust 20 and Thoraxian
            // 100.
            GeneralizedDescription = BaseDescription + "\n";
            GeneralizedDescription += GetAddedEffectivenessForRace( RaceType.Acutian );
            GeneralizedDescription += GetAddedEffectivenessForRace( RaceType.Boarine );
            GeneralizedDescription += GetAddedEffectivenessForRace( RaceType.Burlust );
            GeneralizedDescription += GetAddedEffectivenessForRace( RaceType.Evuck );
            GeneralizedDescription += GetAddedEffectivenessForRace( RaceType.Peltian );
            GeneralizedDescription += GetAddedEffectivenessForRace( RaceType.Skylaxian );
            GeneralizedDescription += GetAddedEffectivenessForRace( RaceType.Thoraxian );
        }
    }

    /// <summary>
    /// Returns an empty string for a zero effectiveness so that race adds nothing. Otherwise it
    /// returns a newline followed by the "BribeEffectiveness" format, filled with the race's colour
    /// hex joined to its plural name and then the number.
    /// </summary>
    private string GetAddedEffectivenessForRace( RaceType Race )
    {
        if ( Effectiveness[Race] > 0 )
            return "\n" + string.Format( Language.Current.GetValue("BribeEffectiveness"), Race.GetData().ColorHex + Race.GetData().NamePlural, Effectiveness[Race]);
        return "";
    }

    /// <summary>
    /// Works out the effect that this bribe's effectiveness for Target.Race has and returns the
    /// localized text describing it. With IsForPredictionOnly the race cases shown only format
    /// preview text, except Burlust, which hands the flag to ShiftLeverage. Otherwise they apply
    /// the change to the race state, the alien or dockedNode. A race with no case returns an empty
    /// string.
    /// </summary>
    public string DoBribeEffects( Alien Target, MetaMapNode dockedNode, bool IsForPredictionOnly )
    {
        string abilitiesString = "";
        // Returns an error string instead of throwing. The two booleans in it tell which argument
        // was null, for example "True False" for a missing Target.
        if ( Target == null || dockedNode == null )
            return "ERROR: null passed in. " + ( Target == null ) + " " + ( dockedNode == null );
        int effectiveness = Effectiveness[Target.Race];
        switch ( Target.Race )
        {
            #region Thoraxian
            case RaceType.Thoraxian:
                int influenceGainFromTrading;
                int nextMoodSwingIncrease;

                // Influence is effectiveness divided by 25, rounded up: 100 gives 4, 70 gives 3
                // (2.8 rounded up), 10 gives 1 and 0 gives 0.
                influenceGainFromTrading = Mathf.CeilToInt( effectiveness / 25f );

                // Scales the months left by 1 - effectiveness × 0.75 / 100, so 100 keeps a quarter
                // and 0 keeps all of it. For example, 8 months with effectiveness 100 gives
                // round(8 × 0.25) = 2. Despite the variable name, the result is never larger than
                // the current value for effectiveness 0 to 100.
                nextMoodSwingIncrease = Mathf.RoundToInt( dockedNode.HiveQueenMonthsUntilNextMoodSwing * ( 1 - (float)effectiveness / 100f * 0.75f ) );

                if ( IsForPredictionOnly )
                {
                    abilitiesString = string.Format( Language.Current.GetValue("Bribe_AddedInfluence_Prediction"),
                                            influenceGainFromTrading );
                    abilitiesString += "\n";
                    // The timespan passed is the new month count minus the current one, converted
                    // to seconds and rounded: -6 months in the example above, and 0 when
                    // effectiveness is 0.
                    abilitiesString += string.Format( Language.Current.GetValue("Bribe_TimeUntilMoodSwingDecreased_Prediction"),
                        Configuration.ToVerySmallTimespanString( Mathf.RoundToInt( Configuration.GetSecondsForSolarMonths( nextMoodSwingIncrease - dockedNode.HiveQueenMonthsUntilNextMoodSwing ) ) ) );
                }
                else
                {
                    abilitiesString = string.Format( Language.Current.GetValue("Bribe_AddedInfluence"), influenceGainFromTrading );
                    abilitiesString += "\n";
                    abilitiesString += string.Format( Language.Current.GetValue("Bribe_TimeUntilMoodSwingDecreased"),
                        Configuration.ToVerySmallTimespanString( Mathf.RoundToInt( Configuration.GetSecondsForSolarMonths( nextMoodSwingIncrease - dockedNode.HiveQueenMonthsUntilNextMoodSwing ) ) ) );

                    // The message is built before the node is updated, because the month
                    // difference it shows reads the old HiveQueenMonthsUntilNextMoodSwing.
                    Target.Race.GetData().State.ShiftInfluence( InfluenceFactorType.ExcellentBribes, influenceGainFromTrading, false );
                    dockedNode.HiveQueenMonthsUntilNextMoodSwing = nextMoodSwingIncrease;
                }
                break;
            #endregion
            #region Skylaxian
            case RaceType.Skylaxian:
                int genustyInfluenceSicklyGains;

                // Effectiveness divided by 20, rounded up: 100 gives 5, 90 gives 5 (4.5 rounded
                // up), 35 gives 2.
                genustyInfluenceSicklyGains = Mathf.CeilToInt( effectiveness / 20f );

                if ( IsForPredictionOnly )
                {
                    abilitiesString = string.Format( Language.Current.GetValue("Bribe_AddedInfluence_Prediction"), genustyInfluenceSicklyGains );
                }
                else
                {
                    abilitiesString = string.Format( Language.Current.GetValue("Bribe_AddedInfluence"), genustyInfluenceSicklyGains );
                    Target.Race.GetData().State.ShiftInfluence( InfluenceFactorType.ExcellentBribes, genustyInfluenceSicklyGains, false );
                }
                break;
            #endregion
            #region Evuck
            case RaceType.Evuck:
                int newBribePoints;

                // Bribe points build up on the individual alien towards a threshold of 1000. The
                // percentages shown are points / 1000 × 100 with one decimal, so effectiveness 60
                // added to 700 points shows "6.0" and "76.0".
                newBribePoints = Target.BribePoints + effectiveness;

                if ( IsForPredictionOnly )
                {
                    if ( newBribePoints < 1000 )
                        abilitiesString = string.Format( Language.Current.GetValue("Bribe_PartialEvuckCountilMember_Prediction"),
                                Target.Name,
                                Language.Current.GetValue( "EvuckDisposition_" + Target.EvuckDisposition ),
                                ( effectiveness / 1000f * 100 ).ToString( "0.0" ),
                                ( newBribePoints / 1000f * 100 ).ToString( "0.0" ) );
                    else
                        abilitiesString = string.Format( Language.Current.GetValue("Bribe_FullEvuckCountilMember_Prediction"),
                            Target.Name,
                            Language.Current.GetValue( "EvuckDisposition_" + Target.EvuckDisposition ) );
                }
                else
                {
                    // Keeps the disposition from before a possible re-pick, so the full-bribe
                    // message can name both the old and the new one.
                    var oldDisposition = Target.EvuckDisposition;

                    Target.BribePoints = newBribePoints;

                    // Reaching 1000 re-picks the disposition and resets the points to 0, so any
                    // excess is dropped: 980 plus 60 gives 1040 and then 0, not 40.
                    if ( Target.BribePoints >= 1000 )
                    {
                        Target.EvuckDisposition = Target.EvuckPickNewDisposition();
                        Target.BribePoints = 0;
                    }

                    // Branches on the local newBribePoints rather than Target.BribePoints, because
                    // the latter has already been reset to 0 when the threshold was reached.
                    if ( newBribePoints < 1000 )
                        abilitiesString = string.Format( Language.Current.GetValue("Bribe_PartialEvuckCountilMember"),
                                Target.Name,
                                Language.Current.GetValue( "EvuckDisposition_" + Target.EvuckDisposition ),
                                ( effectiveness / 1000f * 100 ).ToString( "0.0" ),
                                ( newBribePoints / 1000f * 100 ).ToString( "0.0" ) );
                    else
                        abilitiesString = string.Format( Language.Current.GetValue("Bribe_FullEvuckCountilMember"),
                            Target.Name,
                            Language.Current.GetValue( "EvuckDisposition_" + oldDisposition ),
                            Language.Current.GetValue( "EvuckDisposition_" + Target.EvuckDisposition ) );
                }
                break;
            #endregion
            #region Peltian
            case RaceType.Peltian:
                float addedVotes;

                // A fractional vote count, effectiveness divided by 10: 30 gives 3, 25 gives 2.5.
                // The fractions accumulate on the docked node's proxies.
                addedVotes = (float)effectiveness / 10f;

                if ( IsForPredictionOnly )
                    abilitiesString = string.Format( Language.Current.GetValue("Bribe_AddedVotingProxies_Prediction"), addedVotes );
                else
                {
                    abilitiesString = string.Format( Language.Current.GetValue("Bribe_AddedVotingProxies"), addedVotes );
                    dockedNode.PeltianVotingProxies += addedVotes;
                }
                break;
            #endregion
            #region Boarine
            case RaceType.Boarine:
                int deformityInfluence;

                // Effectiveness divided by 15, rounded up: 100 gives 7 (6.67 rounded up), 30 gives
                // 2, and even 2 gives 1.
                deformityInfluence = Mathf.CeilToInt( (float)effectiveness / 15f );

                if ( IsForPredictionOnly )
                {
                    abilitiesString = string.Format( Language.Current.GetValue("Bribe_AddedInfluence_Prediction"), deformityInfluence );
                }
                else
                {
                    abilitiesString = string.Format( Language.Current.GetValue("Bribe_AddedInfluence"), deformityInfluence );
                    Target.Race.GetData().State.ShiftInfluence( InfluenceFactorType.ExcellentBribes, deformityInfluence, false );
                }
                break;
            #endregion
            #region Acutian
            case RaceType.Acutian:
                // Reuses newBribePoints, which is declared in the Evuck case, because all cases of
                // a C# switch share one scope.
                newBribePoints = Target.BribePoints + effectiveness;

                if ( IsForPredictionOnly )
                {
                    if ( newBribePoints < 1000 )
                        abilitiesString = string.Format( Language.Current.GetValue("Bribe_PartialAcutianCEO_Prediction"),
                                Target.Name,
                                Language.Current.GetValue( "AcutianIndustryType_" + Target.AcutianCEOIndustry ),
                                ( effectiveness / 1000f * 100 ).ToString( "0.0" ),
                                ( newBribePoints / 1000f * 100 ).ToString( "0.0" ) );
                    else
                        abilitiesString = string.Format( Language.Current.GetValue("Bribe_FullAcutianCEO_Prediction"),
                            Target.Name,
                            Language.Current.GetValue( "AcutianIndustryType_" + Target.AcutianCEOIndustry ) );
                }
                else
                {
                    Target.BribePoints = newBribePoints;

                    // Caps at 1000 rather than resetting, so repeated bribes past the threshold
                    // keep the alien at the full value and the full-bribe message.
                    if ( Target.BribePoints >= 1000 )
                        Target.BribePoints = 1000; //we do not re-pick CEO type or anything here like we do for evucks, we just max out the bars

                    if ( newBribePoints < 1000 )
                        abilitiesString = string.Format( Language.Current.GetValue("Bribe_PartialAcutianCEO"),
                                Target.Name,
                                Language.Current.GetValue( "AcutianIndustryType_" + Target.AcutianCEOIndustry ),
                                ( effectiveness / 1000f * 100 ).ToString( "0.0" ),
                                ( newBribePoints / 1000f * 100 ).ToString( "0.0" ) );
                    else
                        abilitiesString = string.Format( Language.Current.GetValue("Bribe_FullAcutianCEO"),
                            Target.Name,
                            Language.Current.GetValue( "AcutianIndustryType_" + Target.AcutianCEOIndustry ) );
                }
                break;
            #endregion
            #region Burlust
            case RaceType.Burlust:
                int leverageChange;

                // Effectiveness times 15, so 100 becomes 1500. The message shows whatever
                // ShiftLeverage returns rather than this raw figure, and ShiftLeverage receives
                // IsForPredictionOnly to tell a preview from a real change.
                leverageChange = effectiveness * 15;
                leverageChange = Target.ShiftLeverage( leverageChange, IsForPredictionOnly );

                if ( IsForPredictionOnly )
                    abilitiesString = string.Format( Language.Current.GetValue("Bribe_AddedLeverage_Prediction"), Target.Name, leverageChange );
                else
                    abilitiesString = string.Format( Language.Current.GetValue("Bribe_AddedLeverage"), Target.Name, leverageChange );
                break;
            #endregion
            #region Andor
            case RaceType.Andor:
                // Andor targets get a fixed message and no state change, whatever this bribe's
                // effectiveness for them is.
                abilitiesString = Language.Current.GetValue("Bribe_Andors");
                break;
            #endregion
        }

        return abilitiesString;
    }

    /// <summary>
    /// Fills Lookup, the draw bag and both sorted collections from the constructor's tables; later
    /// calls do nothing. It needs Language.Current ready, because the constructor reads names and
    /// the name sort depends on them.
    /// </summary>
    public static void Initialize()
    {
        if ( HasInitialized ) return;
        HasInitialized = true;

        // Builds None as well, so Lookup has an entry for it; Length itself is never constructed
        // here.
        for ( BribeType i = BribeType.None ; i < BribeType.Length ; i++ )
        {
            BribeTypeData data = new BribeTypeData( i );
            Lookup[(int)i] = data;
            // Only types with nonzero Rarity are added to the draw bag and lists, which leaves out
            // None and Length.
            if ( data.Rarity != 0 )
            {
                RandomBribesDrawBag.AddItem( data, data.Rarity );
                SortedByName.Add( data );
                // Runs over every race index up to RaceType.Length and creates the list the first
                // time that index is met, so every race gets a list, even an empty one.
                for ( int j = 0 ; j < SortedByRace.Length ; j++ )
                {
                    if ( SortedByRace[j] == null )
                        SortedByRace[j] = new List<BribeTypeData>();
                    if ( data.Effectiveness[(RaceType)j] > 0 )
                        SortedByRace[j].Add( data );
                }
            }
        }

        // Orders by the localized Name using string.CompareTo, which is culture-aware; equal names
        // fall back to ascending Rarity.
        SortedByName.Sort( ( Left, Right ) =>
        {
            //then sort alphabetically
            int result = Left.Name.CompareTo( Right.Name );
            if ( result != 0 )
                return result;
            return Left.Rarity.CompareTo( Right.Rarity );
        } );
        for ( int j = 0 ; j < SortedByRace.Length ; j++ )
        {
            // The comparer reads j while Sort runs inside the same loop pass, so it always ranks
            // by the race currently being sorted.
            SortedByRace[j].Sort( ( Left, Right ) =>
            {
                // Right is compared with Left to give descending effectiveness. For Thoraxian,
                // RawAspMeat, OorulGoat and GiantMarmot (all 100 and 3000) are ordered by name,
                // and Kitchen (100 but 20000) follows them.
                int result = Right.Effectiveness[(RaceType)j].CompareTo( Left.Effectiveness[(RaceType)j] );
                if ( result != 0 ) return result;

                //lower buyprice goes first
                result = Left.BuyPrice.CompareTo( Right.BuyPrice );
                if ( result != 0 ) return result;

                //then sort alphabetically
                result = Left.Name.CompareTo( Right.Name );
                if ( result != 0 ) return result;

                return Left.Rarity.CompareTo( Right.Rarity );
            } );
        }
    }

    public void PreloadAllImages()
    {
    }
}
