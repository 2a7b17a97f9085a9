/*
 * Holds the tuning values for each strategic difficulty. Initialize builds one instance for each
 * StrategicDifficultyType from Easy up to Length. It stores each instance in Lookup by enum
 * integer and in Sorted, ordered by SortOrder and then by enum value. The constructor starts from
 * the field initializers and overrides them with a switch. Hardest, Harder and Nightmare share one
 * block, then a nested switch sets what differs among them. Name and description come from
 * Language.Current, so it must be ready before Initialize runs.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Everything in this file is flavor text, old code, or base gameplay settings, so ##PGST
/// </summary>
[ZenmevelDoNotSaveToFile]
public class StrategicDifficultyTypeData
{
   public readonly StrategicDifficultyType Difficulty;
   /// <summary>
   /// These stay empty when the constructor returns early, which happens for Length and for any
   /// difficulty with no case.
   /// </summary>
   public readonly string JustTheName = "";
   public readonly string Description = "";
   public readonly int SortOrder = 0;

   /// <summary>
   /// Most initializers equal the Easy values. The Lost... influence and attitude defaults and
   /// SomeoneElseWillKillUsAllMonthlyGain equal Normal's instead. A default only survives where the
   /// chosen case does not assign that field.
   /// </summary>
   public readonly int StartingPirateBases = 1;
   public readonly int PirateEmpireBaseThreshold = 30;
   public readonly int MaxCurrentEvents = 3;
   public readonly int ExtraEvents = 0;
   public readonly int EventMinDuration = 45;
   public readonly int EventMaxDuration = 90;
   public readonly int EventSlotCooldownMin = 15;
   public readonly int EventSlotCooldownMax = 60;
   public readonly int MinSecondsPerPirateSpawnSet = 300;
   public readonly int MaxSecondsPerPirateSpawnSet = 600;
   public readonly int MinSecondsPerSkirmisherSpawnSet = 500;
   public readonly int MaxSecondsPerSkirmisherSpawnSet = 800;
   /// <summary>
   /// Only the three hard tiers assign this, as 3, 4 and 5. Easy and Normal keep 1.
   /// </summary>
   public readonly int SpacefaringSpeedDivisor = 1;
   public readonly int BetrayalFromWithinDefectionThreshold = 600;
   public readonly int MinMonthsBetweenPlayerOutpostDefenseAndNextAttack = 360;
   public readonly int MinArmadasToAttackPlayerOutpost = 1;
   public readonly int AutoresolveDaysUntilMajorChangesCanStart = 50;
   public readonly int MonthsBeforeAssaultedPlanetCanHaveBetPositiveBirthRate = 1;
   public readonly int MonthsBeforeAttackActionInfluencesFleetBehavior = 12;
   public readonly int MonthsBeforeSpacefaringRaceMayBeInvolvedInAWar = 60;
   public readonly float AutoresolveRateOfChangeDivisor_Armada = 750;
   public readonly float AutoresolveRateOfChangeDivisor_Bombing = 70;
   public readonly float AutoresolveRateOfChangeDivisor_GroundCombat = 50;

   public readonly int MinMonthsBetweenHydralTechnologySignals = 20;
   public readonly int MaxMonthsBetweenHydralTechnologySignals = 60;
   public readonly int MonthsToLoseWhenDying = 6;

   /// <summary>
   /// The hard tiers never assign this one, so Hardest, Harder and Nightmare keep 0.3, while Easy
   /// uses 0.1.
   /// </summary>
   public readonly float LostInfluencePerMonthWhenFederationExistsAndNotYetSpacefaring = 0.3f;
   public readonly float LostAttitudeWithFederationRacesPerMonthWhenFederationExistsAndNotYetSpacefaring = 0.6f;
   public readonly float LostInfluencePerMonthFromFearEmpireAndNotInAlliance = 0.3f;
   public readonly float LostAttitudePerMonthFromFearEmpireAndNotInAlliance = 0.6f;
   public readonly float LostInfluencePerMonthFromWarWithFederation = 0.6f;
   public readonly float LostAttitudePerMonthFromWarWithFederation = 1.2f;
   public readonly float LostInfluencePerMonthFromWarWithHostileAlliance = 0.3f;
   /// <summary>
   /// Only used for alien vs alien effects!
   /// Top 4 Races and bottom 3 races operate differently.
   /// </summary>
   public readonly float MultiplierOfNegativeInfluenceGains = 1.0f;
   /// <summary>
   /// This gain falls as difficulty rises: 2 on Easy, 1 on Normal, and 0.5, 0.25 and 0.05 on
   /// Hardest, Harder and Nightmare.
   /// </summary>
   public readonly float SomeoneElseWillKillUsAllMonthlyGain = 1.0f;
   /// <summary>
   /// The monthly attitude shift of the fear-driven factors (Disrespectful, Splendid) between
   /// races.
   /// </summary>
   public readonly float FearRelatedAttitudeMonthlyChanges = 0.2f;


    #region Initialize
    public StrategicDifficultyTypeData(StrategicDifficultyType Difficulty)
   {
      this.Difficulty = Difficulty;
      switch (this.Difficulty)
      {
         // Length only counts the enum values. This instance keeps every default, gets SortOrder 0
         // and no localized text. Initialize stops before Length, so it never builds this one.
         case StrategicDifficultyType.Length:
            return;
         case StrategicDifficultyType.Easy:
            StartingPirateBases = 1;
            PirateEmpireBaseThreshold = 30;
            MaxCurrentEvents = 3;
            ExtraEvents = 0;
            EventMinDuration = 45;
            EventMaxDuration = 90;
            EventSlotCooldownMin = 15;
            EventSlotCooldownMax = 60;
            MinSecondsPerPirateSpawnSet = 300;
            MaxSecondsPerPirateSpawnSet = 600;
            MinSecondsPerSkirmisherSpawnSet = 500;
            MaxSecondsPerSkirmisherSpawnSet = 800;
            BetrayalFromWithinDefectionThreshold = 600;
            MinMonthsBetweenPlayerOutpostDefenseAndNextAttack = 360;
            MinArmadasToAttackPlayerOutpost = 1;
            AutoresolveDaysUntilMajorChangesCanStart = 50;
            MonthsBeforeAssaultedPlanetCanHaveBetPositiveBirthRate = 1;
            MonthsBeforeAttackActionInfluencesFleetBehavior = 12;
            MonthsBeforeSpacefaringRaceMayBeInvolvedInAWar = 60;
            AutoresolveRateOfChangeDivisor_Armada = 750;
            AutoresolveRateOfChangeDivisor_Bombing = 70;
            AutoresolveRateOfChangeDivisor_GroundCombat = 50;
            MinMonthsBetweenHydralTechnologySignals = 20;
            MaxMonthsBetweenHydralTechnologySignals = 60;
            MonthsToLoseWhenDying = 6;
            LostInfluencePerMonthWhenFederationExistsAndNotYetSpacefaring = 0.1f;
            LostAttitudeWithFederationRacesPerMonthWhenFederationExistsAndNotYetSpacefaring = 0.2f;
            LostInfluencePerMonthFromFearEmpireAndNotInAlliance = 0.1f;
            LostAttitudePerMonthFromFearEmpireAndNotInAlliance = 0.2f;
            LostInfluencePerMonthFromWarWithFederation = 0.2f;
            LostAttitudePerMonthFromWarWithFederation = 0.4f;
            LostInfluencePerMonthFromWarWithHostileAlliance = 0.2f;
            SomeoneElseWillKillUsAllMonthlyGain = 2f;
            break;
         case StrategicDifficultyType.Normal:
            StartingPirateBases = 2;
            PirateEmpireBaseThreshold = 30;
            MaxCurrentEvents = 4;
            ExtraEvents = 0;
            EventMinDuration = 27;
            EventMaxDuration = 54;
            EventSlotCooldownMin = 5;
            EventSlotCooldownMax = 45;
            MinSecondsPerPirateSpawnSet = 200;
            MaxSecondsPerPirateSpawnSet = 400;
            MinSecondsPerSkirmisherSpawnSet = 400;
            MaxSecondsPerSkirmisherSpawnSet = 600;
            BetrayalFromWithinDefectionThreshold = 300;
            MinMonthsBetweenPlayerOutpostDefenseAndNextAttack = 180;
            MinArmadasToAttackPlayerOutpost = 1;
            AutoresolveDaysUntilMajorChangesCanStart = 50;
            MonthsBeforeAssaultedPlanetCanHaveBetPositiveBirthRate = 2;
            MonthsBeforeAttackActionInfluencesFleetBehavior = 9;
            MonthsBeforeSpacefaringRaceMayBeInvolvedInAWar = 60;
            AutoresolveRateOfChangeDivisor_Armada = 750;
            AutoresolveRateOfChangeDivisor_Bombing = 50;
            AutoresolveRateOfChangeDivisor_GroundCombat = 35;
            MinMonthsBetweenHydralTechnologySignals = 60;
            MaxMonthsBetweenHydralTechnologySignals = 120;
            MonthsToLoseWhenDying = 12;
            LostInfluencePerMonthWhenFederationExistsAndNotYetSpacefaring = 0.3f;
            LostAttitudeWithFederationRacesPerMonthWhenFederationExistsAndNotYetSpacefaring = 0.6f;
            LostInfluencePerMonthFromFearEmpireAndNotInAlliance = 0.3f;
            LostAttitudePerMonthFromFearEmpireAndNotInAlliance = 0.6f;
            LostInfluencePerMonthFromWarWithFederation = 0.6f;
            LostAttitudePerMonthFromWarWithFederation = 1.2f;
            LostInfluencePerMonthFromWarWithHostileAlliance = 0.3f;
            SomeoneElseWillKillUsAllMonthlyGain = 1f;
            break;
         // Case labels share this block, so the values set here apply to all three tiers. The
         // nested switch below then sets only the values that differ.
         case StrategicDifficultyType.Hardest:
         case StrategicDifficultyType.Harder:
         case StrategicDifficultyType.Nightmare:
            EventMinDuration = 18;
            EventMaxDuration = 45;
            EventSlotCooldownMin = 0;
            EventSlotCooldownMax = 25;
            MinSecondsPerPirateSpawnSet = 150;
            MaxSecondsPerPirateSpawnSet = 300;
            MinSecondsPerSkirmisherSpawnSet = 350;
            MaxSecondsPerSkirmisherSpawnSet = 500;
            MinMonthsBetweenPlayerOutpostDefenseAndNextAttack = 120;
            MinArmadasToAttackPlayerOutpost = 2;
            MonthsBeforeAttackActionInfluencesFleetBehavior = 5;
            MonthsBeforeSpacefaringRaceMayBeInvolvedInAWar = 20;
            AutoresolveRateOfChangeDivisor_Armada = 500;
            AutoresolveRateOfChangeDivisor_Bombing = 40;
            AutoresolveRateOfChangeDivisor_GroundCombat = 25;
            MinMonthsBetweenHydralTechnologySignals = 80;
            MaxMonthsBetweenHydralTechnologySignals = 160;
            MonthsToLoseWhenDying = 20;
            // MultiplierOfNegativeInfluenceGains is set only here, as 1.2, 2.0 and 4.0. Easy and
            // Normal keep 1.0.
            switch (this.Difficulty)
            {
               case StrategicDifficultyType.Hardest:
                  StartingPirateBases = 4;
                  PirateEmpireBaseThreshold = 20;
                  MaxCurrentEvents = 4;
                  ExtraEvents = 1;
                  SpacefaringSpeedDivisor = 3;
                  MultiplierOfNegativeInfluenceGains = 1.2f;
                  BetrayalFromWithinDefectionThreshold = 80;
                  AutoresolveDaysUntilMajorChangesCanStart = 30;
                  MonthsBeforeAssaultedPlanetCanHaveBetPositiveBirthRate = 6;
                  LostAttitudeWithFederationRacesPerMonthWhenFederationExistsAndNotYetSpacefaring = 1.2f;
                  LostInfluencePerMonthFromFearEmpireAndNotInAlliance = 0.6f;
                  LostAttitudePerMonthFromFearEmpireAndNotInAlliance = 1.2f;
                  LostInfluencePerMonthFromWarWithFederation = 1.2f;
                  LostAttitudePerMonthFromWarWithFederation = 1.8f;
                  LostInfluencePerMonthFromWarWithHostileAlliance = 0.6f;
                  SomeoneElseWillKillUsAllMonthlyGain = 0.5f;
                  break;
               case StrategicDifficultyType.Harder:
                  StartingPirateBases = 5;
                  PirateEmpireBaseThreshold = 20;
                  MaxCurrentEvents = 5;
                  ExtraEvents = 2;
                  SpacefaringSpeedDivisor = 4;
                  MultiplierOfNegativeInfluenceGains = 2.0f;
                  BetrayalFromWithinDefectionThreshold = 60;
                  AutoresolveDaysUntilMajorChangesCanStart = 20;
                  MonthsBeforeAssaultedPlanetCanHaveBetPositiveBirthRate = 5;
                  LostAttitudeWithFederationRacesPerMonthWhenFederationExistsAndNotYetSpacefaring = 1.6f;
                  LostInfluencePerMonthFromFearEmpireAndNotInAlliance = 0.8f;
                  LostAttitudePerMonthFromFearEmpireAndNotInAlliance = 1.4f;
                  LostInfluencePerMonthFromWarWithFederation = 1.4f;
                  LostAttitudePerMonthFromWarWithFederation = 2.2f;
                  LostInfluencePerMonthFromWarWithHostileAlliance = 0.8f;
                  SomeoneElseWillKillUsAllMonthlyGain = 0.25f;
                  break;
               case StrategicDifficultyType.Nightmare:
                  StartingPirateBases = 6;
                  PirateEmpireBaseThreshold = 15;
                  MaxCurrentEvents = 6;
                  ExtraEvents = 3;
                  SpacefaringSpeedDivisor = 5;
                  MultiplierOfNegativeInfluenceGains = 4.0f;
                  BetrayalFromWithinDefectionThreshold = 40;
                  AutoresolveDaysUntilMajorChangesCanStart = 10;
                  MonthsBeforeAssaultedPlanetCanHaveBetPositiveBirthRate = 4;
                  LostAttitudeWithFederationRacesPerMonthWhenFederationExistsAndNotYetSpacefaring = 2.0f;
                  LostInfluencePerMonthFromFearEmpireAndNotInAlliance = 1.0f;
                  LostAttitudePerMonthFromFearEmpireAndNotInAlliance = 1.6f;
                  LostInfluencePerMonthFromWarWithFederation = 1.6f;
                  LostAttitudePerMonthFromWarWithFederation = 2.4f;
                  LostInfluencePerMonthFromWarWithHostileAlliance = 1.0f;
                  SomeoneElseWillKillUsAllMonthlyGain = 0.05f;
                  break;
            }
            break;
         // An enum value with no case logs a message and returns with all defaults. It still skips
         // SortOrder and the language lookup, so its name and description stay empty.
         default:
            ZenmevelDebugging.ZenmevelDebugLogSingleLine("Missing definitions for StrategicDifficulty " + this.Difficulty, Verbosity.Displayed);
            return;
      }
      // SortOrder is a separate switch from the tuning values. Its order is Easy 1, Normal 2,
      // Hardest 3, Harder 4, Nightmare 5, which puts Hardest ahead of Harder in Sorted.
      switch (this.Difficulty)
      {
         case StrategicDifficultyType.Easy:
            SortOrder = 1;
            break;
         case StrategicDifficultyType.Normal:
            SortOrder = 2;
            break;
         case StrategicDifficultyType.Hardest:
            SortOrder = 3;
            break;
         case StrategicDifficultyType.Harder:
            SortOrder = 4;
            break;
         case StrategicDifficultyType.Nightmare:
            SortOrder = 5;
            break;
         default:
            ZenmevelDebugging.ZenmevelDebugLogSingleLine("Missing sort order for StrategicDifficulty " + this.Difficulty, Verbosity.Displayed);
            break;
      }
      // Keys are built from the enum's name, for example "StrategicDifficulty_JustTheName_Normal"
      // and "StrategicDifficulty_Normal".
      JustTheName = Language.Current.GetValue("StrategicDifficulty_JustTheName_" + this.Difficulty);
      Description = Language.Current.GetValue("StrategicDifficulty_" + this.Difficulty);
   }
   public static void Initialize()
   {
      // Later calls return at once, so Lookup is filled and Sorted is appended to only once.
      if (HasInitialized)
         return;
      HasInitialized = true;

      StrategicDifficultyTypeData newType;
      for (StrategicDifficultyType type = StrategicDifficultyType.Easy; type < StrategicDifficultyType.Length; type++)
      {
         newType = new StrategicDifficultyTypeData( type );
         Lookup[(int)type] = newType;
         // A constructor never yields null, so every built entry joins Sorted. That includes any
         // that fell to the default case, and those keep SortOrder 0 and sort ahead of Easy.
         if ( newType != null )
            Sorted.Add( newType );
      }
      // When two entries share a SortOrder, which can only happen among the 0 entries, the enum
      // value breaks the tie so the order is stable.
      Sorted.Sort( ( r1, r2 ) =>
      {
         int retVal = r1.SortOrder.CompareTo( r2.SortOrder );
         if ( retVal == 0 )
            retVal = r1.Difficulty.CompareTo( r2.Difficulty );
         return retVal;
      } );
   }
   #endregion

   /// <summary>
   /// The array has one slot per enum value below Length. Slots stay null until Initialize runs.
   /// </summary>
   public static StrategicDifficultyTypeData[] Lookup = new StrategicDifficultyTypeData[(int)StrategicDifficultyType.Length];
   public static List<StrategicDifficultyTypeData> Sorted = new List<StrategicDifficultyTypeData>();

   private static bool HasInitialized = false;
}
