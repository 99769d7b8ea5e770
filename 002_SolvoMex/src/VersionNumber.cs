/*
 * Three-part version number whose default value is 0.0.0.
 */
#nullable disable
internal struct VersionNumber
{
  public int Major;
  public int Minor;
  public int Build;
}
