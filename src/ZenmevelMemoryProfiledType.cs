/*
 * Tracks every instance of derived classes through weak references and, on demand, writes a
 * per-type report of how many objects died, survived or newly appeared since the previous sample.
 * The base constructor registers each object. DoSample then checks each entry, updates its alive
 * flag and tallies the change by runtime type. It overwrites ZenmevelProfiling.txt in the local
 * application data folder, then compacts the entry list once null slots outnumber the rest.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// This is entirely for profiling.
/// </summary>
public abstract class ZenmevelMemoryProfiledType
{
	#region profiling
	private class ZenmevelMemoryProfilingEntry
	{
		/// <summary>
		/// Weak, so registration never keeps the profiled object alive.
		/// </summary>
		public WeakReference WeakReference;
		public Type ReferencedObjectType;
		/// <summary>
		/// Starts false, so the first sample that sees an object counts it as WasNotAliveAndNowIs.
		/// </summary>
		public bool WasAliveAtLastSample;

		public ZenmevelMemoryProfilingEntry( ZenmevelMemoryProfiledType Object )
		{
			WeakReference = new WeakReference(Object);
			ReferencedObjectType = Object.GetType();
			WasAliveAtLastSample = false;
		}
	}
	private class ZenmevelMemoryProfilingSummaryItem
	{
		public Type SummaryItemType;
		public int CountOfWasAliveAndIsNoLonger;
		public int CountOfWasAliveAndIsStill;
		public int CountOfWasNotAliveAndNowIs;
			
		public ZenmevelMemoryProfilingSummaryItem( Type SummaryItemType )
		{
			this.SummaryItemType = SummaryItemType;
			this.CountOfWasAliveAndIsNoLonger = 0;
			this.CountOfWasAliveAndIsStill = 0;
			this.CountOfWasNotAliveAndNowIs = 0;
		}
	}

	/// <summary>
	/// Not readonly because DoSample swaps in a compacted list; null slots are entries that have
	/// already been forgotten.
	/// </summary>
	private static List<ZenmevelMemoryProfilingEntry> entries = new List<ZenmevelMemoryProfilingEntry>();
	private static readonly List<ZenmevelMemoryProfilingSummaryItem> tempDebugSummaryItems = new List<ZenmevelMemoryProfilingSummaryItem>();
	#endregion
	protected ZenmevelMemoryProfiledType()
	{
		entries.Add( new ZenmevelMemoryProfilingEntry(this) );
	}

	public static void DoSample( string OptionalSampleTitle, bool DoGarbageCollectionBeforeSample )
	{
		tempDebugSummaryItems.Clear();

		String filePath = Configuration.GetLocalApplicationDataFolder() + "ZenmevelProfiling.txt";
		if ( File.Exists(filePath) )
			File.Delete( filePath);

		// A forced full collection makes unreachable objects show as dead in this sample, instead
		// of whenever the collector next runs.
		if ( DoGarbageCollectionBeforeSample )
			GC.Collect( GC.MaxGeneration, GCCollectionMode.Forced );

		// Counts null slots anywhere in the list that earlier samples left behind; slots nulled
		// during this pass are not included.
		int countOfEmptyAtBeginning = 0;
		for ( int i = 0; i < entries.Count; i++ )
		{
			ZenmevelMemoryProfilingEntry entry = entries[i];
			if ( entry == null )
			{
				countOfEmptyAtBeginning++;
				continue;
			}

			bool previouslyAlive = entry.WasAliveAtLastSample;
			bool currentlyAlive;

			if ( entry.WeakReference.IsAlive )
			{
				//we don't bother looking at it at all, in this case
				currentlyAlive = true;
			}
			else
			{
				currentlyAlive = false;
				// An entry is dropped only on its second dead sample in a row. The first dead
				// sample counts it under WasAliveAndIsNoLonger, and the second counts it nowhere.
				if ( previouslyAlive == false )
				{
					//this is the last time we'll log it, as we are going to forget it because it
					//has been two samples since it was found to be unreferenced
					entries[i] = null;
				}
			}

			entry.WasAliveAtLastSample = currentlyAlive;

			//now, handle the summary details
			{
				ZenmevelMemoryProfilingSummaryItem itemToRecordDataIn = null;
				for ( int j = 0; j < tempDebugSummaryItems.Count; j++ )
				{
					ZenmevelMemoryProfilingSummaryItem potentialItem = tempDebugSummaryItems[j];
					if ( potentialItem.SummaryItemType != entry.ReferencedObjectType )
						continue;
					itemToRecordDataIn = potentialItem;
					break;
				}
				if ( itemToRecordDataIn == null )
				{
					itemToRecordDataIn = new ZenmevelMemoryProfilingSummaryItem( entry.ReferencedObjectType );
					tempDebugSummaryItems.Add( itemToRecordDataIn );
				}

				// An entry that is dead twice in a row increments no counter, yet its type still
				// gets a row, possibly all zeros.
				if ( previouslyAlive && !currentlyAlive )
					itemToRecordDataIn.CountOfWasAliveAndIsNoLonger++;
				if ( previouslyAlive && currentlyAlive )
					itemToRecordDataIn.CountOfWasAliveAndIsStill++;
				if ( !previouslyAlive && currentlyAlive )
					itemToRecordDataIn.CountOfWasNotAliveAndNowIs++;
			}
		}

		tempDebugSummaryItems.Sort( delegate( ZenmevelMemoryProfilingSummaryItem Left, ZenmevelMemoryProfilingSummaryItem Right )
		{
			// Sorted by live objects (still plus new) descending, then by type name; a type with 3
			// still and 1 new (4) comes after one with 0 still and 5 new (5).
			int result = (Right.CountOfWasAliveAndIsStill + Right.CountOfWasNotAliveAndNowIs).CompareTo(
				Left.CountOfWasAliveAndIsStill + Left.CountOfWasNotAliveAndNowIs );
			if ( result != 0 )
				return result;
			return Left.SummaryItemType.Name.CompareTo( Right.SummaryItemType.Name );
		} );

		using ( StreamWriter writer = new StreamWriter(filePath) )
		{
			writer.Write( DateTime.Now.ToString() );
			if ( OptionalSampleTitle != null && OptionalSampleTitle.Length > 0 )
			{
				writer.Write( ' ' );
				writer.Write( OptionalSampleTitle );
			}

			writer.Write( Environment.NewLine );
			writer.Write( "TypeName" );
			writer.Write( "\tWasAliveAndIsNoLonger" );
			writer.Write( "\tWasAliveAndStillIs" );
			writer.Write( "\tWasNotAliveAndNowIs" );
			writer.Write( Environment.NewLine );

			for ( int i = 0; i < tempDebugSummaryItems.Count; i++ )
			{
				ZenmevelMemoryProfilingSummaryItem item = tempDebugSummaryItems[i];
				writer.Write( item.SummaryItemType.Name );
				writer.Write( '\t' );
				writer.Write( item.CountOfWasAliveAndIsNoLonger );
				writer.Write( '\t' );
				writer.Write( item.CountOfWasAliveAndIsStill );
				writer.Write( '\t' );
				writer.Write( item.CountOfWasNotAliveAndNowIs );
				writer.Write( Environment.NewLine );
			}
			writer.Close();
		}
		tempDebugSummaryItems.Clear();

		//now: might it be wise to clear away all the fully-emptied items that have been dead for awhile?
		if ( countOfEmptyAtBeginning * 2 > entries.Count )
		{
			// Rebuild without the nulls: for example, 10 entries with 6 null gives 12 > 10 and
			// leaves 4 entries.
			List<ZenmevelMemoryProfilingEntry> backup = entries;
			entries = new List<ZenmevelMemoryProfilingEntry>();
			for ( int i = 0; i < backup.Count; i++ )
			{
				ZenmevelMemoryProfilingEntry entry = backup[i];
				if ( entry == null )
					continue;
				entries.Add( entry );
			}
			backup.Clear();
		}
	}
}
