/*
 * Builds one descriptor per DebrisType value and files them into static lookup tables. The
 * constructor's switch sets the category flag, the image path, the pixel size and the radius, and
 * for escape pods the race and the occupant count. It then derives speed, rotation, removal and
 * spacing values, and loads the image. Initialize runs once: it walks every enum value below
 * Length, stores each descriptor in Lookup by its integer value, and adds it to the category
 * lists, the per-size junk lists and the per-race pod arrays. Until Initialize runs, Lookup holds
 * nulls and the lists are empty, so callers such as GetData depend on it having run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class DebrisTypeData
{
	/// <summary>
	/// Indexed by the DebrisType's integer value and sized to Length, so every value below Length
	/// has a slot, including None.
	/// </summary>
	public static readonly DebrisTypeData[] Lookup = new DebrisTypeData[ (int)DebrisType.Length ];
	
	/// <summary>
	/// These three lists are filled by Initialize in enum order; each descriptor lands in at most
	/// one of them, chosen by its category flag.
	/// </summary>
	public static readonly List<DebrisTypeData> Asteroids = new List<DebrisTypeData>();
	public static readonly List<DebrisTypeData> IceChunks = new List<DebrisTypeData>();
	public static readonly List<DebrisTypeData> SpaceJunks = new List<DebrisTypeData>();
	/// <summary>
	/// Its slots are null until Initialize creates one list per size, and each junk descriptor is
	/// then added under its SpaceJunkSize.
	/// </summary>
	public static readonly ZenmevelEnumIndexedArray_SpaceJunkSize< List<DebrisTypeData> > SpaceJunksBySize
		= new ZenmevelEnumIndexedArray_SpaceJunkSize< List<DebrisTypeData> >( SpaceJunkSize.Length );
	/// <summary>
	/// Indexed by the RelatedRace integer value and holding the three-occupant pods; a race with no
	/// pod keeps a null slot.
	/// </summary>
	public static readonly DebrisTypeData[] EscapePods = new DebrisTypeData[(int)RaceType.Length];
	/// <summary>
	/// The same race indexing as EscapePods, but for pods whose CountOfRelatedRace is 1.
	/// </summary>
	public static readonly DebrisTypeData[] EscapePodsSingle = new DebrisTypeData[(int)RaceType.Length];
	
	public readonly DebrisType Type;
	public readonly GameImage Image;
	/// <summary>
	/// Half the image size in pixels, using integer division; every size used here is even, so no
	/// rounding happens (54 gives 27).
	/// </summary>
	public readonly int Radius;
	
	public readonly int BaseSpeed;
	/// <summary>
	/// Only ice chunks set these, and both are 0.8, so their speed range collapses to one value;
	/// every other type keeps 0.
	/// </summary>
	public readonly float SpeedMinMultiplier;
	public readonly float SpeedMaxMultiplier;
	
	/// <summary>
	/// Ice chunks, space junk and escape pods share the same maximum; asteroids keep 0.
	/// </summary>
	public readonly float RotationSpeedRadiansMax;
	
	public readonly bool IsAsteroid;
	public readonly bool IsIceChunk;
	public readonly bool IsSpaceJunk;
	public readonly bool IsEscapePod;
	
	/// <summary>
	/// True only for space junk and escape pods.
	/// </summary>
	public readonly bool RemovedIfOutsidePlayArea;
	
	public readonly SpaceJunkSize SpaceJunkSize; //only valid if IsSpaceJunk is true!
	/// <summary>
	/// Stays None for every type that is not an escape pod; both pod variants of a race map to the
	/// same value.
	/// </summary>
	public readonly RaceType RelatedRace = RaceType.None;
	/// <summary>
	/// 3 for a full pod and 1 for a single pod; Initialize tests for 1 to choose between
	/// EscapePodsSingle and EscapePods.
	/// </summary>
	public readonly int CountOfRelatedRace = 0;
	/// <summary>
	/// How far from ships and from other debris a new piece is seeded. Both follow the radius set
	/// in the constructor: ships keep 300 plus the radius clear, other debris twice the radius.
	/// </summary>
	public readonly int MinDistFromShips;
	public readonly int MinDistFromDebris;
	
	/// <summary>
	/// Any DebrisType value without a case reaches default and throws, so a new enum member needs a
	/// case added here before Initialize can run.
	/// </summary>
	public DebrisTypeData( DebrisType Type )
	{
		this.Type = Type;
		
		// Cleared only for None and Length, which keep every field at its default and a null
		// Image.
		bool generateImage = true;
		string path = this.Type.ToString();
		int size = 0;
		switch ( this.Type )
		{
			case DebrisType.None:
			case DebrisType.Length:
			{
				generateImage = false;
				break;
			}
			
			// Each asteroid, ice chunk and junk case sets its category flag, an image path below
			// Misc/Battle, the image size in pixels and the radius as half of it; for example,
			// size 48 gives radius 24.
			case DebrisType.AsteroidSmall1:
			{
				IsAsteroid = true;
				path = "Asteroids/x32_1";
				size = 32;
				Radius = size/2;
				break;
			}
			case DebrisType.AsteroidSmall2:
			{
				IsAsteroid = true;
				path = "Asteroids/x32_2";
				size = 32;
				Radius = size/2;
				break;
			}
			
			case DebrisType.AsteroidMedium1:
			{
				IsAsteroid = true;
				path = "Asteroids/x48_1";
				size = 48;
				Radius = size/2;
				break;
			}
			case DebrisType.AsteroidMedium2:
			{
				IsAsteroid = true;
				path = "Asteroids/x48_2";
				size = 48;
				Radius = size/2;
				break;
			}
			case DebrisType.AsteroidMedium3:
			{
				IsAsteroid = true;
				path = "Asteroids/x48_3";
				size = 48;
				Radius = size/2;
				break;
			}
			case DebrisType.AsteroidMedium4:
			{
				IsAsteroid = true;
				path = "Asteroids/x48_4";
				size = 48;
				Radius = size/2;
				break;
			}
			
			case DebrisType.AsteroidLarge1:
			{
				IsAsteroid = true;
				path = "Asteroids/x54_1";
				size = 54;
				Radius = size/2;
				break;
			}
			
			case DebrisType.AsteroidHuge1:
			{
				IsAsteroid = true;
				path = "Asteroids/x64_1";
				size = 64;
				Radius = size/2;
				break;
			}
			case DebrisType.AsteroidHuge2:
			{
				IsAsteroid = true;
				path = "Asteroids/x64_2";
				size = 64;
				Radius = size/2;
				break;
			}
			
			
			case DebrisType.IceChunkSmall1:
			{
				IsIceChunk = true;
				path = "IceChunks/x48_1";
				size = 48;
				Radius = size/2;
				break;
			}
			
			case DebrisType.IceChunkMedium1:
			{
				IsIceChunk = true;
				path = "IceChunks/x84_1";
				size = 84;
				Radius = size/2;
				break;
			}
			case DebrisType.IceChunkMedium2:
			{
				IsIceChunk = true;
				path = "IceChunks/x84_2";
				size = 84;
				Radius = size/2;
				break;
			}
			case DebrisType.IceChunkMedium3:
			{
				IsIceChunk = true;
				path = "IceChunks/x84_3";
				size = 84;
				Radius = size/2;
				break;
			}
			
			
			case DebrisType.IceChunkLarge1:
			{
				IsIceChunk = true;
				path = "IceChunks/x96_1";
				size = 96;
				Radius = size/2;
				break;
			}
			case DebrisType.IceChunkLarge2:
			{
				IsIceChunk = true;
				path = "IceChunks/x96_2";
				size = 96;
				Radius = size/2;
				break;
			}
			case DebrisType.IceChunkLarge3:
			{
				IsIceChunk = true;
				path = "IceChunks/x96_3";
				size = 96;
				Radius = size/2;
				break;
			}
			case DebrisType.IceChunkLarge4:
			{
				IsIceChunk = true;
				path = "IceChunks/x96_4";
				size = 96;
				Radius = size/2;
				break;
			}
			
			
			
			// Junk cases also set SpaceJunkSize, which Initialize uses as the index into
			// SpaceJunksBySize.
			case DebrisType.SpaceJunkSmall1:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Small;
				path = "SpaceJunk/x32_1";
				size = 32;
				Radius = size/2;
				break;
			}
			case DebrisType.SpaceJunkSmall2:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Small;
				path = "SpaceJunk/x32_2";
				size = 32;
				Radius = size/2;
				break;
			}
			case DebrisType.SpaceJunkSmall3:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Small;
				path = "SpaceJunk/x32_3";
				size = 32;
				Radius = size/2;
				break;
			}
			case DebrisType.SpaceJunkSmall4:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Small;
				path = "SpaceJunk/x32_4";
				size = 32;
				Radius = size/2;
				break;
			}
			case DebrisType.SpaceJunkSmall5:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Small;
				path = "SpaceJunk/x32_5";
				size = 32;
				Radius = size/2;
				break;
			}
			case DebrisType.SpaceJunkSmall6:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Small;
				path = "SpaceJunk/x32_6";
				size = 32;
				Radius = size/2;
				break;
			}
			case DebrisType.SpaceJunkSmall7:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Small;
				path = "SpaceJunk/x32_7";
				size = 32;
				Radius = size/2;
				break;
			}
			case DebrisType.SpaceJunkSmall8:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Small;
				path = "SpaceJunk/x32_8";
				size = 32;
				Radius = size/2;
				break;
			}
			case DebrisType.SpaceJunkSmall9:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Small;
				path = "SpaceJunk/x32_9";
				size = 32;
				Radius = size/2;
				break;
			}
			
			
			
			case DebrisType.SpaceJunkMedium1:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Medium;
				path = "SpaceJunk/x48_1";
				size = 48;
				Radius = size/2;
				break;
			}
			case DebrisType.SpaceJunkMedium2:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Medium;
				path = "SpaceJunk/x48_2";
				size = 48;
				Radius = size/2;
				break;
			}
			case DebrisType.SpaceJunkMedium3:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Medium;
				path = "SpaceJunk/x48_3";
				size = 48;
				Radius = size/2;
				break;
			}
			case DebrisType.SpaceJunkMedium4:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Medium;
				path = "SpaceJunk/x48_4";
				size = 48;
				Radius = size/2;
				break;
			}
			case DebrisType.SpaceJunkMedium5:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Medium;
				path = "SpaceJunk/x48_5";
				size = 48;
				Radius = size/2;
				break;
			}
			case DebrisType.SpaceJunkMedium6:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Medium;
				path = "SpaceJunk/x48_6";
				size = 48;
				Radius = size/2;
				break;
			}
			case DebrisType.SpaceJunkMedium7:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Medium;
				path = "SpaceJunk/x48_7";
				size = 48;
				Radius = size/2;
				break;
			}
			case DebrisType.SpaceJunkMedium8:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Medium;
				path = "SpaceJunk/x48_8";
				size = 48;
				Radius = size/2;
				break;
			}
			case DebrisType.SpaceJunkMedium9:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Medium;
				path = "SpaceJunk/x48_9";
				size = 48;
				Radius = size/2;
				break;
			}
			
			
			
			case DebrisType.SpaceJunkLarge1:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Large;
				path = "SpaceJunk/x54_1";
				size = 54;
				Radius = size/2;
				break;
			}
			case DebrisType.SpaceJunkLarge2:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Large;
				path = "SpaceJunk/x54_2";
				size = 54;
				Radius = size/2;
				break;
			}
			case DebrisType.SpaceJunkLarge3:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Large;
				path = "SpaceJunk/x54_3";
				size = 54;
				Radius = size/2;
				break;
			}
			case DebrisType.SpaceJunkLarge4:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Large;
				path = "SpaceJunk/x54_4";
				size = 54;
				Radius = size/2;
				break;
			}
			case DebrisType.SpaceJunkLarge5:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Large;
				path = "SpaceJunk/x54_5";
				size = 54;
				Radius = size/2;
				break;
			}
			case DebrisType.SpaceJunkLarge6:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Large;
				path = "SpaceJunk/x54_6";
				size = 54;
				Radius = size/2;
				break;
			}
			case DebrisType.SpaceJunkLarge7:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Large;
				path = "SpaceJunk/x54_7";
				size = 54;
				Radius = size/2;
				break;
			}
			case DebrisType.SpaceJunkLarge8:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Large;
				path = "SpaceJunk/x54_8";
				size = 54;
				Radius = size/2;
				break;
			}
			case DebrisType.SpaceJunkLarge9:
			{
				IsSpaceJunk = true;
				SpaceJunkSize = SpaceJunkSize.Large;
				path = "SpaceJunk/x54_9";
				size = 54;
				Radius = size/2;
				break;
			}
			
			
			// All sixteen pod values share this block, and the path is built from the enum name,
			// such as "EscapePods/EscapePod_Andor". Two inner switches then pick the size and
			// occupant count, and then the race.
			case DebrisType.EscapePod_Acutian:
			case DebrisType.EscapePod_Andor:
			case DebrisType.EscapePod_Boarine:
			case DebrisType.EscapePod_Burlust:
			case DebrisType.EscapePod_Evuck:
			case DebrisType.EscapePod_Peltian:
			case DebrisType.EscapePod_Skylaxian:
			case DebrisType.EscapePod_Thoraxian:
			
			case DebrisType.EscapePodSingle_Acutian:
			case DebrisType.EscapePodSingle_Andor:
			case DebrisType.EscapePodSingle_Boarine:
			case DebrisType.EscapePodSingle_Burlust:
			case DebrisType.EscapePodSingle_Evuck:
			case DebrisType.EscapePodSingle_Peltian:
			case DebrisType.EscapePodSingle_Skylaxian:
			case DebrisType.EscapePodSingle_Thoraxian:
			{
				IsEscapePod = true;
				path = "EscapePods/" + this.Type;
				
				// Full pods are 64 pixels with radius 32 and three occupants; single pods are 32
				// pixels with radius 16 and one occupant.
				switch ( this.Type )
				{
					case DebrisType.EscapePod_Acutian:
					case DebrisType.EscapePod_Andor:
					case DebrisType.EscapePod_Boarine:
					case DebrisType.EscapePod_Burlust:
					case DebrisType.EscapePod_Evuck:
					case DebrisType.EscapePod_Peltian:
					case DebrisType.EscapePod_Skylaxian:
					case DebrisType.EscapePod_Thoraxian:
					{
						size = 64;
						Radius = size/2;
						CountOfRelatedRace = 3;
						break;
					}
					
					case DebrisType.EscapePodSingle_Acutian:
					case DebrisType.EscapePodSingle_Andor:
					case DebrisType.EscapePodSingle_Boarine:
					case DebrisType.EscapePodSingle_Burlust:
					case DebrisType.EscapePodSingle_Evuck:
					case DebrisType.EscapePodSingle_Peltian:
					case DebrisType.EscapePodSingle_Skylaxian:
					case DebrisType.EscapePodSingle_Thoraxian:
					{
						size = 32;
						Radius = size/2;
						CountOfRelatedRace = 1;
						break;
					}
				}
				
				// The full and single variants of a race get the same RelatedRace, so both pod
				// arrays share one index per race.
				switch ( this.Type )
				{
					case DebrisType.EscapePod_Acutian:
					case DebrisType.EscapePodSingle_Acutian:
					{
						RelatedRace = RaceType.Acutian;
						break;
					}
					
					
					case DebrisType.EscapePod_Andor:
					case DebrisType.EscapePodSingle_Andor:
					{
						RelatedRace = RaceType.Andor;
						break;
					}
					
					
					case DebrisType.EscapePod_Boarine:
					case DebrisType.EscapePodSingle_Boarine:
					{
						RelatedRace = RaceType.Boarine;
						break;
					}

					
					case DebrisType.EscapePod_Burlust:
					case DebrisType.EscapePodSingle_Burlust:
					{
						RelatedRace = RaceType.Burlust;
						break;
					}

					
					case DebrisType.EscapePod_Evuck:
					case DebrisType.EscapePodSingle_Evuck:
					{
						RelatedRace = RaceType.Evuck;
						break;
					}

					
					case DebrisType.EscapePod_Peltian:
					case DebrisType.EscapePodSingle_Peltian:
					{
						RelatedRace = RaceType.Peltian;
						break;
					}

					
					case DebrisType.EscapePod_Skylaxian:
					case DebrisType.EscapePodSingle_Skylaxian:
					{
						RelatedRace = RaceType.Skylaxian;
						break;
					}

					
					case DebrisType.EscapePod_Thoraxian:
					case DebrisType.EscapePodSingle_Thoraxian:
					{
						RelatedRace = RaceType.Thoraxian;
						break;
					}
				}
				
				break;
			}
			
			
			default:
			{
				throw new Exception("DebrisTypeData.ctor: no switch case defined for Type '" + this.Type + "'!");
			}
		}
		
		// The derived values below are set only for types that get an image; None and Length keep
		// zeros.
		if ( generateImage )
		{
			// Asteroids match none of these three branches, so their multipliers and rotation stay
			// 0 and they are not removed outside the play area.
			if ( IsIceChunk )
			{
				SpeedMinMultiplier = 0.8f;
				SpeedMaxMultiplier = 0.8f;
				RotationSpeedRadiansMax = 0.17453294f;
			}
			if ( IsSpaceJunk )
			{
				RemovedIfOutsidePlayArea = true;
				RotationSpeedRadiansMax = 0.17453294f;
			}
			if ( IsEscapePod )
			{
				RemovedIfOutsidePlayArea = true;
				RotationSpeedRadiansMax = 0.17453294f;
			}
			
			// For example, a 96-pixel ice chunk has radius 48, so ships keep 348 clear and other
			// debris 96.
			MinDistFromShips = 300 + Radius;
			MinDistFromDebris = Radius * 2;
			
			// The full path is "Misc/Battle/" plus the case's path, such as
			// "Misc/Battle/Asteroids/x32_1", and the pixel size is passed along with it. This call
			// goes through Game.Instance, so that instance must exist when Initialize runs.
			Image = Game.Instance.LoadImage( "Misc/Battle/" + path, size, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp, true );
			// Called straight after loading, so each image is checked for loading while its
			// descriptor is built.
			PreloadAllImages();
		}
	}
	
	/// <summary>
	/// Without this guard, a second call would rebuild Lookup and append every descriptor to the
	/// lists a second time.
	/// </summary>
	private static bool HasInitialized = false;
	public static void Initialize()
	{
		if ( HasInitialized )
			return;
		HasInitialized = true;
		
		// The per-size lists must exist before the loop below, because each junk descriptor is
		// added to its size's list.
		for ( SpaceJunkSize Size = SpaceJunkSize.Small; Size < SpaceJunkSize.Length; Size++ )
			SpaceJunksBySize[Size] = new List<DebrisTypeData>();
		
		// The loop starts at None and stops before Length. None gets a descriptor with no category
		// flags, so it is stored in Lookup but added to no list.
		for ( DebrisType Type = DebrisType.None; Type < DebrisType.Length; Type++ )
		{
			DebrisTypeData type = new DebrisTypeData( Type );
			Lookup[(int)Type] = type;
			
			if ( type.IsAsteroid )
				Asteroids.Add( type );
			
			if ( type.IsIceChunk )
				IceChunks.Add( type );
			
			if ( type.IsSpaceJunk )
			{
				SpaceJunks.Add( type );
				SpaceJunksBySize[ type.SpaceJunkSize ].Add( type );
			}
			
			if ( type.IsEscapePod )
			{
				// A count of 1 selects the single-pod array; any other count, which here is only
				// 3, goes to EscapePods.
				if ( type.CountOfRelatedRace == 1 )
					EscapePodsSingle[(int)type.RelatedRace] = type;
				else
					EscapePods[(int)type.RelatedRace] = type;
			}
		}
	}
	
	/// <summary>
	/// The null check covers the None descriptor, which has no image.
	/// </summary>
	public void PreloadAllImages()
	{
		if ( Image != null )
			Image.CheckIfNeedsToLoad();
	}
}
