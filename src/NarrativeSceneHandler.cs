/*
 * Drives a queue of narrative pages kept in World.Instance.QueuedNarrativePages, where only the
 * front page is typed out and rendered. Leaving a page removes it from the queue and queues its
 * images for unloading. NarrativePageGroupEntry writes a group's pages for the log book as month,
 * group number, page count and then the pages, and DeserializeFrom reads them back in that same
 * order. ZenmevelSparseLookup keeps a dictionary for key lookups and a list of the same pair
 * objects in insertion order, so index access and sorting use the list while lookups use the
 * dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NarrativeSceneHandler {
	public static List<GameImage> ImagesToUnloadWhenNotInNarrativePlayback = new List<GameImage>();

	public static bool GetIsActive() {
		return World.Instance.QueuedNarrativePages.Count > 0;
	}

	public static void DoNarrativeStepLogic() {
		if ( World.Instance.QueuedNarrativePages.Count <= 0 ) return;
		NarrativePage Page = World.Instance.QueuedNarrativePages[0];

		float Delta = World.Instance.GetGameDeltaTime( false );

		Page.SecondsSinceLastCharacterAdded += Delta;
		// Adds one character per 0.03 seconds and carries the remainder, so a 0.1 second frame
		// adds three characters and leaves 0.01.
		while ( Page.SecondsSinceLastCharacterAdded >= 0.03f ) {
			Page.SecondsSinceLastCharacterAdded -= 0.03f;
			Page.NumberOfCharactersToShow++;
		}
	}

	public static void RenderNarrative( UnityRenderer R ) {
		if ( World.Instance.QueuedNarrativePages.Count <= 0 )
			return;

		// Every queued page's background, not only the front page's, checks whether it needs
		// loading.
		for ( int i = 0 ; i < World.Instance.QueuedNarrativePages.Count ; i++ )
			if ( World.Instance.QueuedNarrativePages[i].BackgroundImage != null )
				World.Instance.QueuedNarrativePages[i].BackgroundImage.CheckIfNeedsToLoad();

		World.Instance.QueuedNarrativePages[0].RenderPage( R );
	}

	public static void End() {
		for ( int i = 0 ; i < World.Instance.QueuedNarrativePages.Count ; i++ )
			World.Instance.QueuedNarrativePages[i].QueueUnloadImages();
		World.Instance.QueuedNarrativePages.Clear();
	}

	public static void AdvanceToNextPage() {
		if ( World.Instance.QueuedNarrativePages.Count > 0 ) {
			World.Instance.QueuedNarrativePages[0].QueueUnloadImages();
			World.Instance.QueuedNarrativePages.RemoveAt( 0 );
		}
	}
	public static void ClearAllPagesOfCurrentGroup() {
		if ( World.Instance.QueuedNarrativePages.Count > 0 ) {
			NarrativePageGroup Group = World.Instance.QueuedNarrativePages[0].Group;

			// Removes only the leading run of pages in the front page's group and stops at the
			// first page of another group; i-- keeps the index on the slot that RemoveAt just
			// refilled.
			for ( int i = 0 ; i < World.Instance.QueuedNarrativePages.Count ; i++ ) {
				if ( World.Instance.QueuedNarrativePages[i].Group != Group )
					break;
				World.Instance.QueuedNarrativePages[i].QueueUnloadImages();
				World.Instance.QueuedNarrativePages.RemoveAt( i );
				i--;
			}
		}
	}
}

public class NarrativePageGroupEntry : ILogBookLineItem {
	public float SolarMonth;
	public NarrativePageGroup Group;
	public List<NarrativePage> Pages = new List<NarrativePage>();

	/// <summary>
	/// Used by DeserializeFrom, which fills the fields itself.
	/// </summary>
	NarrativePageGroupEntry() {
		//Serializer
	}

	public NarrativePageGroupEntry( NarrativePageGroup Group, float SolarMonth ) {
		this.Group = Group;
		this.SolarMonth = SolarMonth;
	}

	public float GetSolarMonth() {
		return SolarMonth;
	}

	public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork ) {
		// The write order here must match the read order in DeserializeFrom.
		Buffer.AddItem( this.SolarMonth ).AddItem( (int) this.Group );

		Buffer.AddItem( this.Pages.Count );
		for ( int i = 0 ; i < this.Pages.Count ; i++ )
			this.Pages[i].SerializeTo( Buffer, IsForSendingOverNetwork );
	}
	public static NarrativePageGroupEntry DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion ) {
		NarrativePageGroupEntry Result = new NarrativePageGroupEntry();

		Result.SolarMonth = InputBuffer.ReadFloat();
		Result.Group = (NarrativePageGroup) InputBuffer.ReadInt32();

		int Count = InputBuffer.ReadInt32();
		for ( int i = 0 ; i < Count ; i++ )
			Result.Pages.Add( NarrativePage.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );
		return Result;
	}

}
public class ZenmevelSparseLookup<K, T> {
	private readonly Dictionary<K, ZenmevelSparseLookupPair<K, T>> internalCollection = null;
	private readonly List<ZenmevelSparseLookupPair<K, T>> internalList = null;

	private ZenmevelSparseLookup( int Capacity ) {
		if ( Capacity > 0 ) {
			this.internalCollection = new Dictionary<K, ZenmevelSparseLookupPair<K, T>>( Capacity );
			this.internalList = new List<ZenmevelSparseLookupPair<K, T>>( Capacity );
		} else {
			this.internalCollection = new Dictionary<K, ZenmevelSparseLookupPair<K, T>>();
			this.internalList = new List<ZenmevelSparseLookupPair<K, T>>();
		}
	}

	public static ZenmevelSparseLookup<K, T> Create() {
		ZenmevelSparseLookup<K, T> lookup = new ZenmevelSparseLookup<K, T>( 0 );
		return lookup;
	}

	public static ZenmevelSparseLookup<K, T> Create( int Capacity ) {
		ZenmevelSparseLookup<K, T> lookup = new ZenmevelSparseLookup<K, T>( Capacity );
		return lookup;
	}

	public void AddPair( K Key, T Item ) {
		ZenmevelSparseLookupPair<K, T> pair;
		// An existing key has its value replaced in place, so its list position is kept.
		if ( this.internalCollection.ContainsKey( Key ) ) {
			pair = this.internalCollection[Key];
			pair.Value = Item;
		} else {
			pair = new ZenmevelSparseLookupPair<K, T>();
			pair.Key = Key;
			pair.Value = Item;
			this.internalCollection[Key] = pair;
			this.internalList.Add( pair );
		}
	}

	/// <summary>
	/// A missing key returns default(T), which cannot be told apart from a stored default; use
	/// GetHasKey to distinguish them.
	/// </summary>
	public T GetItemForKey( K Key ) {
		if ( !this.internalCollection.ContainsKey( Key ) )
			return default( T );

		return this.internalCollection[Key].Value ;
	}

	public bool GetHasKey( K Key ) {
		return this.internalCollection.ContainsKey( Key );
	}

	public int GetPairCount() {
		return this.internalCollection.Count;
	}

	public ZenmevelSparseLookupPair<K, T> GetPairByIndex( int Index ) {
		return this.internalList[Index];
	}

	public void Clear() {
		this.internalCollection.Clear();
		this.internalList.Clear();
	}

	public void RemovePairByKey( K Key ) {
		this.internalCollection.Remove( Key );
		// Linear scan of the list, since the dictionary does not know the pair's position.
		for ( int i = 0 ; i < this.internalList.Count ; i++ ) {
			if ( this.internalList[i].Key.Equals( Key ) ) {
				this.internalList.RemoveAt( i );
				return;
			}
		}
	}

	public void SetItemForKey( K Key, T Item ) {
		if ( !this.internalCollection.ContainsKey( Key ) )
			AddPair( Key, Item );
		this.internalCollection[Key].Value = Item;
	}

	/// <summary>
	/// Reorders only the list, so GetPairByIndex follows the new order while key lookups are
	/// unaffected.
	/// </summary>
	public void Sort( Comparison<ZenmevelSparseLookupPair<K, T>> Comparer ) {
		this.internalList.Sort( Comparer );
	}

	public T this[K key] {
		get {
			return GetItemForKey( key );
		}
		set {
			SetItemForKey( key, value );
		}
	}

	public bool GetHasAnyKeys() {
		return internalList.Count > 0;
	}
}
public class ZenmevelSparseLookupPair<K, T> {
	public K Key;
	public T Value;
}
