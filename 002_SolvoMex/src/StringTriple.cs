/*
 * Groups three strings in one value; each field defaults to null.
 */
#nullable disable
internal struct StringTriple
{
  public string FirstText;
  public string SecondText;
  public string ThirdText;
}
