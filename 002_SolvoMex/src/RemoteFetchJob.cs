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
    /// As an async void method, any exception from FetchAsync cannot be awaited or caught by the
    /// caller.
    /// </summary>
    public async void Start()
    {
        await CacheHelper.FetchAsync(_source, _target);
    }
}
