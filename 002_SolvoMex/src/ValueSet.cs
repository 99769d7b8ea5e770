using System.Collections.Generic;

/// <summary>
/// A set built from the values it is given.
/// </summary>
internal sealed class ValueSet<T>(params T[] values) : HashSet<T>(values)
{
}
