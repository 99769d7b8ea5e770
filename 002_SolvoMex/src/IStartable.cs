/*
 * Declares a single parameterless Start operation for types that can be started.
 */
#nullable disable
internal interface IStartable
{
  void Start();
}
