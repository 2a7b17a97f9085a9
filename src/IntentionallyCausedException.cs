/*
 * An Exception subclass whose constructor only passes its message to the base class.
 */
#pragma warning disable 0168
using System;
using System.Xml.Serialization;
using Steamworks;
using UnityEngine;

public class IntentionallyCausedException : Exception
{
	public IntentionallyCausedException( String Message ) : base( Message )
	{	}
}
