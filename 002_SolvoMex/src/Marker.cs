/// <summary>
/// Declares no members; only its type identity carries meaning.
/// </summary>
internal sealed class Marker
{
}
