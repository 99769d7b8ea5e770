/*
 * Contract for handing out an IWorker instance to callers that need one.
 */
#nullable disable
internal interface IWorkerProvider
{
  IWorker GetWorker();
}
