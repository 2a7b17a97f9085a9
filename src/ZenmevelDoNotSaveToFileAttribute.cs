using System;

/// <summary>
/// Marks a class whose instances are never written into save files (settings tables, per-frame
/// drawing helpers); it only documents that, nothing reads it at run time.
/// </summary>
[AttributeUsage( AttributeTargets.Class, AllowMultiple = false, Inherited = false )]
public class ZenmevelDoNotSaveToFileAttribute : Attribute
{
}
