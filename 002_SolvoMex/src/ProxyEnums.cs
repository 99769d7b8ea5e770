using System;

/// <summary>
/// How a request or tunnel is routed. Line flags (PrimaryLine, GameServer, ExtraLine, Login,
/// Fleet) name a proxy line; the others need the request itself, so a CONNECT carrying one of them
/// is relayed to the HTTPS listener.
/// </summary>
[Flags]
internal enum ProxyTarget
{
    None = 0,
    Block = 1,
    Redirect = 2,
    SetHeader = 4,
    AppendHeader = 8,
    Unlock = 16,
    UnlockAlt = 32,
    Android = 64,
    PrimaryLine = 128,
    GameServer = 256,
    ExtraLine = 512,
    Login = 1024,
    Fleet = 2048,
}

internal enum ConnectionKind
{
    Primary,
    Relocated,
    Android,
    GameServer,
    GameServerSlow,
    Extra,
    Login,
    Fleet,
}

/// <summary>
/// Keys of the extra values modules attach to a request while it passes through them.
/// </summary>
internal enum HeaderKey
{
    KeepOriginal,
    ResumePartial,
    Relocated,
    NoObfuscation,
    DeviceId,
    ServerFilter,
    HideHead,
    BufferBody,
}

/// <summary>
/// The request method as the proxy dispatches on it; methods without a branch of their own are
/// Other.
/// </summary>
internal enum ProxyMode
{
    Other,
    Get,
    Post,
    Put,
    Head,
    Options,
    Patch,
}

internal enum CacheDirective
{
    Default,
    Verify,
    Override,
}

internal enum HttpVersionType
{
    Unknown,
    Http10,
    Http11,
    Http2,
    Http3,
}
