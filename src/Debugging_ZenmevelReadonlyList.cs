using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Useful for public outputs that should not be changed.
/// 
/// Anything that looks at it externally can only retrieve from it readonly
/// </summary>
public class Debugging_ZenmevelReadonlyList<T> : IEnumerable<T>
{
	/// <summary>
	/// Only reads are exposed. The list itself is never handed out, only its enumerator, which
	/// throws if the list changes mid-loop.
	/// </summary>
	private readonly List<T> list = new List<T>();

	public bool Contains( T Item )
	{
		return list.Contains( Item );
	}

	public int Count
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
