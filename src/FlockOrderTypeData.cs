/*
 * Builds one metadata entry per FlockOrderType and stores it in Lookup at the enum's integer
 * value. The entry gives the line colour: yellow for moves, red for attacks, white otherwise.
 * Initialize fills the table once, and GetData reads from it.
 */
using System;
public class FlockOrderTypeData
{
	public static FlockOrderTypeData[] Lookup = new FlockOrderTypeData[(int)FlockOrderType.Length];
	public readonly FlockOrderType Type;
	public readonly UnityEngine.Color LineColor = ColorMath.White;
	public FlockOrderTypeData( FlockOrderType Type )
	{
		this.Type = Type;
		switch ( this.Type )
		{
		case FlockOrderType.None:
		case FlockOrderType.Length:
			{ break; }
		case FlockOrderType.Move:
			{
				this.LineColor = ColorMath.Yellow;
				break;
			}
		case FlockOrderType.Attack:
			{
				this.LineColor = ColorMath.Red;
				break;
			}
		default:
			{
				// An enum value added without a case here stops Initialize with this exception.
				throw new System.Exception( "ShipOrderTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!" );
			}
		}
	}
	public static void Initialize()
	{
		if ( HasInitialized ) return;
		HasInitialized = true;
		for ( FlockOrderType typeLoop = FlockOrderType.None; typeLoop < FlockOrderType.Length; typeLoop++ )
		{
			Lookup[(int)typeLoop] = new FlockOrderTypeData( typeLoop );
		}
	}
	private static bool HasInitialized = false;
}
