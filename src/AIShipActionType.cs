/*
 * Lists the choices an AI ship can act on; Length equals the count of members before it.
 */
using UnityEngine;

public enum AIShipActionType{
    DoNothing,
    BoostShields,
    EnlargeReactor,
    UseSystem,
    Length,
}
