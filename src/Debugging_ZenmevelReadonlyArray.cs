using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Useful for public outputs that should not be changed.
/// 
/// Anything that looks at it externally can only retrieve from it readonly
/// </summary>
public class Debugging_ZenmevelReadonlyArray<T> : IEnumerable<T>
{
	private readonly List<T> list;

	/// <summary>
	/// Pre-fills Size default entries so Length equals Size and indices 0..Size-1 are readable at
	/// once. A negative Size throws from the List constructor.
	/// </summary>
	public Debugging_ZenmevelReadonlyArray( int Size )
	{
		list = new List<T>( Size );
		for ( int i = 0; i < Size; i++ )
			list.Add( default(T) );
	}

	public bool Contains( T Item )
	{
		return list.Contains( Item );
	}

	public int Length
	{
		get { return list.Count; }
	}

	public T this[ int index ]
	{
		get { return list[index]; }
	}

	public IEnumerator<T> GetEnumerator()
	{
		return this.list.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.list.GetEnumerator();
	}
}
