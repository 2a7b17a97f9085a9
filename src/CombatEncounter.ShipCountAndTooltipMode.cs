/*
 * Sums the ships matching an evaluator across the sides that the current combat's DoForSides
 * visits, and defines the tooltip mode values.
 */
using UnityEngine;
    public partial class CombatEncounter {
        public static int Count_OfShipsMatching( Ship.EvaluatorDelegate Evaluator ) {
			int result = 0;
            // The anonymous delegate captures result, so each visited side's count adds into it
            // before it is returned.
            World.Instance.CurrentCombat.DoForSides( delegate( CombatSide side ) {
				result += side.GetCountOfShipsMatching( Evaluator );
			} );
			return result;
		}
        public enum TooltipMode {
            None,
            Squadron,
            Ship,
            HUDTooltip,
            Shot,
            Debris
        }
    }
