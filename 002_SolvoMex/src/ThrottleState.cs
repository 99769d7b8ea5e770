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

    /// <summary>
    /// When this endpoint was taken out of use; default while it is usable.
    /// </summary>
    private DateTime _failedAt;

    public DateTime GetFailedAt()
    {
        using (_lock.EnterScope()) return _failedAt;
    }

    /// <summary>
    /// Puts the endpoint back in use and starts a new failure count.
    /// </summary>
    public void Restore()
    {
        using (_lock.EnterScope())
        {
            _failedAt = default;
            _requestCount = 0;
        }
    }

    /// <summary>
    /// Counts a failure in the current window of WindowSize seconds; more than MaxRequests
    /// failures in one window take the endpoint out of use.
    /// </summary>
    public void ReportFailure()
    {
        using (_lock.EnterScope())
        {
            var now = DateTime.Now;
            if ((now - _windowStart).TotalSeconds > WindowSize)
            {
                _windowStart = now;
                _requestCount = 0;
            }
            _requestCount++;
            if (_requestCount > MaxRequests) _failedAt = now;
        }
    }

    public void ReportSuccess()
    {
        using (_lock.EnterScope()) _requestCount = 0;
    }
}
