/*
 * Runs the per-step simulation of a planet or outpost node, along with the rate formulas that
 * simulation depends on. Birth and death rate bounds start from the race's base value, scale it by
 * race compatibility, and clamp it to at least 1. A private helper then adds Medical and
 * PublicOrder impacts and applies event, disease, building, tech and doubling multipliers before a
 * final 0.2 scaling. Diagnostic text builds up in the shared static loggingBuffer: the public
 * Minimum methods clear it, the helpers append to it, and the caller flushes and clears it, so the
 * helper must run between those two points. The step method fixes ownership, counts down the
 * armada and building timers, advances the event and the decorations, refills reserve squadrons,
 * and recalculates race stats when a building finishes.
 */
using System;
using UnityEngine;

#pragma warning disable 219

public partial class MetaMapNode
{
        /// <summary>
        /// An active event whose data lists this bar in PreventsRise makes the node immune.
        /// Otherwise the answer comes from the owner race's state, so an event can add immunity but
        /// never remove the race's own.
        /// </summary>
        public bool GetImmuneToRCIPositive(RCIBarType Bar)
        {
            if (this.CurrentEvent != null && this.CurrentEvent.Type.GetData().PreventsRise.Contains(Bar))
                return true;
            return this.Owner.State.GetImmuneToRCIPositive(Bar);
        }

        /// <summary>
        /// This mirrors GetImmuneToRCIPositive, using the event's PreventsDecline list instead of
        /// PreventsRise.
        /// </summary>
        public bool GetImmuneToRCINegative(RCIBarType Bar)
        {
            if (this.CurrentEvent != null && this.CurrentEvent.Type.GetData().PreventsDecline.Contains(Bar))
                return true;
            return this.Owner.State.GetImmuneToRCINegative(Bar);
        }

        /// <summary>
        /// The absolute target is turned into a delta against the stored value and sent through
        /// ShiftRCIValue, so setting and shifting share one path. For example, a stored 30 and a
        /// NewValue of 45 become a shift of +15. The two branches differ only in the prediction
        /// flag passed on.
        /// </summary>
        public void SetRCIValue(RCIBarType Bar, float NewValue, bool DoPredictionOnly)
        {
            if (DoPredictionOnly)
            {
                this.ShiftRCIValue(Bar, NewValue - this.doNotDirectlyReference_RCIValues[Bar], true);
            }
            else
            {
                this.ShiftRCIValue(Bar, NewValue - this.doNotDirectlyReference_RCIValues[Bar], false);
            }
        }

    /// <summary>
    /// Internal war returns 0 before any scaling or helper work. A positive base is scaled by
    /// Medical compatibility, floored, and raised to at least 1. For example, base 5 at
    /// compatibility 0.15 gives floor(0.75) = 0, which becomes 1. A base of zero or less skips the
    /// scaling and goes to the helper unchanged. The helper's float result is rounded to an int.
    /// </summary>
    public int GetMaximumBirthRate(RaceType RaceType)
    {
      RaceState state = RaceType.GetData().State;
      if (state.CurrentState == RaceStatus.InternalWar)
        return 0;
      int maximumBirthRate = RaceType.GetData().MaximumBirthRate;
      if (maximumBirthRate > 0)
      {
        float compatibility = state.GetCompatibilityFor(RCIBarType.Medical, this, RCIImpact.MaximumBirthRate);
        maximumBirthRate = Mathf.FloorToInt((float) maximumBirthRate * compatibility);
        if (maximumBirthRate < 1)
          maximumBirthRate = 1;
      }
      return Mathf.RoundToInt(this.Helper_GetBirthRate(RaceType, maximumBirthRate));
    }

    public int GetMinimumBirthRate(RaceType RaceType) {
      // Logging is active only when birth/death logging is enabled and this node is the one the
      // home fleet is docked at, which limits the output to a single planet.
      bool loggingNow = Configuration.GetShouldLog(LoggingType.BirthAndDeathRates) && this == World.Instance.GetHomeFleetDockedNode();
      if (loggingNow) {
        // loggingBuffer is static and shared by every node, so it is cleared before the header is
        // written to drop text left over from other callers.
        MetaMapNode.loggingBuffer.Clear();
        MetaMapNode.loggingBuffer
          .Add("* GetMinimumBirthRate for ").Add( this.PlanetTypeData == null ? "notype" : this.PlanetTypeData.Type.ToString())
          .Add(" ").Add(this.Name).Add(" (").Add(this.Owner.Type.ToString())
          .Add(")");
      }

      RaceState state = RaceType.GetData().State;
      // Internal war returns 0 at once and skips Helper_GetBirthRate, so no later multiplier can
      // lift the rate above zero.
      if (state.CurrentState == RaceStatus.InternalWar)
      {
        if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("since InternalWar, just return zero.  Gigantic Bar Fights FTW!");
        return 0;
      }
      float minimumBirthRate = (float) RaceType.GetData().MinimumBirthRate;
      if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("result = RaceType.GetData().MinimumBirthRate = ").Add(minimumBirthRate.ToString("0.##"));
      // Only a positive base is scaled and clamped; a base of 0 reaches the helper as 0.
      if (minimumBirthRate > 0.0)
      {
        float birthMultiplier = state.GetCompatibilityFor(RCIBarType.Medical, this, RCIImpact.BirthRate_Part1);
        if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("birthMultiplier = raceData.GetCompatibilityFor( RCIBarType.Medical, this ) = ").Add(birthMultiplier.ToString("0.##"));
        minimumBirthRate *= birthMultiplier;
        if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("result *= birthMultiplier = ").Add(minimumBirthRate.ToString("0.##"));
        // The clamp stops a low compatibility from rounding the minimum away. For example, base 2
        // × 0.3 = 0.6 is raised to 1.
        if (minimumBirthRate < 1.0)
        {
          minimumBirthRate = 1f;
          if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("result = Max(1,result) = ").Add(minimumBirthRate.ToString("0.##"));
        }

      }
      // Unlike the maximum, the scaled minimum stays a float through the helper and is rounded
      // only once, at the end.
      minimumBirthRate = this.Helper_GetBirthRate(RaceType, minimumBirthRate);
      int resultAsInt = Mathf.RoundToInt(minimumBirthRate);
      if (loggingNow) {
        MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("resultAsInt = Mathf.RoundToInt( result ) = ").Add(resultAsInt);
        // The finished trace, holding both this method's lines and the helper's, is written out as
        // one entry and the buffer is emptied for the next caller.
        ZenmevelDebugging.ZenmevelDebugLog(MetaMapNode.loggingBuffer.ToString(), Verbosity.Silent);
        MetaMapNode.loggingBuffer.Clear();
      }
      return resultAsInt;
    }

    /// <summary>
    /// The additive Medical impact comes first, so every later multiplier scales it too. For
    /// example, a result of 4 plus an impact of 1 is 5; an event multiplier of 1.5 makes 7.5; the
    /// final 0.2 gives 1.5. The helper only appends to loggingBuffer and never clears or flushes
    /// it.
    /// </summary>
    private float Helper_GetBirthRate(RaceType RaceType, float result)
    {
      bool loggingNow = Configuration.GetShouldLog(LoggingType.BirthAndDeathRates) && this == World.Instance.GetHomeFleetDockedNode();

      float medicalImpact = this.GetRCIImpact(RCIBarType.Medical, RCIImpact.BirthRate_Part2);
      // Only a positive Medical impact is added; zero or negative impacts leave the result
      // unchanged.
      if (medicalImpact > 0.0)
      {
        result += medicalImpact;
        if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("result += ( this.GetRCIValue( RCIBarType.Medical ) - 20f ) / 10f = ").Add(result.ToString("0.##"));
      }

      if (this.CurrentEvent != null && this.CurrentEvent.Type.GetData().BirthRateMultiplier != 1.0)
      {
        result *= this.CurrentEvent.Type.GetData().BirthRateMultiplier;
        if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("result *= this.CurrentEvent.Type.GetData().BirthRateMultiplier = ").Add(result.ToString("0.##"));
      }
      // A disease that reduces birth rate scales the result down by the infection magnitude. For
      // example, a magnitude of 0.25 multiplies the result by 0.75.
      if (this.CurrentDisease != DiseaseType.None && this.CurrentDisease.GetData().ReducesBirthRate)
      {
        result *= 1f - this.GetInfectionMagnitude(true);
        if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("since has CurrentDisease with ReducesBirthRate, result *= 1f - this.GetPercentInfected() = ").Add(result.ToString("0.##"));
      }
      // The race's robotic flag chooses which building multiplier applies:
      // NonRoboticBirthMultiplier for organic races, RoboticAssemblyMultiplier for robotic ones.
      if (!RaceType.GetData().IsRobotic)
      {
        // The loop runs from SolarShield up to Length, so any building type ordered before
        // SolarShield in the enum is never checked.
        for (NodeBuildingType b = NodeBuildingType.SolarShield; b < NodeBuildingType.Length; ++b)
        {
          if (this.Buildings[b] > 0)
          {
            // A neutral multiplier of 1 is skipped, which avoids both the inner loop and a log
            // line.
            if (b.GetData().NonRoboticBirthMultiplier == 1.0) continue;
            // The multiplier is applied once per building, so it compounds. For example, two
            // buildings at 1.1 give a factor of 1.21.
            for (var i = 0; i < this.Buildings[b]; i++) result *= b.GetData().NonRoboticBirthMultiplier;            
            if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("since non-robotic race, and planet has ").Add(this.Buildings[b]).Add(" ").Add(b.GetData().Type.ToString()).Add(" buildings, result *= i.GetData().NonRoboticBirthMultiplier (once per building) = ").Add(result.ToString("0.##"));
          }
        }
      }
      else
      {
        for (NodeBuildingType b = NodeBuildingType.SolarShield; b < NodeBuildingType.Length; ++b)
        {
          if (this.Buildings[b] > 0)
          {
            // This robotic branch follows the same rules as the organic branch above: neutral
            // multipliers are skipped and each building compounds.
            if (b.GetData().RoboticAssemblyMultiplier == 1.0) continue;
            for (var i = 0; i < this.Buildings[b]; i++) result *= b.GetData().RoboticAssemblyMultiplier;
            if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("since non-robotic race, and planet has ").Add(this.Buildings[b]).Add(" ").Add(b.GetData().Type.ToString()).Add(" buildings, result *= i.GetData().RoboticAssemblyMultiplier (once per building) = ").Add(result.ToString("0.##"));
          }
        }
      }
      // Every researched tech with a birth multiplier other than 1 multiplies the result in turn,
      // so several techs compound.
      for (int index = 0; index < RaceType.GetData().State.ResearchedTechs.Count; ++index)
      {
        TechType techType = RaceType.GetData().State.ResearchedTechs[index];
        if (techType.GetData().BirthRateMultiplier == 1.0) continue;
        result *= techType.GetData().BirthRateMultiplier;
        if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("because race has tech ").Add(techType.GetData().Type.ToString()).Add(", result *= tech.GetData().BirthRateMultiplier = ").Add(result.ToString("0.##"));
      }
      // Any positive count of remaining doubled months doubles the rate, whatever the count is.
      if (this.BirthRateDoubledForXMonths > 0)
      {
        result *= 2f;
        if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("since this.BirthRateDoubledForXMonths > 0, result *= 2 = ").Add(result.ToString("0.##"));
      }

      // Every birth rate is scaled by 0.2 at the end, after all the other factors.
      result *= 0.2f;
      if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("result *= Configuration.META_MAP_STUFF_WE_WANTED_TO_SLOW_DOWN_MULTILPIER = ").Add(result.ToString("0.##"));
      return result;
    }

    /// <summary>
    /// Deaths scale with the inverse of compatibility, and internal war raises them tenfold instead
    /// of zeroing them as it does for births. For example, base 3 at compatibility 0.5 under war
    /// gives 3 × 2 × 10 = 60. The value is floored, raised to at least 1, passed through the helper
    /// and rounded. This method divides by the compatibility without checking its sign.
    /// </summary>
    public int GetMaximumDeathRate(RaceType RaceType)
    {
      RaceState state = RaceType.GetData().State;
      int maximumDeathRate = RaceType.GetData().MaximumDeathRate;
      if (maximumDeathRate > 0)
      {
        float deathMultiplier = 1f / state.GetCompatibilityForNonRCISpecific(this);
        if (state.CurrentState == RaceStatus.InternalWar)
          deathMultiplier *= 10f;
        maximumDeathRate = Mathf.FloorToInt((float) maximumDeathRate * deathMultiplier);
        if (maximumDeathRate < 1)
          maximumDeathRate = 1;
      }
      return Mathf.RoundToInt(this.Helper_GetDeathRate(RaceType, maximumDeathRate));
    }

    public int GetMinimumDeathRate(RaceType RaceType) {
      // The logging condition and header follow the same pattern as GetMinimumBirthRate.
      bool loggingNow = Configuration.GetShouldLog(LoggingType.BirthAndDeathRates) && this == World.Instance.GetHomeFleetDockedNode();
      if (loggingNow) {
        MetaMapNode.loggingBuffer.Clear();
        MetaMapNode.loggingBuffer
          .Add("* GetMinimumDeathRate for ").Add( this.PlanetTypeData == null ? "notype" : this.PlanetTypeData.Type.ToString())
          .Add(" ").Add(this.Name).Add(" (").Add(this.Owner.Type.ToString())
          .Add(")");
      }
      RaceState stateOfRace = RaceType.GetData().State;

      float minDeathRate = (float) RaceType.GetData().MinimumDeathRate;
      if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("result = RaceType.GetData().MinimumDeathRate = ").Add(minDeathRate.ToString("0.##"));
      // Scaling happens only for a positive base. A compatibility of zero or less leaves the base
      // unscaled and unclamped, which also avoids dividing by zero.
      if ( minDeathRate > 0.0) {

        float compatibility = stateOfRace.GetCompatibilityForNonRCISpecific(this);
        if ( compatibility > 0.0 ) {

          // The multiplier is the inverse of compatibility. For example, a compatibility of 0.25
          // gives ×4, and internal war makes it ×40.
          float deathMultiplier = 1f/compatibility;
          if (loggingNow) {
            MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("compatibility = raceData.GetCompatibilityForNonRCISpecific( this ) = ").Add(compatibility.ToString("0.##"));
            MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("multiplier = 1f / compatibility = ").Add(deathMultiplier.ToString("0.##"));
          }

          if (stateOfRace.CurrentState == RaceStatus.InternalWar) {
            deathMultiplier *= 10f;
            if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("Internal War, so multiplier *= 10f = ").Add(deathMultiplier.ToString("0.##"));
          }
          minDeathRate *= deathMultiplier;
          if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("result *= multiplier = ").Add(minDeathRate.ToString("0.##"));
         
          // The clamp keeps a well-suited race's minimum death rate at 1 or more before the helper
          // runs. For example, base 1 at compatibility 2 gives 0.5, which is raised to 1.
          if ( minDeathRate < 1.0 ) {
            minDeathRate = 1f;
            if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("result = Max(1,result) = ").Add(minDeathRate.ToString("0.##"));
          }
        }
      }
      // Like the birth minimum, the value stays a float through the helper and is rounded once at
      // the end.
      minDeathRate = this.Helper_GetDeathRate(RaceType, minDeathRate);
      int resultAsInt = Mathf.RoundToInt(minDeathRate);
      if (loggingNow) {
        MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("resultAsInt = Mathf.RoundToInt( result ) = ").Add(resultAsInt);
        ZenmevelDebugging.ZenmevelDebugLog(MetaMapNode.loggingBuffer.ToString(), Verbosity.Silent);
        MetaMapNode.loggingBuffer.Clear();
      }
      return resultAsInt;
    }

    /// <summary>
    /// Positive Medical and PublicOrder impacts are added first, then the event, disease and tech
    /// multipliers apply, then the 0.2 scaling. Unlike births, no building multipliers or month
    /// doubling apply. The helper appends to loggingBuffer but leaves flushing to its caller.
    /// </summary>
    private float Helper_GetDeathRate(RaceType RaceType, float result)
    {
      bool loggingNow = Configuration.GetShouldLog(LoggingType.BirthAndDeathRates) && this == World.Instance.GetHomeFleetDockedNode();
      // Each RCI impact is added only when positive; the same variable is reused for the
      // PublicOrder impact below.
      float rciImpact = this.GetRCIImpact(RCIBarType.Medical, RCIImpact.DeathRate);
      if (rciImpact > 0.0)
      {
        result += rciImpact;
        if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("result += this.GetRCIValue( RCIBarType.Medical ) / -10f = ").Add(result.ToString("0.##") );
      }
      rciImpact = this.GetRCIImpact(RCIBarType.PublicOrder, RCIImpact.DeathRate);
      if (rciImpact > 0.0)
      {
        result += rciImpact;
        if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("result += this.GetRCIValue( RCIBarType.PublicOrder ) / -20f = ").Add(result.ToString("0.##") );
      }
      if (this.CurrentEvent != null && this.CurrentEvent.Type.GetData().DeathRateMultiplier != 1.0)
      {
        result *= this.CurrentEvent.Type.GetData().DeathRateMultiplier;
        if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("result *= this.CurrentEvent.Type.GetData().DeathRateMultiplier = ").Add(result.ToString("0.##") );
      }
      // A disease raises deaths only when its IsForRobotic flag matches the race's IsRobotic flag,
      // so robotic diseases affect only robotic races and the rest affect only organic ones. A
      // magnitude of 0.3 gives ×1.3.
      if (this.CurrentDisease != DiseaseType.None && (this.CurrentDisease.GetData().IsForRobotic == RaceType.GetData().IsRobotic && this.CurrentDisease.GetData().IncreasesDeathRate))
      {
        result *= 1f + this.GetInfectionMagnitude(true);
        if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("since has CurrentDisease with IncreasesDeathRate, result *= 1f + this.GetPercentInfected() = ").Add(result.ToString("0.##"));
      }
      // Tech death multipliers compound in the same way as the tech birth multipliers.
      for (int index = 0; index < RaceType.GetData().State.ResearchedTechs.Count; ++index)
      {
        TechType techType = RaceType.GetData().State.ResearchedTechs[index];
        if (techType.GetData().DeathRateMultiplier == 1.0) continue;
        result *= techType.GetData().DeathRateMultiplier;
        if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("because race has tech ").Add(techType.GetData().Type.ToString()).Add(", result *= tech.GetData().DeathRateMultiplier = ").Add(result.ToString("0.##") );
      }
      // Every death rate is scaled by 0.2 at the end, matching the birth helper.
      result *= 0.2f;
      if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("result *= Configuration.META_MAP_STUFF_WE_WANTED_TO_SLOW_DOWN_MULTILPIER = ").Add(result.ToString("0.##") );
      return result;
    }

    /// <summary>
    /// Per-step simulation for a dockable planet or outpost. Ownership fixes come first, so every
    /// later step sees the corrected owner. Buildings finished in this step set
    /// anyBuildingCompleted, which triggers one race-wide recalculation at the end rather than one
    /// per building.
    /// </summary>
    public void DoNodeStepLogic_PlanetsAndOutposts(float effectiveDeltaTime, bool IsFirstLoop)
    {
      // A player-owned node left with no owner race is given the Acutian race, so the steps below
      // never see a RaceType.None owner on a player world.
      if (this.GetIsPlayerOwned(true) && this.Owner.Type == RaceType.None) this.Owner = RaceType.Acutian.GetData();
      // In Betrayal mode the base-ownership flag is turned into real ownership by the player race
      // once; clearing the flag stops the change from repeating on later steps.
      if (World.Instance.GameMode == GameModeType.Betrayal_EXP1 && this.BaseIsPlayerOwned) {
        this.Owner = World.Instance.PlayerRace.GetData();
        this.BaseIsPlayerOwned = false;
      }
      // Nodes that are not dockable, and market-dockable nodes, stop here after the ownership
      // fixes. They get no construction, event, decoration or reserve processing.
      if (!this.TypeData.IsDockableNode)
        return;
      if (this.TypeData.IsMarketDockable)
        return;
      bool anyBuildingCompleted = false;
#region Armada Improvement
      // An unowned destroyed planet takes the owner of the nearest owned planet. Because the
      // comparison is strict, the first planet found wins a tie. If no planet is owned, nothing
      // changes.
      if ( this.TypeData.IsDestroyedPlanet && this.Owner.Type == RaceType.None ) {
        MetaMapNode bestPlanet = null;
        // The -1 start value is never compared on its own, because the bestPlanet == null check
        // admits the first candidate.
        int bestDistance = -1;
        World.Instance.DoForPlanets(delegate (MetaMapNode planet) {
          if (planet.Owner.Type == RaceType.None)
            return;
          int distance = this.GetDistanceTo(planet, true);
          if (bestPlanet == null || distance < bestDistance) {
            bestPlanet = planet;
            bestDistance = distance;
           
          }
        });
        if (bestPlanet != null )
          this.SwitchOwnerTo( bestPlanet.Owner.Type );
      }
      float defenseShipConstructionMultiplier = this.GetDefenseShipConstructionMultiplier(false);
      // Armada work runs only for a positive defense multiplier, a spacefaring owner, and a node
      // that may be reinforced.
      if ( defenseShipConstructionMultiplier > 0.0 && this.Owner.State.IsSpacefaring && this.GetMayBeReinforced(false) ) {
        double durationOfCycleMultiplier2 = effectiveDeltaTime;
        durationOfCycleMultiplier2 *= defenseShipConstructionMultiplier;
        // Dividing the budget share by 0.2 makes a 20% allocation neutral. For example, a delta of
        // 0.5 × a defense multiplier of 1.2 × (0.3 / 0.2) gives 0.9 months of improvement
        // progress.
        double multiplier = durationOfCycleMultiplier2 * ( GetEffectiveBudgetPercentage( PlanetaryBudgetCategory.ArmadaImprovement ) / 0.2f );
        if ( multiplier > 0.0 ) {
          // The countdown only runs while time remains, and crossing zero triggers one
          // improvement. Any overshoot below zero is dropped when the timer resets.
          if ( this.ArmadaImprovementMonthsRemaining > 0.0 ) {
            this.ArmadaImprovementMonthsRemaining -= (float) multiplier;
            if ( this.ArmadaImprovementMonthsRemaining <= 0.0 ) {
              this.DoArmadaImprovement();
            }
          }
          // A finished cycle, or a timer that never started, restarts at 50 months, and the total
          // is recorded to match.
          if (this.ArmadaImprovementMonthsRemaining <= 0.0) {
            this.ArmadaImprovementMonthsRemaining = 50f;
            this.ArmadaImprovementMonthsTotalMonthsRequired = this.ArmadaImprovementMonthsRemaining;
          }
          // The cap keeps any larger stored value within the 50-month cycle.
          if (this.ArmadaImprovementMonthsRemaining > 50.0) this.ArmadaImprovementMonthsRemaining = 50f;
        }
        // This log follows the node under the mouse, not the home fleet node used by the other
        // logs.
        bool loggingNow = Game.Instance.MetaMapNodeBeingHoveredOver_DockableOnly == this && Configuration.GetShouldLog(LoggingType.ArmadaConstruction);
        if (loggingNow) {
          MetaMapNode.loggingBuffer.Clear();
          MetaMapNode.loggingBuffer.Add("Regular-Economy Armada Construction for ").Add(this.Name);
        }
        // Construction shares the time and defense factor with improvement but uses its own budget
        // share, so the two timers advance at independent rates.
        double armadaConstructionMultiplier = durationOfCycleMultiplier2 * ( GetEffectiveBudgetPercentage( PlanetaryBudgetCategory.ArmadaConstruction ) / 0.2f );
        if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("multiplier *= ( this.GetEffectiveBudgetPercentage( PlanetaryBudgetCategory.ArmadaConstruction ) / 0.2f ) = ").Add(armadaConstructionMultiplier.ToString());
        if ( armadaConstructionMultiplier > 0.0 ) {
          // A timer at zero skips the countdown and is restarted below without producing anything.
          if (this.ArmadaConstructionMonthsRemaining > 0.0 ) {
            if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("for reference, original ArmadaConstructionMonthsTotalMonthsRequired: ").Add(this.ArmadaConstructionMonthsRemaining.ToString());
            // The construction countdown subtracts armadaConstructionMultiplier directly, since it
            // already includes effectiveDeltaTime, so progress scales linearly with the step
            // length. Example: a step of 2 at multiplier 1 removes 2 months.
            this.ArmadaConstructionMonthsRemaining -= (float) armadaConstructionMultiplier;
            if ( this.ArmadaConstructionMonthsRemaining <= 0.0 ) {
              // When the race is at its armada limit, a completed construction cycle becomes an
              // improvement instead, so the progress is not lost. A new armada also flags fleet
              // priorities for recalculation.
              bool mayBuildMoreArmadas = this.Owner.State.GetMayBuildMoreArmadas();
              if(mayBuildMoreArmadas)
              {
                this.AddDefenseArmada(this.Owner.State.CreateNewRaceArmada());
                this.Owner.State.WantsFleetPriorityRecalculation = true;
              } else 
              {
                this.DoArmadaImprovement();
              }                  
            }
          }
          // The cycle restarts at 225 months, and the total is reset to match.
          if ( this.ArmadaConstructionMonthsRemaining <= 0.0 ) {
            this.ArmadaConstructionMonthsRemaining = 225f;
            this.ArmadaConstructionMonthsTotalMonthsRequired = this.ArmadaConstructionMonthsRemaining;
          }
          // The cap keeps the remaining time within one 225-month cycle.
          if (this.ArmadaConstructionMonthsRemaining > 225.0) this.ArmadaConstructionMonthsRemaining = 225f;
        }
        if (loggingNow) {
          ZenmevelDebugging.ZenmevelDebugLog(MetaMapNode.loggingBuffer.ToString());
          MetaMapNode.loggingBuffer.Clear();
        }
      }
#endregion

      // Building construction runs only on major dockable nodes; armadas are handled above for
      // every dockable node that qualifies.
      if (this.TypeData.IsMajorDockableNode)
      {
        bool loggingNow = Configuration.GetShouldLog(LoggingType.BuildingConstruction) && this == World.Instance.GetHomeFleetDockedNode();
        if (loggingNow) {
          MetaMapNode.loggingBuffer.Clear();
          MetaMapNode.loggingBuffer.Add("Regular-Economy Building Construction for ").Add(this.Name);
        }

        // A project that is no longer valid is cancelled before any progress is applied, so it can
        // never complete.
        bool normalProjectInvalid = this.NormalConstructionProjectType != NodeBuildingType.None && !this.NormalConstructionProjectType.GetData().GetIsValidFor(this, true, false);
        if (normalProjectInvalid)
        {
          if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("cancelling now-invalid normal-project construction of ").Add(this.NormalConstructionProjectType.ToString());
          this.NormalConstructionProjectType = NodeBuildingType.None;
          this.NormalConstructionProjectMonthsRemaining = 0.0f;
        }
        // Progress is counted in months. For example, a step lasting one solar month, a
        // construction multiplier of 1.5 and a 20% budget share give 1 × 1.5 × 1 = 1.5 months.
        double constructionMultiplier = (double) effectiveDeltaTime / Configuration.SECONDS_PER_SOLAR_MONTH;
        if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("multiplier = effectiveDeltaTime / Configuration.SECONDS_PER_SOLAR_MONTH = ").Add(constructionMultiplier.ToString());
        constructionMultiplier *= this.GetBuildingConstructionMultiplier(false);
        if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("multiplier *= this.Owner.State.GetQuarterCompatibilityFor( RCIBarType.Economic, this ) = ").Add(constructionMultiplier.ToString());
        constructionMultiplier *= this.GetEffectiveBudgetPercentage(PlanetaryBudgetCategory.BuildingConstruction) / 0.2f;
        if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("multiplier *= ( this.GetEffectiveBudgetPercentage( PlanetaryBudgetCategory.BuildingConstruction ) / 0.2f ) = ").Add(constructionMultiplier.ToString());
        if (constructionMultiplier > 0.0)
        {
          // A building is added only if the type is still set. The checked addition throws on
          // overflow rather than wrapping.
          if (this.NormalConstructionProjectMonthsRemaining > 0.0)
          {
            this.NormalConstructionProjectMonthsRemaining -= (float) constructionMultiplier;
            if (this.NormalConstructionProjectMonthsRemaining <= 0.0 && this.NormalConstructionProjectType != NodeBuildingType.None)
            {
              ZenmevelEnumIndexedArray_NodeBuildingType<int> buildings = this.Buildings;
              NodeBuildingType normalConstructionProjectType = this.NormalConstructionProjectType;
              buildings[normalConstructionProjectType] = checked (buildings[normalConstructionProjectType] + 1);
              anyBuildingCompleted = true;
            }
            // A finished project is cleared but no new one is chosen here, so the normal slot
            // stays empty until something else assigns a project.
            if (this.NormalConstructionProjectMonthsRemaining <= 0.0)
            {
              this.NormalConstructionProjectType = NodeBuildingType.None;
              this.NormalConstructionProjectMonthsRemaining = 0.0f;
            }
          }
        }
        // The extra project goes through the same validity check, but its cancellation goes
        // through ClearExtraConstructionProject, which also zeroes the total.
        bool extraProjectInvalid = this.ExtraConstructionProjectType != NodeBuildingType.None && !this.ExtraConstructionProjectType.GetData().GetIsValidFor( this, true, false);
        if (extraProjectInvalid)
        {
          if (loggingNow) MetaMapNode.loggingBuffer.Add(Environment.NewLine).Add("cancelling now-invalid extra-project construction of ").Add(this.ExtraConstructionProjectType.ToString());
          this.ClearExtraConstructionProject();
        }
        // The extra project uses the same multiplier, so both projects progress in parallel at the
        // full rate.
        if (constructionMultiplier > 0.0)
        {
          if ( this.ExtraConstructionProjectMonthsRemaining > 0.0) {

            this.ExtraConstructionProjectMonthsRemaining -= (float) constructionMultiplier;
            // At completion the extra project rechecks validity instead of checking for None, so a
            // building is added only if it is still valid at that moment.
            if (this.ExtraConstructionProjectMonthsRemaining <= 0.0 && this.ExtraConstructionProjectType.GetData().GetIsValidFor(this, true, false))
            {
              ZenmevelEnumIndexedArray_NodeBuildingType<int> buildings = this.Buildings;
              NodeBuildingType projectType = this.ExtraConstructionProjectType;
              buildings[projectType] = checked(buildings[projectType] + 1);
              anyBuildingCompleted = true;
            }
          }
          // This also runs when no extra project is active; clearing an empty slot is harmless.
          if ( this.ExtraConstructionProjectMonthsRemaining <= 0.0 ) {
            this.ClearExtraConstructionProject();
          }
        }
        // The buffer is not cleared after this flush; the next logging block clears it before
        // writing.
        if (loggingNow)
          ZenmevelDebugging.ZenmevelDebugLog(MetaMapNode.loggingBuffer.ToString(), Verbosity.Silent);
        if (this.Owner.Type == RaceType.Acutian)
        {
          // The Acutian industry rate omits the budget-share factor, so budget settings do not
          // affect these queues.
          double acutianConstructionMultiplier = (double) effectiveDeltaTime / Configuration.SECONDS_PER_SOLAR_MONTH * this.GetBuildingConstructionMultiplier(false);
          if (acutianConstructionMultiplier > 0.0)
          {
            if (this.NormalAcutianIndustrialBuildingMonthsRemaining > 0.0)
            {
              this.NormalAcutianIndustrialBuildingMonthsRemaining -= (float) acutianConstructionMultiplier;
              if (this.NormalAcutianIndustrialBuildingMonthsRemaining <= 0.0)
              {
                ZenmevelEnumIndexedArray_NodeBuildingType<int> buildings = this.Buildings;
                NodeBuildingType industrialBuildingUnderConstruction = this.NormalAcutianIndustrialBuildingUnderConstruction;
                buildings[industrialBuildingUnderConstruction] = checked(buildings[industrialBuildingUnderConstruction] + 1);
                anyBuildingCompleted = true;
              }
            }
            // When the normal Acutian slot finishes or is idle, the next building is chosen. Its
            // duration is (1 + industry value / 3) / 0.05. For example, a value of 0 gives 20
            // months and a value of 3 gives 40.
            if (this.NormalAcutianIndustrialBuildingMonthsRemaining <= 0.0)
            {
              this.NormalAcutianIndustrialBuildingUnderConstruction = this.GetAcutianIndustryBuildingToBuild();
              // If the choice returns None, the remaining time stays at zero or below, so a new
              // pick is attempted on every step.
              if (this.NormalAcutianIndustrialBuildingUnderConstruction != NodeBuildingType.None)
              {
                this.NormalAcutianIndustrialBuildingMonthsRemaining = (1f + this.GetAcutianIndustryValue(this.NormalAcutianIndustrialBuildingUnderConstruction.GetData().RelatedAcutianIndustry) / 3f) / 0.05f;
                this.NormalAcutianIndustrialBuildingTotalMonthsRequired = this.NormalAcutianIndustrialBuildingMonthsRemaining;
              }
            }
            // The extra Acutian slot only counts down and completes; when it runs out it is reset
            // to None and not refilled here.
            if (this.ExtraAcutianIndustrialBuildingMonthsRemaining > 0.0)
            {
              this.ExtraAcutianIndustrialBuildingMonthsRemaining -= (float) acutianConstructionMultiplier;
              if (this.ExtraAcutianIndustrialBuildingMonthsRemaining <= 0.0)
              {
                ZenmevelEnumIndexedArray_NodeBuildingType<int> buildings = this.Buildings;
                NodeBuildingType industrialBuildingUnderConstruction = this.ExtraAcutianIndustrialBuildingUnderConstruction;
                buildings[industrialBuildingUnderConstruction] = checked(buildings[industrialBuildingUnderConstruction] + 1);
                anyBuildingCompleted = true;
              }
            }
            if (this.ExtraAcutianIndustrialBuildingMonthsRemaining <= 0.0)
              this.ExtraAcutianIndustrialBuildingUnderConstruction = NodeBuildingType.None;
          }
        }
      }
      // The shared World counter falls by 200 per unit of time. Because this code runs in each
      // qualifying node's step, it is reduced once per such node. When it reaches zero, a pending
      // pause stops the simulation and the request is cleared.
      if (World.Instance.AnimatingMetamapMovement_DistanceRemaining > 0.0)
      {
        World.Instance.AnimatingMetamapMovement_DistanceRemaining -= effectiveDeltaTime * 200f;
        if (World.Instance.AnimatingMetamapMovement_DistanceRemaining <= 0.0)
        {
          if (World.Instance.PauseAfterAnimationOfPlayerMovement) World.Instance.SimulationSpeedSetByPlayer = 0.0f;
          World.Instance.PauseAfterAnimationOfPlayerMovement = false;
        }
      }
      // When the event's step logic returns true, the event ends during this step.
      if (this.CurrentEvent != null && this.CurrentEvent.Type.GetData().DoEventStepLogic(this))
        this.EndCurrentEvent(false);
      // Decorations advance only when IsFirstLoop is true, so calls with it false move the
      // simulation forward without moving these visuals.
      if (IsFirstLoop)
      {
        // Satellites are animated with different parameters from the node's own and allied armadas
        // below.
        for (int index = 0; index < this.SatelliteDecorations.Count; ++index)
          this.SatelliteDecorations[index].DoDecorationStep(effectiveDeltaTime, 20f, 0.5235988f * 2f, true);
        for (int index = 0; index < this.DefenseArmadas.Count; ++index)
          this.DefenseArmadas[index].Decoration.DoDecorationStep(effectiveDeltaTime, 30f, 1.57079637f, true);
        for (int index = 0; index < this.CurrentlyDefendedByAllies_Armadas.Count; ++index)
          this.CurrentlyDefendedByAllies_Armadas[index].Decoration.DoDecorationStep(effectiveDeltaTime, 30f, 1.57079637f, true);
      }
      // Spacefaring owners regain emergency reserve squadrons at 1 per 5 units of time, up to 25.
      // For example, a delta of 2 adds 0.4.
      if (Owner.State.IsSpacefaring) {
                float refillRate = 1f;

                EmergencyReserveSquadrons += refillRate * effectiveDeltaTime / 5f;
                if (EmergencyReserveSquadrons > 25f)
                        EmergencyReserveSquadrons = 25f;
      }
      // The race-wide recalculation runs at most once per step, and only when one of the queues
      // above finished a building.
      if (!anyBuildingCompleted)
        return;
      this.Owner.State.RecalculatePreCyclePerCycleStuff();
      this.Owner.State.RecalculateHullAndShieldMultipliers();
    }
 

    /// <summary>
    /// All three extra-project fields are reset together so no stale total or time is left behind;
    /// both cancellation and completion use this.
    /// </summary>
    private void ClearExtraConstructionProject()
    {
      this.ExtraConstructionProjectType = NodeBuildingType.None;
      this.ExtraConstructionProjectMonthsRemaining = 0.0f;
      this.ExtraConstructionProjectTotalMonthsRequired = 0.0f;
    }

    /// <summary>
    /// Picks a random buildable type; if the result is None, the remaining and total times are left
    /// unchanged. The duration is MonthsToBuild_AI / 0.05. For example, 3 gives 60 months.
    /// </summary>
    private void PickNewNormalConstructionProject()
    {
      this.NormalConstructionProjectType = this.GetRandomBuildableBuilding(true);
      if (this.NormalConstructionProjectType == NodeBuildingType.None)
        return;
      this.NormalConstructionProjectMonthsRemaining = this.NormalConstructionProjectType.GetData().MonthsToBuild_AI / 0.05f;
      this.NormalConstructionProjectTotalMonthsRequired = this.NormalConstructionProjectMonthsRemaining;
    }

    /// <summary>
    /// The blocks are checked in order and the first one that matches sets the reason, so only one
    /// reason is recorded. When WriteString is false, the stored reason is left unchanged. The
    /// result is false only when none of the three blocks applies.
    /// </summary>
    public bool GetIsDefenseShipProductionCompletelyBlocked(bool WriteString)
    {
        if (AllShipProductionShutDownForXMonths > 0)
        {
            // The remaining shutdown months are formatted into the localized message.
            if (WriteString) IsDefenseShipProductionCompletelyBlockedReason = String.Format(Language.Current.GetValue("DefenseShipBlocked_AllShipProductionShutDownForXMonths"), AllShipProductionShutDownForXMonths);
            return true;
        }
        if (!this.Owner.State.IsSpacefaring)
        {
          if (WriteString) IsDefenseShipProductionCompletelyBlockedReason = Language.Current.GetValue("DefenseShipBlocked_NotYetSpacefaring");
          return true;
        }
        if (this.GetCountOfActiveModifiersOfType(MetagameModifierType.ShutDownAllFunctions) > 0)
        {
            if (WriteString) IsDefenseShipProductionCompletelyBlockedReason = Language.Current.GetValue("DefenseShipBlocked_ShutDownAllFunctions");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Combines the world manufacturing multiplier for the owner's techs and race with the Economic
    /// RCI impact. For example, 1.25 × 0.8 gives 1.0.
    /// </summary>
    public float GetBuildingConstructionMultiplier(bool WriteString)
    {
      // The parts text is reset first, so with WriteString true it describes only this call. It
      // reads World's ManufacturingMultiplierParts right after the call that was asked to write
      // that text.
      if ( WriteString ) this.BuildingConstructionMultiplierParts = "";
      float multiplier = World.Instance.GetManufacturingMultiplier(this.Owner.State.ResearchedTechs, this.Owner.Type, WriteString);
      if (WriteString) this.BuildingConstructionMultiplierParts += World.Instance.ManufacturingMultiplierParts;
      float rci = this.GetRCIImpact(RCIBarType.Economic, RCIImpact.BuildingConstruction);
      multiplier *= rci;
      // The RCI factor is added as a new line in the localized breakdown, formatted with up to two
      // decimals.
      if (WriteString) this.BuildingConstructionMultiplierParts = this.BuildingConstructionMultiplierParts + "\n" + string.Format(Language.Current.GetValue("ConstructionMultiplier_EconomyAndRacialCompatibility"), rci.ToString("#,##0.##"));
      return multiplier;
    }
}
