internal sealed class RemoteFetchJob
{
    private readonly string _source;
    private readonly string _target;

    public RemoteFetchJob(string source, string target)
    {
        _source = source;
        _target = target;
    }

    /// <summary>
    /// Returns the fetch's task, so the caller can await it and catch an exception from FetchAsync.
    /// </summary>
    public async Task Start()
    {
        await CacheHelper.FetchAsync(_source, _target);
    }
}
