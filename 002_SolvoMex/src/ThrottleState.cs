using System;
using System.Threading;

internal sealed class ThrottleState
{
    private int _requestCount;
    private DateTime _windowStart;
    private readonly Lock _lock = new();
    public string Label = string.Empty;
    /// <summary>
    /// Both limits start at zero until they are configured.
    /// </summary>
    public ushort MaxRequests = 0;
    public ushort WindowSize = 0;
}
