/*
 * Converts one of this node's RCI bar values into a number that some game rule uses, plus a tag
 * saying how that number should be applied. GetRCIImpact reads the stored value of the requested
 * bar once. It then picks a formula by the RCIImpact kind and, for EventLikelihood, by the related
 * NodeEventType; most formulas give zero or a neutral 1 unless the bar passed in is the one that
 * rule reads. The out RCIImpactResult tells the caller whether to read the return as None, a
 * Boolean flag (1 or 0), an Additive amount or a Multiplicative factor. An enabled world conduct
 * can switch the whole computation off, and a few cases also read the owner's smuggler multiplier,
 * the owner state's compatibility, or the shared RCI range table.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public partial class MetaMapNode {
        /// <summary>
        /// Callers ask once per bar, so the same Impact may be queried for each RCIBarType and the
        /// results combined. A bar that a rule does not read usually gives 0 for Additive or
        /// Boolean kinds and 1 for Multiplicative kinds, so combining the results leaves them
        /// neutral. Every path assigns ImpactResult before returning, and the default case throws,
        /// which keeps the out parameter definitely assigned.
        /// </summary>
        public float GetRCIImpact(RCIBarType Bar, RCIImpact Impact, NodeEventType RelatedEventType, out RCIImpactResult ImpactResult)
        {
		// Multiplier is the only value returned. It is a float even where the formula rounds to an
		// int with Mathf.CeilToInt or Mathf.RoundToInt.
		float BarValue, Multiplier;
		// ceilResult collects the two-part rounded sums used by the crash-style events.
		// StepsAwayBy2Optimal is used only by MassInsanityHitsThePlanet.
		int ceilResult, StepsAwayBy2Optimal;
		// This check runs before the bar is read. With this conduct enabled, every impact kind,
		// including the literal display values, returns 0 tagged None.
		if (World.Instance.EnabledConducts.Contains(ConductType.DisableRCICompletely)) {
                        ImpactResult = RCIImpactResult.None;
                        return 0f;
                }
		// The bar value is read once here, and every case below works from this copy.
		BarValue = this.doNotDirectlyReference_RCIValues[Bar];
		switch (Impact) {
		// Literal-value kinds return the raw bar value untouched, for example a bar at 120 returns
		// 120. They are tagged None, so they are meant for display or eligibility tests rather
		// than for scaling anything.
		case RCIImpact.DisplayOnly_LiteralValue:
		case RCIImpact.QuestEligibilityOnly_LiteralValue:
		case RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue:
			ImpactResult = RCIImpactResult.None;
			Multiplier = BarValue;
			break;
		// Compatibility-value kinds map the bar value to its range bucket through
		// RCIRangeTypeData.GetRangeFor and return that range's EffectivenessMultiplier. They are
		// tagged None as well.
		case RCIImpact.DisplayOnly_CompatibilityValue:
		case RCIImpact.TooNicheToCareAboutIndividuallyReporting_CompatibilityValue:
			ImpactResult = RCIImpactResult.None;
			Multiplier = RCIRangeTypeExtensionMethods.GetData(RCIRangeTypeData.GetRangeFor(BarValue)).EffectivenessMultiplier;
			break;
		// Boolean cap that looks only at the PublicOrder bar. A PublicOrder value below 500 gives
		// 1 and a value of 500 or more gives 0. Every other bar gives 1, so only PublicOrder can
		// turn the flag off.
		case RCIImpact.RedrashPublicOrderCap:
			ImpactResult = RCIImpactResult.Boolean;
			if (Bar == RCIBarType.PublicOrder) {
				if (BarValue < 500f) {
					Multiplier = 1f;
				} else {
					Multiplier = 0f;
				}
			} else {
				Multiplier = 1f;
			}
			break;
		// Each event case below starts as Additive and returns a likelihood amount from the one
		// bar (or few bars) that event reads. Many cases switch the tag to Boolean with a 0 when
		// the bar is on the side that should rule the event out. Others leave it Additive with 0,
		// which contributes nothing without acting as a flag.
		case RCIImpact.EventLikelihood:
			switch (RelatedEventType) {
                	// PublicOrder at -100 or above is tagged Boolean 0. Below that the amount is
                	// ceil(-0.1 × value), so -105 gives ceil(10.5) = 11 and -250 gives 25.
                	case NodeEventType.SoldiersStrike:
		        	ImpactResult = RCIImpactResult.Additive;
	                	if (Bar == RCIBarType.PublicOrder) {
                                        if (BarValue >= -100f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(-0.1f * BarValue);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Only PublicOrder below -300 counts, as ceil(-0.5 × value); -301 gives
	                // ceil(150.5) = 151. At -300 or above the result stays Additive with 0, not
	                // Boolean.
	                case NodeEventType.SplinterFactionsAttacking:
		        	ImpactResult = RCIImpactResult.Additive;
	                	if (Bar == RCIBarType.PublicOrder) {
                                        if (BarValue >= -300f) {
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(-0.5f * BarValue);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Same shape as the splinter case but with a deeper threshold of -500;
	                // PublicOrder at -600 gives 300.
	                case NodeEventType.CitizensTurnAgainstSoldiers:
		        	ImpactResult = RCIImpactResult.Additive;
	                	if (Bar == RCIBarType.PublicOrder) {
                                        if (BarValue >= -500f) {
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(-0.5f * BarValue);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Reads the Economic bar with the same -500 threshold and 0.5 factor, so
	                // Economic at -700 gives 350.
	                case NodeEventType.Coup:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Economic) {
                                        if (BarValue >= -500f) {
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(-0.5f * BarValue);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Reads the Medical bar with a -1000 threshold and a 0.25 factor; -1200 gives
	                // 300.
	                case NodeEventType.WorkersTurnAgainstTheQueen:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Medical) {
                                        if (BarValue >= -1000f) {
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(-0.25f * BarValue);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Same threshold and factor as the previous case but on the Economic bar;
	                // Economic at -1100 gives 275.
	                case NodeEventType.SoldierInfightingBrawl:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Economic) {
                                        if (BarValue >= -1000f) {
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(-0.25f * BarValue);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Economic above 25 gives ceil(0.2 × (value - 25)); 80 gives 11 and 26 gives
	                // ceil(0.2) = 1. At 25 or below the result is Boolean 0.
	                case NodeEventType.StockMarketBoom:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Economic) {
                                        if (BarValue <= 25f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(0.2f * (BarValue - 25f));
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Economic at 50 or above is Boolean 0. Below 50 the amount is ceil(0.2 × (50
	                // - value)), and a negative value adds a second term ceil(-0.25 × value). So
	                // 30 gives 4, and -40 gives 18 + 10 = 28.
	                case NodeEventType.StockMarketCrash:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Economic) {
                                        if (BarValue >= 50f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else {
                                                // The first term grows linearly as the bar falls
                                                // below 50. The extra term at the next step applies
                                                // only once the bar is negative, which steepens the
                                                // rise.
                                                ceilResult = Mathf.CeilToInt(0.2f * (50f - BarValue));
                                                if (BarValue < 0f) {
                                                        ceilResult += Mathf.CeilToInt(-0.25f * BarValue);
                                                }
                                                Multiplier = ceilResult;
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Same shape as the stock market boom but at half the slope; Economic at 65
	                // gives ceil(0.1 × 40) = 4.
	                case NodeEventType.AgroSharesBoom:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Economic) {
                                        if (BarValue <= 25f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(0.1f * (BarValue - 25f));
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Uses the same two-term formula and thresholds as the stock market crash, so
	                // Economic at -40 also gives 28 here.
	                case NodeEventType.AgroSharesCrash:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Economic) {
                                        if (BarValue >= 50f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else {
                                                ceilResult = Mathf.CeilToInt(0.2f * (50f - BarValue));
                                                if (BarValue < 0f) {
                                                        ceilResult += Mathf.CeilToInt(-0.25f * BarValue);
                                                }
                                                Multiplier = ceilResult;
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Boom shape with a 0.083 factor; Economic at 85 gives ceil(0.083 × 60) =
	                // ceil(4.98) = 5.
	                case NodeEventType.CasinoProfiteeringBoom:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Economic) {
                                        if (BarValue <= 25f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(0.083f * (BarValue - 25f));
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Again the crash formula: Economic at 10 gives ceil(0.2 × 40) = 8, with no
	                // second term because the value is not negative.
	                case NodeEventType.BacklashAgainstCasinos:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Economic) {
                                        if (BarValue >= 50f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else {
                                                ceilResult = Mathf.CeilToInt(0.2f * (50f - BarValue));
                                                if (BarValue < 0f) {
                                                        ceilResult += Mathf.CeilToInt(-0.25f * BarValue);
                                                }
                                                Multiplier = ceilResult;
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Only a negative Economic value counts, as ceil(-0.05 × value); -90 gives
	                // ceil(4.5) = 5. At zero or above the result is Boolean 0.
	                case NodeEventType.LargeScaleBankingFailure:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Economic) {
                                        if (BarValue >= 0f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(-0.05f * BarValue);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // The amount is measured from -25, so Economic at -75 gives ceil(-0.2 × -50) =
	                // 10. At -25 or above the result is Boolean 0.
	                case NodeEventType.BlueCollarWorkersWidespreadStrike:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Economic) {
                                        if (BarValue >= -25f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(-0.2f * (BarValue + 25f));
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Economic and Environmental use the same formula when negative, so -45 gives
	                // 5 for either bar. They differ at zero or above: Economic stays Additive 0,
	                // while Environmental becomes Boolean 0.
	                case NodeEventType.PlagueOfLocusts:
                                ImpactResult = RCIImpactResult.Additive;
                                switch (Bar) {
                                case RCIBarType.Economic:
                                        if (BarValue >= 0f) {
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(-0.1f * BarValue);
                                        }
                                        break;
                                case RCIBarType.Environmental:
                                        if (BarValue >= 0f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(-0.1f * BarValue);
                                        }
                                        break;
                                default:
                                        Multiplier = 0f;
                                        break;
                                }
		                break;
	                // Economic, Environmental and PublicOrder each count above 200 with ceil(0.3 ×
	                // value), so 300 gives 90. Each of them at 200 or below gives Boolean 0.
	                case NodeEventType.PlanetBecomesRecognizedAsTourismHotSpot:
                                ImpactResult = RCIImpactResult.Additive;
                                switch (Bar) {
                                case RCIBarType.Economic:
                                case RCIBarType.Environmental:
                                case RCIBarType.PublicOrder:
                                        if (BarValue <= 200f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(0.3f * BarValue);
                                        }
                                        break;
                                default:
                                        Multiplier = 0f;
                                        break;
                                }
		                break;
	                // Every path here returns 0. Economic or PublicOrder at -25 or below changes
	                // only the tag, to Boolean; everything else stays Additive.
	                case NodeEventType.HousingBoom:
                                ImpactResult = RCIImpactResult.Additive;
                                switch (Bar) {
                                case RCIBarType.Economic:
                                case RCIBarType.PublicOrder:
                                        if (BarValue <= -25f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = 0f;
                                        }
                                        break;
                                default:
                                        Multiplier = 0f;
                                        break;
                                }
		                break;
	                // Economic and PublicOrder follow the housing-boom rule. Medical above 0 gives
	                // ceil(0.2 × value), so 42 gives ceil(8.4) = 9, and Medical at 0 or below is
	                // Boolean 0.
	                case NodeEventType.BabyBoom:
                                ImpactResult = RCIImpactResult.Additive;
                                switch (Bar) {
                                case RCIBarType.Economic:
                                case RCIBarType.PublicOrder:
                                        if (BarValue <= -25f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = 0f;
                                        }
                                        break;
                                case RCIBarType.Medical:
                                        if (BarValue <= 0f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(0.2f * BarValue);
                                        }
                                        break;
                                default:
                                        Multiplier = 0f;
                                        break;
                                }
		                break;
	                // Medical below 0 gives ceil(-0.1 × value); -35 gives 4. Zero or above stays
	                // Additive 0.
	                case NodeEventType.SuddenDropInBirthRate:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Medical) {
                                        if (BarValue >= 0f) {
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(-0.1f * BarValue);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Same rule as the birth-rate drop, on the Medical bar.
	                case NodeEventType.GlobalFactoryMalfunction:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Medical) {
                                        if (BarValue >= 0f) {
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(-0.1f * BarValue);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Environmental below -200 gives ceil(-0.4 × value); -250 gives 100.
	                case NodeEventType.NuclearPlantAccident:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Environmental) {
                                        if (BarValue >= -200f) {
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(-0.4f * BarValue);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // For Medical, Environmental or PublicOrder, a value below -100 is Boolean 0.
	                // Otherwise the amount is ceil(-0.05 × value), so -60 gives 3 and 0 gives 0.
	                case NodeEventType.BiologicalWeaponTestGoneWrong:
                                ImpactResult = RCIImpactResult.Additive;
                                switch (Bar) {
                                case RCIBarType.Medical:
                                case RCIBarType.Environmental:
                                case RCIBarType.PublicOrder:
                                        if (BarValue < -100f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(-0.05f * BarValue);
                                        }
                                        break;
                                default:
                                        Multiplier = 0f;
                                        break;
                                }
		                break;
	                // Economic at 50 or above is Boolean 0, and below 0 it gives ceil(-0.034 ×
	                // value), so -100 gives ceil(3.4) = 4. Between 0 and 50 it stays Additive 0.
	                // PublicOrder counts only when negative, as ceil(-0.1 × value).
	                case NodeEventType.RevoltAgainstTheAristocracy:
                                ImpactResult = RCIImpactResult.Additive;
                                switch (Bar) {
                                case RCIBarType.Economic:
                                        if (BarValue >= 50f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else if (BarValue < 0f) {
                                                Multiplier = Mathf.CeilToInt(-0.034f * BarValue);
                                        } else {
                                                Multiplier = 0f;
                                        }
                                        break;
                                case RCIBarType.PublicOrder:
                                        if (BarValue < 0f) {
                                                Multiplier = Mathf.CeilToInt(-0.1f * BarValue);
                                        } else {
                                                Multiplier = 0f;
                                        }
                                        break;
                                default:
                                        Multiplier = 0f;
                                        break;
                                }
		                break;
	                // For Economic or Environmental, zero or above is Boolean 0. Only values below
	                // -200 add ceil(-0.2 × value), so -250 gives 50. The band from -200 to 0 stays
	                // Additive 0.
	                case NodeEventType.FarmersMassSuicide:
                                ImpactResult = RCIImpactResult.Additive;
                                switch (Bar) {
                                case RCIBarType.Economic:
                                case RCIBarType.Environmental:
                                        if (BarValue >= 0f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else if (BarValue < -200f) {
                                                Multiplier = Mathf.CeilToInt(-0.2f * BarValue);
                                        } else {
                                                Multiplier = 0f;
                                        }
                                        break;
                                default:
                                        Multiplier = 0f;
                                        break;
                                }
		                break;
	                // Each bar has its own threshold. Economic needs to be below -800, with a 0.1
	                // factor, so -900 gives 90. Environmental needs to be below -200, with a 0.4
	                // factor, so -250 gives 100.
	                case NodeEventType.PeltianFarmersMassSuicide:
                                ImpactResult = RCIImpactResult.Additive;
                                switch (Bar) {
                                case RCIBarType.Economic:
                                        if (BarValue >= 0f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else if (BarValue < -800f) {
                                                Multiplier = Mathf.CeilToInt(-0.1f * BarValue);
                                        } else {
                                                Multiplier = 0f;
                                        }
                                        break;
                                case RCIBarType.Environmental:
                                        if (BarValue >= 0f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else if (BarValue < -200f) {
                                                Multiplier = Mathf.CeilToInt(-0.4f * BarValue);
                                        } else {
                                                Multiplier = 0f;
                                        }
                                        break;
                                default:
                                        Multiplier = 0f;
                                        break;
                                }
		                break;
	                // Medical below 0 gives ceil(-0.2 × value); -12 gives ceil(2.4) = 3.
	                case NodeEventType.RepairPartsShortage:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Medical) {
                                        if (BarValue >= 0f) {
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(-0.2f * BarValue);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Same 0.2 rule, on the Economic bar.
	                case NodeEventType.GeneralRiseInSuicideRate:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Economic) {
                                        if (BarValue >= 0f) {
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(-0.2f * BarValue);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Same 0.2 rule, on the PublicOrder bar.
	                case NodeEventType.MassRiots:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.PublicOrder) {
                                        if (BarValue >= 0f) {
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(-0.2f * BarValue);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Same 0.2 rule on the Economic bar, except that zero or above is tagged
	                // Boolean rather than left Additive.
	                case NodeEventType.MassBrawls:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Economic) {
                                        if (BarValue >= 0f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(-0.2f * BarValue);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Medical at 50 or above is Boolean 0. Below 50 the amount is ceil(0.1 × (50 -
	                // value)), and a negative value adds ceil(-0.33 × value). So 20 gives 3, and
	                // -30 gives 8 + 10 = 18.
	                case NodeEventType.DiseaseAppears:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Medical) {
                                        if (BarValue >= 50f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else {
                                                ceilResult = Mathf.CeilToInt(0.1f * (50f - BarValue));
                                                if (BarValue < 0f) {
                                                        ceilResult += Mathf.CeilToInt(-0.33f * BarValue);
                                                }
                                                Multiplier = ceilResult;
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Medical above 0 gives ceil(10 × value); 2.5 gives 25.
	                case NodeEventType.PlanetGainsVaccineForDisease:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Medical) {
                                        if (BarValue <= 0f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(10f * BarValue);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Medical above 0 gives ceil(30 × value), and Medical at or below 0 stays
	                // Additive 0. Unlike most event cases, a non-Medical bar is tagged Boolean 0
	                // here.
	                case NodeEventType.MedicalDoctorsToTheRescue:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Medical) {
                                        if (BarValue <= 0f) {
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(30f * BarValue);
                                        }
                                } else {
                                        ImpactResult = RCIImpactResult.Boolean;
                                        Multiplier = 0f;
                                }
		                break;
	                // The only event that uses RoundToInt instead of CeilToInt; Medical at -12.4
	                // gives 12. Zero or above is Boolean 0.
	                case NodeEventType.DiseaseRelapse:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Medical) {
                                        if (BarValue >= 0f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.RoundToInt(-BarValue);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Economic below 0 gives ceil(-0.125 × value); -20 gives ceil(2.5) = 3.
	                case NodeEventType.TechnologyResearchStagnation:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Economic) {
                                        if (BarValue >= 0f) {
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(-0.125f * BarValue);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Three Environmental bands. Above 50 is Boolean 0, 0 to 50 gives a flat 1,
	                // and below 0 gives ceil(value / -20), so -45 gives ceil(2.25) = 3. Several
	                // later weather events repeat this same rule.
	                case NodeEventType.Wildfires:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Environmental) {
                                        if (BarValue > 50f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else if (BarValue >= 0f) {
                                                Multiplier = 1f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(BarValue / -20f);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Environmental below -50 is Boolean 0, -50 up to 0 gives a flat 2, and 0 or
	                // above gives ceil(value / 20). So 0 gives 0, 30 gives 2 and 45 gives 3, which
	                // puts a just-negative bar above a small positive one.
	                case NodeEventType.SmallCreatureBeginsToOverReproduce:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Environmental) {
                                        if (BarValue < -50f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else if (BarValue < 0f) {
                                                Multiplier = 2f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(BarValue / 20f);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Same three-band rule as wildfires.
	                case NodeEventType.SeaLevelDropping:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Environmental) {
                                        if (BarValue > 50f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else if (BarValue >= 0f) {
                                                Multiplier = 1f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(BarValue / -20f);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Same three-band rule as the small-creature event.
	                case NodeEventType.PlantlifeIsSurging:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Environmental) {
                                        if (BarValue < -50f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else if (BarValue < 0f) {
                                                Multiplier = 2f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(BarValue / 20f);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Wildfire-style bands, but on the Economic bar and dividing by -15; -40 gives
	                // ceil(2.67) = 3.
	                case NodeEventType.DisappearingRainforest:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Economic) {
                                        if (BarValue > 50f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else if (BarValue >= 0f) {
                                                Multiplier = 1f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(BarValue / -15f);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Same three-band rule as wildfires.
	                case NodeEventType.GlobalCooling:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Environmental) {
                                        if (BarValue > 50f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else if (BarValue >= 0f) {
                                                Multiplier = 1f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(BarValue / -20f);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Same three-band rule as wildfires.
	                case NodeEventType.GlobalWarming:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Environmental) {
                                        if (BarValue > 50f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else if (BarValue >= 0f) {
                                                Multiplier = 1f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(BarValue / -20f);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Same three-band rule as wildfires.
	                case NodeEventType.Typhoon:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Environmental) {
                                        if (BarValue > 50f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else if (BarValue >= 0f) {
                                                Multiplier = 1f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(BarValue / -20f);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Medical above 200 is Boolean 0. From -100 down, the amount is 1 plus the
	                // rounded number of 50-point steps past -100, so -100 gives 1 and -220 gives 1
	                // + round(2.4) = 3. Between the two it is ceil(value / 20), so 50 gives 3 and
	                // -60 gives -3.
	                case NodeEventType.MassInsanityHitsThePlanet:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Medical) {
                                        if (BarValue > 200f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else if (BarValue <= -100f) {
                                                StepsAwayBy2Optimal = Mathf.RoundToInt((-BarValue - 100f) / 50f);
                                                if (StepsAwayBy2Optimal < 0) {
                                                        StepsAwayBy2Optimal = -StepsAwayBy2Optimal;
                                                }
                                                Multiplier = 1 + StepsAwayBy2Optimal;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(BarValue / 20f);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Medical below 25 is Boolean 0. Otherwise the amount is ceil((value - 25) /
	                // 5), so 37 gives ceil(2.4) = 3 and exactly 25 gives 0.
	                case NodeEventType.GeneticTestingLeadsToASuperBreed:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Medical) {
                                        if (BarValue < 25f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt((BarValue - 25f) / 5f);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Same three-band rule as wildfires.
	                case NodeEventType.WidespreadFlooding:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Environmental) {
                                        if (BarValue > 50f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else if (BarValue >= 0f) {
                                                Multiplier = 1f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(BarValue / -20f);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Economic below 40 is Boolean 0. Otherwise the amount is ceil((value - 40) /
	                // 10), so 65 gives 3.
	                case NodeEventType.ScientificBreakthrough:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Economic) {
                                        if (BarValue < 40f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt((BarValue - 40f) / 10f);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Environmental above 0 gives ceil(value / 10); 35 gives 4. Zero or below is
	                // Boolean 0.
	                case NodeEventType.ResourceMotherloadFound:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Environmental) {
                                        if (BarValue <= 0f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(BarValue / 10f);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Environmental at 0 or above is Boolean 0. Below that, the divisor shrinks as
	                // the bar falls. From -20 to 0 it divides by -10 (-15 gives 2), from -70 to
	                // -20 by -7 (-50 gives ceil(7.14) = 8), and below -70 by -5 (-100 gives 20).
	                case NodeEventType.PollutionOvertakesPlanet:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Environmental) {
                                        if (BarValue >= 0f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else if (BarValue >= -20f) {
                                                Multiplier = Mathf.CeilToInt(BarValue / -10f);
                                        } else if (BarValue >= -70f) {
                                                Multiplier = Mathf.CeilToInt(BarValue / -7f);
                                        } else {
                                                Multiplier = Mathf.CeilToInt(BarValue / -5f);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Medical above 0 gives ceil(value / 5); 12 gives 3.
	                case NodeEventType.SignificantMedicalBreakthrough:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Medical) {
                                        if (BarValue <= 0f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(BarValue / 5f);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                case NodeEventType.IncreasedVolcanicActivity:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Environmental) {
                                        if (BarValue > 50f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else if (BarValue >= 0f) {
                                                Multiplier = 1f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(BarValue / -20f);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Economic at -50 or below is Boolean 0. Above it the amount is measured from
	                // -50, so 0 gives 10 and 30 gives 16.
	                case NodeEventType.ShortageOfDoctors:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Economic) {
                                        if (BarValue <= -50f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt((BarValue + 50f) / 5f);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
		                break;
	                // Economic or Environmental above 0 gives ceil(value / 12), so 30 gives 3.
	                // Zero or below stays Additive 0.
	                case NodeEventType.DrugResearchGoneBadKillsMillions:
                                ImpactResult = RCIImpactResult.Additive;
                                switch (Bar) {
                                case RCIBarType.Economic:
                                case RCIBarType.Environmental:
                                        if (BarValue <= 0f) {
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt(BarValue / 12f);
                                        }
                                        break;
                                default:
                                        Multiplier = 0f;
                                        break;
                                }
		                break;
	                // Medical above 20 gives ceil((value - 20) / 8), so 45 gives ceil(3.125) = 4.
	                // At 20 or below the result is Boolean 0.
	                case NodeEventType.DrugResearchBreakthrough:
                                ImpactResult = RCIImpactResult.Additive;
                                if (Bar == RCIBarType.Medical) {
                                        if (BarValue <= 20f) {
                                                ImpactResult = RCIImpactResult.Boolean;
                                                Multiplier = 0f;
                                        } else {
                                                Multiplier = Mathf.CeilToInt((BarValue - 20f) / 8f);
                                        }
                                } else {
                                        Multiplier = 0f;
                                }
                        break;
		// Event types not listed above yield None and 0, so asking for the likelihood of an
		// unknown event does not throw, unlike an unknown RCIImpact.
		default:
			ImpactResult = RCIImpactResult.None;
			Multiplier = 0f;
			break;
			}
			break;
		// Reads whatever bar is passed, with no bar filter. A negative value gives 1 and zero or
		// above gives 0.
		case RCIImpact.RCIDispatchPermission:
			ImpactResult = RCIImpactResult.Boolean;
			if (BarValue >= 0f) {
				Multiplier = 0f;
			} else {
				Multiplier = 1f;
			}
			break;
		// Any bar below 2000 gives 1, and 2000 or above gives 0.
		case RCIImpact.BuildingAndTechBoostPermission:
			ImpactResult = RCIImpactResult.Boolean;
                        if (BarValue >= 2000f) {
                                Multiplier = 0f;
                        } else {
                                Multiplier = 1f;
                        }
			break;
		// The reverse direction of the previous flag: only a bar at 2300 or above gives 1.
		case RCIImpact.AutomaticReductionPermission:
			ImpactResult = RCIImpactResult.Boolean;
                        if (BarValue < 2300f) {
                                Multiplier = 0f;
                        } else {
                                Multiplier = 1f;
                        }
			break;
		// Any bar, in tiers checked from the most negative up, so the first matching bound wins.
		// -800 gives 3 through the -750 tier, -100 gives 0.5, and -99 gives 0.
		case RCIImpact.LowValueBoostFromBeingInFederation:
			ImpactResult = RCIImpactResult.Additive;
			if (BarValue <= -2000f) {
				Multiplier = 6f;
			} else if (BarValue <= -1500f) {
				Multiplier = 5f;
			} else if (BarValue <= -1000f) {
				Multiplier = 4f;
			} else if (BarValue <= -750f) {
				Multiplier = 3f;
			} else if (BarValue <= -500f) {
				Multiplier = 2f;
			} else if (BarValue <= -250f) {
				Multiplier = 1f;
			} else if (BarValue <= -100f) {
				Multiplier = 0.5f;
			} else {
				Multiplier = 0f;
			}
			break;
		// Unrounded, so it can be fractional. PublicOrder at -60 gives 3 and -10 gives 0.5.
		case RCIImpact.AFAGrowth:
			ImpactResult = RCIImpactResult.Additive;
			if (Bar == RCIBarType.PublicOrder) {
				if (BarValue >= 0f) {
					Multiplier = 0f;
				} else {
					Multiplier = BarValue / -20f;
				}
			} else {
				Multiplier = 0f;
			}
			break;
		// PublicOrder below 0 gives value / -4, so -10 gives 2.5. The result is not rounded or
		// capped.
		case RCIImpact.ChanceToDamageOrbitingArmadas:
			ImpactResult = RCIImpactResult.Additive;
			if (Bar == RCIBarType.PublicOrder) {
				if (BarValue >= 0f) {
					Multiplier = 0f;
				} else {
					Multiplier = BarValue / -4f;
				}
			} else {
				Multiplier = 0f;
			}
			break;
		// Starts at -50 and reaches 1 at -200, so -125 gives 0.5. Nothing clamps values below
		// -200, which give more than 1.
		case RCIImpact.ReducesNeighborAttitude:
			ImpactResult = RCIImpactResult.Additive;
			if (Bar == RCIBarType.PublicOrder) {
				if (BarValue >= -50f) {
					Multiplier = 0f;
				} else {
					Multiplier = (BarValue + 50f) / -150f;
				}
			} else {
				Multiplier = 0f;
			}
			break;
		// Applies to any bar. Below 5, the band from -25 to 5 gives about one third and the band
		// from -50 to -25 gives 0.5. From 5 up, each tier gives a smaller factor, and 200 or more
		// gives the smallest. Each inner break leaves the outer switch, so the fall-through to 1
		// below is reached only when the bar is at -50 or lower.
		case RCIImpact.TrendingPositiveRateMultiplier:
			ImpactResult = RCIImpactResult.Multiplicative;
			if (BarValue < 5f) {
				if (BarValue >= -25f) {
					Multiplier = 0.33333334f;
					break;
				}
				if (BarValue > -50f) {
					Multiplier = 0.5f;
					break;
				}
			} else {
				if (BarValue < 25f) {
					Multiplier = 0.2f;
					break;
				}
				if (BarValue < 50f) {
					// The 25–50 and 50–75 tiers return the same factor.
					Multiplier = 0.14285715f;
					break;
				}
				if (BarValue < 75f) {
					Multiplier = 0.14285715f;
					break;
				}
				if (BarValue < 100f) {
					Multiplier = 0.1f;
					break;
				}
				if (BarValue < 150f) {
					Multiplier = 0.033333335f;
					break;
				}
				if (BarValue < 200f) {
					Multiplier = 0.011111111f;
					break;
				}
				Multiplier = 0.0035714286f;
				break;
			}
			// Reached only by bars at -50 or below, which leaves the rate unchanged.
			Multiplier = 1f;
			break;
		// The mirror of the positive-rate case. Above -5, the band up to 25 gives about one third
		// and the band up to 50 gives 0.5. At -5 or below, each deeper tier gives a smaller
		// factor. As above, the fall-through to 1 is reached only from 50 up.
		case RCIImpact.TrendingNegativeRateMultiplier:
			ImpactResult = RCIImpactResult.Multiplicative;
			if (BarValue > -5f) {
				if (BarValue <= 25f) {
					Multiplier = 0.33333334f;
					break;
				}
				if (BarValue < 50f) {
					Multiplier = 0.5f;
					break;
				}
			} else {
				if (BarValue > -25f) {
					Multiplier = 0.2f;
					break;
				}
				if (BarValue > -50f) {
					Multiplier = 0.14285715f;
					break;
				}
				if (BarValue > -75f) {
					Multiplier = 0.14285715f;
					break;
				}
				if (BarValue > -100f) {
					Multiplier = 0.1f;
					break;
				}
				if (BarValue > -150f) {
					Multiplier = 0.033333335f;
					break;
				}
				if (BarValue > -200f) {
					Multiplier = 0.011111111f;
					break;
				}
				Multiplier = 0.0035714286f;
				break;
			}
			// Reached only by bars at 50 or above.
			Multiplier = 1f;
			break;
		// Scales the PublicOrder shortfall by the owner's SmugglerProductionMultiplier.
		// PublicOrder at -600 with a multiplier of 1.5 gives 900 / 3000 × 0.2 = 0.06.
		case RCIImpact.SmugglerGrowth:
			ImpactResult = RCIImpactResult.Additive;
			if (Bar == RCIBarType.PublicOrder) {
				if (BarValue >= 0f) {
					Multiplier = 0f;
				} else {
					float Calc = -BarValue;
					Calc *= this.Owner.SmugglerProductionMultiplier;
					Calc /= 3000f;
					Calc *= 0.2f;
					Multiplier = Calc;
				}
			} else {
				Multiplier = 0f;
			}
			break;
		// Each of the three regent-priority kinds reads one bar and returns 1 only when that bar
		// is negative. Any other bar gives 0.
		case RCIImpact.ProvokesRegentPriority_Population:
			ImpactResult = RCIImpactResult.Boolean;
			if (Bar == RCIBarType.Medical) {
				if (BarValue >= 0f) {
					Multiplier = 0f;
				} else {
					Multiplier = 1f;
				}
			} else {
				Multiplier = 0f;
			}
			break;
		case RCIImpact.ProvokesRegentPriority_Economy:
			ImpactResult = RCIImpactResult.Boolean;
			if (Bar == RCIBarType.Economic) {
				if (BarValue >= 0f) {
					Multiplier = 0f;
				} else {
					Multiplier = 1f;
				}
			} else {
				Multiplier = 0f;
			}
			break;
		case RCIImpact.ProvokesRegentPriority_Infighting:
			ImpactResult = RCIImpactResult.Boolean;
			if (Bar == RCIBarType.PublicOrder) {
				if (BarValue >= 0f) {
					Multiplier = 0f;
				} else {
					Multiplier = 1f;
				}
			} else {
				Multiplier = 0f;
			}
			break;
		// Both kinds use the Medical range's EffectivenessMultiplier as a factor. Other bars
		// return 1, so they leave the product unchanged.
		case RCIImpact.BirthRate_Part1:
		case RCIImpact.MaximumBirthRate:
			ImpactResult = RCIImpactResult.Multiplicative;
			if (Bar == RCIBarType.Medical) {
				Multiplier = RCIRangeTypeExtensionMethods.GetData(RCIRangeTypeData.GetRangeFor(BarValue)).EffectivenessMultiplier;
			} else {
				Multiplier = 1f;
			}
			break;
		// Medical above 20 adds (value - 20) / 10 unrounded; 45 gives 2.5.
		case RCIImpact.BirthRate_Part2:
			ImpactResult = RCIImpactResult.Additive;
			if (Bar == RCIBarType.Medical) {
				if (BarValue <= 20f) {
					Multiplier = 0f;
				} else {
					Multiplier = (BarValue - 20f) / 10f;
				}
			} else {
				Multiplier = 0f;
			}
			break;
		// Two bars add to the death rate, and Medical counts twice as hard as PublicOrder. Medical
		// at -30 gives 3, while PublicOrder at -30 gives 1.5.
		case RCIImpact.DeathRate:
			ImpactResult = RCIImpactResult.Additive;
			switch (Bar) {
			case RCIBarType.Medical:
				if (BarValue >= 0f) {
					Multiplier = 0f;
				} else {
					Multiplier = BarValue / -10f;
				}
				break;
			case RCIBarType.PublicOrder:
				if (BarValue >= 0f) {
					Multiplier = 0f;
				} else {
					Multiplier = BarValue / -20f;
				}
				break;
			default:
				Multiplier = 0f;
				break;
			}
			break;
		// Multiplies the owner state's non-RCI compatibility for this node by the Economic range
		// effectiveness. It then passes the product through Mat.AdjustSeverityAround1Float with 4.
		// The floor below keeps the factor at 0.3 or more.
		case RCIImpact.ArmadaConstruction_Part1:
			ImpactResult = RCIImpactResult.Multiplicative;
			if (Bar == RCIBarType.Economic) {
				float BaseCompatibility = this.Owner.State.GetCompatibilityForNonRCISpecific(this);
				float EfficiencyResult = RCIRangeTypeExtensionMethods.GetData(RCIRangeTypeData.GetRangeFor(BarValue)).EffectivenessMultiplier;
				float AdjustResult = BaseCompatibility * EfficiencyResult;
				AdjustResult = Mat.AdjustSeverityAround1Float(AdjustResult, 4f);
				if (AdjustResult < 0.3f) {
					AdjustResult = 0.3f;
				}
				Multiplier = AdjustResult;
			} else {
				Multiplier = 1f;
			}
			break;
		// PublicOrder above 50 raises the factor by 0.01 per point, capped at 1.5. So 80 gives 1.3
		// and anything from 100 up gives 1.5.
		case RCIImpact.ArmadaConstruction_Part2:
			ImpactResult = RCIImpactResult.Multiplicative;
			if (Bar == RCIBarType.PublicOrder) {
				if (BarValue <= 50f) {
					Multiplier = 1f;
				} else {
					Multiplier = Math.Min(1.5f, 1f + (BarValue - 50f) * 0.01f);
				}
			} else {
				Multiplier = 1f;
			}
			break;
		// Reads any bar with no threshold, so the sign follows the bar. 400 gives 0.5 and -400
		// gives -0.5.
		case RCIImpact.WellbeingMultiplier:
			ImpactResult = RCIImpactResult.Additive;
			Multiplier = BarValue / 800f;
			break;
		// Economic or Environmental below 0 give a tenth of the shortfall, so -50 gives 5.
		case RCIImpact.ProvokesHiveQueenMood_Defensive:
			ImpactResult = RCIImpactResult.Additive;
			switch (Bar) {
			case RCIBarType.Economic:
			case RCIBarType.Environmental:
				if (BarValue >= 0f) {
					Multiplier = 0f;
				} else {
					Multiplier = BarValue * -0.1f;
				}
				break;
			default:
				Multiplier = 0f;
				break;
			}
			break;
		// Each senate-issue kind reads one bar and adds a fifth of its shortfall below 0.
		// Environmental at -30 gives 6 here.
		case RCIImpact.ProvokesSenateIssue_ProInfrastructure:
			ImpactResult = RCIImpactResult.Additive;
			if (Bar == RCIBarType.Environmental) {
				if (BarValue >= 0f) {
					Multiplier = 0f;
				} else {
					Multiplier = -BarValue / 5f;
				}
			} else {
				Multiplier = 0f;
			}
			break;
		// The Economic version divides by 3 instead of 5, so -30 gives 10.
		case RCIImpact.ProvokesSenateIssue_AntiTax:
			ImpactResult = RCIImpactResult.Additive;
			if (Bar == RCIBarType.Economic) {
				if (BarValue >= 0f) {
					Multiplier = 0f;
				} else {
					Multiplier = -BarValue / 3f;
				}
			} else {
				Multiplier = 0f;
			}
			break;
		case RCIImpact.ProvokesSenateIssue_AntiCrime:
			ImpactResult = RCIImpactResult.Additive;
			if (Bar == RCIBarType.PublicOrder) {
				if (BarValue >= 0f) {
					Multiplier = 0f;
				} else {
					Multiplier = -BarValue / 5f;
				}
			} else {
				Multiplier = 0f;
			}
			break;
		case RCIImpact.ProvokesSenateIssue_ProEnvironment:
			ImpactResult = RCIImpactResult.Additive;
			if (Bar == RCIBarType.Environmental) {
				if (BarValue >= 0f) {
					Multiplier = 0f;
				} else {
					Multiplier = -BarValue / 5f;
				}
			} else {
				Multiplier = 0f;
			}
			break;
		case RCIImpact.ProvokesSenateIssue_ProHealthcare:
			ImpactResult = RCIImpactResult.Additive;
			if (Bar == RCIBarType.Medical) {
				if (BarValue >= 0f) {
					Multiplier = 0f;
				} else {
					Multiplier = -BarValue / 5f;
				}
			} else {
				Multiplier = 0f;
			}
			break;
		// Uses the PublicOrder range effectiveness as a factor. Other bars return a neutral 1.
		case RCIImpact.SkirmisherProduction:
			ImpactResult = RCIImpactResult.Multiplicative;
			if (Bar == RCIBarType.PublicOrder) {
				Multiplier = RCIRangeTypeExtensionMethods.GetData(RCIRangeTypeData.GetRangeFor(BarValue)).EffectivenessMultiplier;
			} else {
				Multiplier = 1f;
			}
			break;
		// The same range-effectiveness factor as the previous case, but taken from the
		// Environmental bar.
		case RCIImpact.UnusableLandConversion:
			ImpactResult = RCIImpactResult.Multiplicative;
			if (Bar == RCIBarType.Environmental) {
				Multiplier = RCIRangeTypeExtensionMethods.GetData(RCIRangeTypeData.GetRangeFor(BarValue)).EffectivenessMultiplier;
			} else {
				Multiplier = 1f;
			}
			break;
		// The same computation as ArmadaConstruction_Part1, but without the 0.3 floor.
		case RCIImpact.BuildingConstruction:
			ImpactResult = RCIImpactResult.Multiplicative;
			if (Bar == RCIBarType.Economic) {
				float BaseCompatibility2 = this.Owner.State.GetCompatibilityForNonRCISpecific(this);
				float EfficiencyResult2 = RCIRangeTypeExtensionMethods.GetData(RCIRangeTypeData.GetRangeFor(BarValue)).EffectivenessMultiplier;
				float AdjustResult2 = BaseCompatibility2 * EfficiencyResult2;
				AdjustResult2 = Mat.AdjustSeverityAround1Float(AdjustResult2, 4f);
				Multiplier = AdjustResult2;
			} else {
				Multiplier = 1f;
			}
			break;
		// Environmental above 50 adds (value - 50) / 50, so 100 gives 1. Below 0 it gives value /
		// 50, so -25 gives -0.5. The band from 0 to 50 gives 0.
		case RCIImpact.Compatibility:
			ImpactResult = RCIImpactResult.Additive;
			if (Bar == RCIBarType.Environmental) {
				if (BarValue > 50f) {
					Multiplier = (BarValue - 50f) / 50f;
				} else if (BarValue < 0f) {
					Multiplier = BarValue / 50f;
				} else {
					Multiplier = 0f;
				}
			} else {
				Multiplier = 0f;
			}
			break;
		// Any RCIImpact value not handled above throws with the value's name. A new enum member
		// therefore needs its own case here.
		default:
			throw new Exception("GetRCIImpact has no switch case defined for RCIImpact." + Impact.ToString() + "!");
		}
		// Integer results from the rounding calls come back as whole-number floats. The caller
		// reads this value according to the ImpactResult set above.
		return Multiplier;
        }
}
