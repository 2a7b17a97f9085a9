/*
 * Wrappers that let an array be indexed directly by one specific enum type. Each wrapper's size
 * comes from the enum value passed to its constructor, normally that enum's Length member. Every
 * wrapper holds one fixed array created in its constructor, and its elements start at default(T).
 * The indexer casts the key to int, so a negative key or one at or past the size throws
 * IndexOutOfRangeException.
 */
using System.Numerics;

using UnityEngine;

using System.Net.Sockets;

public class ZenmevelEnumIndexedArray_MinorityPopulationType<T>
{
   readonly T[] internalArray = null;
   /// <summary>
   /// The enum value's integer becomes the slot count, so a Length of 5 gives slots 0 to 4.
   /// </summary>
   public ZenmevelEnumIndexedArray_MinorityPopulationType(MinorityPopulationType Length)
   {
		internalArray = new T[(int)Length];
   }
	public T this[MinorityPopulationType key]
   {
      get 
      {
			return internalArray[(int)key];
      }
      set 
      {
			// The setter overwrites the slot directly. The array is never resized, so a key added
			// to the enum later needs a new wrapper built with the new Length.
			internalArray[(int)key] = value;
      }
   }
}
public class ZenmevelEnumIndexedArray_PlanetaryBudgetCategory<T>
{
   readonly T[] internalArray = null;
   public ZenmevelEnumIndexedArray_PlanetaryBudgetCategory(PlanetaryBudgetCategory Length)
   {
		internalArray = new T[(int)Length];
   }
	public T this[PlanetaryBudgetCategory key]
   {
      get 
      {
			return internalArray[(int)key];
      }
      set 
      {
			internalArray[(int)key] = value;
      }
   }
}
public class ZenmevelEnumIndexedArray_EvuckCouncilMemberDisposition<T>
{
   readonly T[] internalArray = null;
   public ZenmevelEnumIndexedArray_EvuckCouncilMemberDisposition(EvuckCouncilMemberDisposition Length)
   {
		internalArray = new T[(int)Length];
   }
	public T this[EvuckCouncilMemberDisposition key]
   {
      get 
      {
			return internalArray[(int)key];
      }
      set 
      {
			internalArray[(int)key] = value;
      }
   }
}
public class ZenmevelEnumIndexedArray_AcutianIndustryType<T>
{
   readonly T[] internalArray = null;
   public ZenmevelEnumIndexedArray_AcutianIndustryType(AcutianIndustryType Length)
   {
		internalArray = new T[(int)Length];
   }
	public T this[AcutianIndustryType key]
   {
      get 
      {
			return internalArray[(int)key];
      }
      set 
      {
			internalArray[(int)key] = value;
      }
   }
}
public class ZenmevelEnumIndexedArray_AndorPartyType<T>
{
   readonly T[] internalArray = null;
   public ZenmevelEnumIndexedArray_AndorPartyType(AndorPartyType Length)
   {
		internalArray = new T[(int)Length];
   }
	public T this[AndorPartyType key]
   {
      get 
      {
			return internalArray[(int)key];
      }
      set 
      {
			internalArray[(int)key] = value;
      }
   }
}
public class ZenmevelEnumIndexedArray_BoarineRegentPriority<T>
{
   readonly T[] internalArray = null;
   public ZenmevelEnumIndexedArray_BoarineRegentPriority(BoarineRegentPriority Length)
   {
		internalArray = new T[(int)Length];
   }
	public T this[BoarineRegentPriority key]
   {
      get 
      {
			return internalArray[(int)key];
      }
      set 
      {
			internalArray[(int)key] = value;
      }
   }
}
/// <summary>
/// Despite the class name, the keys and the size of this wrapper are FlockBehaviorType values.
/// </summary>
public class ZenmevelEnumIndexedArray_AIFlockType<T>
{
   readonly T[] internalArray = null;
   public ZenmevelEnumIndexedArray_AIFlockType(FlockBehaviorType Length)
   {
		internalArray = new T[(int)Length];
   }
	public T this[FlockBehaviorType key]
   {
      get 
      {
			return internalArray[(int)key];
      }
      set 
      {
			internalArray[(int)key] = value;
      }
   }
}
/// <summary>
/// AIShipActionTemplate uses this wrapper for its Templates array and sizes it with
/// AIShipActionType.Length, so every action value has a slot.
/// </summary>
public class ZenmevelEnumIndexedArray_AIShipActionType<T>
{
   readonly T[] internalArray = null;
   public ZenmevelEnumIndexedArray_AIShipActionType(AIShipActionType Length)
   {
		internalArray = new T[(int)Length];
   }
	public T this[AIShipActionType key]
   {
      get 
      {
			return internalArray[(int)key];
      }
      set 
      {
			internalArray[(int)key] = value;
      }
   }
}
