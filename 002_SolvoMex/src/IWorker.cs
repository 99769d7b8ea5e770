/*
 * Contract for a worker that reports readiness, exposes untyped state and can be reset.
 */
#nullable disable
internal interface IWorker
{
  bool IsReady();

  object GetState();

  void Reset();
}
