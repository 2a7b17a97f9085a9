/// <summary>
/// Creates shared action templates once, in the static constructor. Templates holds one template
/// for each AIShipActionType that comes before UseSystem, and each of these has SystemType None.
/// SystemTemplates holds one UseSystem template for each ship system from SingleBulletWeak up to
/// Length. Slots outside those loops stay null, such as UseSystem and any later action in
/// Templates. The constructor is private, so these are the only instances.
/// </summary>
public class AIShipActionTemplate
{
   public AIShipActionType ActionType;
   public ShipSystemType SystemType;

   public static readonly ZenmevelEnumIndexedArray_AIShipActionType<AIShipActionTemplate> Templates;
   public static readonly ZenmevelEnumIndexedArray_ShipSystemType<AIShipActionTemplate> SystemTemplates;

   #region Constructor
   private AIShipActionTemplate( AIShipActionType ActionType, ShipSystemType SystemType )
   {
      this.ActionType = ActionType;
      this.SystemType = SystemType;
   }
   #endregion
   #region Static Constructor
   static AIShipActionTemplate()
   {
      Templates = new ZenmevelEnumIndexedArray_AIShipActionType<AIShipActionTemplate>( AIShipActionType.Length );
      SystemTemplates = new ZenmevelEnumIndexedArray_ShipSystemType<AIShipActionTemplate>( ShipSystemType.Length );

      for ( AIShipActionType type = AIShipActionType.DoNothing; type < AIShipActionType.UseSystem; type++ )
         Templates[type] = new AIShipActionTemplate( type, ShipSystemType.None );

      for ( ShipSystemType type = ShipSystemType.SingleBulletWeak; type < ShipSystemType.Length; type++ )
         SystemTemplates[type] = new AIShipActionTemplate( AIShipActionType.UseSystem, type );
   }
   #endregion
}
