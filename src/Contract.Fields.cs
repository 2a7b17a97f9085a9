using UnityEngine;

#region Namespaces

#endregion

public partial class Contract
{
    #region fields
    #endregion
}
