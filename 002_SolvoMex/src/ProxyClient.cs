/*
 * Handles each request that reaches a local HTTP proxy. ProxyVoid first lets RunStaticResource,
 * RunOption or RunStatusReport answer GET, OPTIONS and POST requests locally, and hands WebSocket
 * upgrades on one path to SocketHub. Next, every registered ResourceHandler in turn may rewrite
 * the target URI, the headers and the ProxyTarget flags. Those flags pick the upstream: a
 * ThrottleState from an unlock, relocated or Android line, a proxy line reached through a
 * WebProxy, or a direct send. The reply is either streamed through WriteResponseData or buffered,
 * decoded, rewritten and sent whole, and a short GET body can be resumed in a second loop pass.
 * ConnectThroughLine separately opens a socket tunnel through a proxy line, with retries.
 */
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Primitives;
using SolvoMex.AppWindows;
using SolvoMex.Global;
using SolvoMex.Helper;
using SolvoMex.Lib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using ModuleStatus = SolvoMex.ModuleStatus;
using ModulesStatus = SolvoMex.ModulesStatus;

internal sealed partial class ProxyClient : HttpResponses
{
    public ProxyClient()
    {
    }

    #region ProxyVoid
    /// <summary>
    /// Runs one request end to end. It returns with nothing written when the request is blocked,
    /// when a module reports it handled the request itself, or when the first upstream send yields
    /// no response.
    /// </summary>
    public async Task ProxyVoid(Microsoft.AspNetCore.Http.HttpContext httpContext, HttpRequestInfo context)
    {
        // Only GET, OPTIONS and POST have local handlers; every other mode goes straight on to
        // proxying.
        bool handled;
        switch (context.GetMode())
        {
            case ProxyMode.Get:
                handled = await RunStaticResource(httpContext, context);
                break;
            case ProxyMode.Options:
                handled = await RunOption(httpContext, context);
                break;
            case ProxyMode.Post:
                handled = await RunStatusReport(httpContext, context);
                break;
            default:
                handled = false;
                break;
        }
        // A true result means the local handler has already written the whole response.
        if (handled)
            return;

        var URL = new Uri(context.GetUrl());
        // Only a WebSocket upgrade on this one path goes to SocketHub; ordinary requests on the
        // same path are proxied like any other.
        if (URL.AbsolutePath == StringDecoder.Decode(-2123410809) && httpContext.WebSockets.IsWebSocketRequest)
        {
            await SocketHub.AcceptAsync(httpContext);
            return;
        }

        // Copies the request headers into a case-insensitive dictionary, so modules and the flag
        // steps below can edit them and lookups match whatever casing the client used.
        var reqheader = new Dictionary<string, StringValues>(context.GetHeaders(), StringComparer.OrdinalIgnoreCase);
        URL = GetRequestURL(URL, reqheader);
        ProxyTarget config = ProxyTarget.None;
        (bool nextLoop, Uri requestUri, ProxyTarget cfg) taskLoop = (false, URL, config);
        // Response headers asked for by modules; later they are added only where the upstream
        // response lacks that header.
        var modifyResHeader = new Dictionary<string, string>();
        // Per-request options keyed by HeaderKey; later steps test keys such as KeepOriginal,
        // Relocated, DeviceId, ServerFilter, HideHead, BufferBody and ResumePartial.
        var extra = new Dictionary<HeaderKey, string>();
        foreach (ResourceHandler module in RuntimeState.ServerProfiles.Values)
        {
            taskLoop = await module.ProcessClientConnectionAsync(httpContext, context, taskLoop.requestUri, reqheader, modifyResHeader, taskLoop.cfg, extra);
            if (taskLoop.nextLoop) return;
        }

        URL = taskLoop.requestUri;
        config = taskLoop.cfg;

        // The registry chooses the flags from the URL only when no module set any.
        if (config == ProxyTarget.None) config = ProxyLineRegistry.GetConfig(URL);

        // A blocked request ends here without anything being written to the client.
        if ((config & ProxyTarget.Block) > 0) return;

        // Redirect answers 302 only when the registry has a non-blank target; otherwise the
        // request is proxied using the other flags.
        if ((config & ProxyTarget.Redirect) > 0)
        {
            var resurl = ProxyLineRegistry.GetRedirectUrl(URL);
            if (!string.IsNullOrWhiteSpace(resurl))
            {
                var dicextra = new Dictionary<string, StringValues>(StringComparer.OrdinalIgnoreCase) { { StringDecoder.Decode(-2123407292), resurl } };
                await SendHttpResponse(httpContext, 302, null, dicextra, null);
                return;
            }
        }

        // SetHeader wins over AppendHeader. Appending to an absent header casts an empty
        // StringValues to a null string, so the header becomes just the fixed suffix.
        if ((config & ProxyTarget.SetHeader) > 0) reqheader[StringDecoder.Decode(-2123406226)] = StringDecoder.Decode(-2123410774);
        else if ((config & ProxyTarget.AppendHeader) > 0) reqheader[StringDecoder.Decode(-2123406226)] = (string)reqheader.GetValueOrDefault(StringDecoder.Decode(-2123406226)) + StringDecoder.Decode(-2123409592);

        // Lower-cased so the extension sets match, e.g. "/v/clip.MP4" gives ".mp4"; a path without
        // an extension gives an empty string.
        var ext = System.IO.Path.GetExtension(URL.AbsolutePath).ToLower();

        // HEAD and PUT requests marked Unlock are moved to the primary line instead.
        if ((context.GetMode() == ProxyMode.Head || context.GetMode() == ProxyMode.Put) && (config & ProxyTarget.Unlock) > 0)
        {
            config &= ~ProxyTarget.Unlock;
            config |= ProxyTarget.PrimaryLine;
        }

        bool custom = false;
        // The media rule below applies only in one network mode, and only to GET and PATCH
        // requests that are marked Unlock or go to a special host.
        if (RuntimeState.GetNetworkMode() == StringDecoder.Decode(-2123429728))
        {
            if (context.GetMode() == ProxyMode.Get || context.GetMode() == ProxyMode.Patch)
                custom = ((config & ProxyTarget.Unlock) > 0) || (ProxyLineRegistry.IsSpecialHost(URL.Host));
        }

        if (custom)
        {
            // A media extension, other than the one excluded, replaces the whole flag set with
            // Android alone, dropping every other flag, unless a module set KeepOriginal.
            if (ext != StringDecoder.Decode(-2123400051) && FileExtensions.MediaExtensions.Contains(ext))
                if (!extra.ContainsKey(HeaderKey.KeepOriginal))
                    config = ProxyTarget.Android;
        }

        // On any scheme but the one checked here, Unlock requests for plain-file extensions go
        // through the primary line instead.
        if (URL.Scheme != StringDecoder.Decode(-2123407167) && ((config & ProxyTarget.Unlock) > 0))
            if (FileExtensions.PlainExtensions.Contains(ext))
            {
                config &= ~ProxyTarget.Unlock;
                config |= ProxyTarget.PrimaryLine;
            }

        bool resumePartial = false;
        // A module can ask for resuming, but the unlock and Android routes switch it off again,
        // and so does a 206 first answer.
        if (extra.ContainsKey(HeaderKey.ResumePartial)) resumePartial = true;

        System.Net.Http.HttpResponseMessage? response = null;
        WebProxy? webProxy = null;

        // The target as sent upstream; the proxy-line branch replaces it with a hex-encoded host
        // form.
        string requestUrl = URL.Scheme + StringDecoder.Decode(-2123407230) + URL.Authority + URL.PathAndQuery;

        // The state below outlives one loop pass: didReadLength adds up bytes across the first and
        // resumed passes, memoryStream keeps the buffered body, and didGameChunkedHandled makes
        // the four-byte XOR happen at most once.
        ThrottleState? unlockAcgProxy = null;
        bool xorStreamHeader = false;
        bool didGameChunkedHandled = false;
        bool isResumeRequest = false;
        bool didRedirect = false;
        bool didGameFileChunked = false;
        long contentLength = -1;
        bool didModifyGameHttps = false;
        int didReadLength = 0;
        MemoryStream? memoryStream = null;

        // The first pass sends the request as routed. A pass that ends short sets isResumeRequest
        // and continues; every other path breaks or returns.
        while (true)
        {
            try
            {
                // A resumed request ignores the route flags and is sent directly, reusing the
                // WebProxy from the first pass, which stays null unless a proxy line was used.
                // Resuming can only follow the proxy-line or direct branch, because the other two
                // branches clear resumePartial.
                if (isResumeRequest)
                {
                    response = await HttpHelper.HttpSend(context.GetMethod(), requestUrl,
                        reqheader, httpContext.Request.Body, 0, webProxy);
                }
                else if ((config & ProxyTarget.Unlock) > 0 || (config & ProxyTarget.UnlockAlt) > 0 || extra.ContainsKey(HeaderKey.Relocated))
                {
                    // Relocated takes priority over Unlock and UnlockAlt. A missing line or a null
                    // ThrottleState throws, the catch swallows the exception, response stays null,
                    // and the request ends with nothing sent.
                    if (extra.ContainsKey(HeaderKey.Relocated))
                        unlockAcgProxy = ProxyLineRegistry.GetLine(ConnectionKind.Relocated)?.NextPrimary();
                    else
                        unlockAcgProxy = ProxyLineRegistry.GetLine(ConnectionKind.Primary)?.NextPrimary();
                    if (unlockAcgProxy == null)
                        throw new Exception(StringDecoder.Decode(-2123410732));

                    response = await HttpHelper.HttpSendByUnlockACGWebHttpProxy(unlockAcgProxy,
                        context.GetMethod(), requestUrl, reqheader, httpContext.Request.Body, extra);
                    // Marks the body for the four-byte XOR below, unless a response header turns
                    // it off.
                    xorStreamHeader = true;
                    resumePartial = false;
                }
                else if ((config & ProxyTarget.Android) > 0)
                {
                    unlockAcgProxy = ProxyLineRegistry.GetLine(ConnectionKind.Android)?.NextPrimary();
                    if (unlockAcgProxy == null)
                    {
                        throw new Exception(StringDecoder.Decode(-2123410732));
                    }

                    // Added with a null value, so the key works as a flag.
                    extra[HeaderKey.NoObfuscation] = null!;

                    response = await HttpHelper.HttpSendByUnlockACGWebHttpProxy(unlockAcgProxy,
                        context.GetMethod(), requestUrl, reqheader, httpContext.Request.Body, extra);
                    xorStreamHeader = true;
                    resumePartial = false;
                }
                else
                {
                    ProxyLineInfo? preBackupNetWork = null;

                    // The first matching flag picks the line. GameServer uses the slow line for
                    // hosts that IsDevServerHost accepts.
                    if ((config & ProxyTarget.PrimaryLine) > 0) preBackupNetWork = ProxyLineRegistry.GetLine(ConnectionKind.Primary);
                    else if ((config & ProxyTarget.GameServer) > 0) preBackupNetWork = ProxyLineRegistry.IsDevServerHost(URL.Host) ? ProxyLineRegistry.GetLine(ConnectionKind.GameServerSlow) : ProxyLineRegistry.GetLine(ConnectionKind.GameServer);
                    else if ((config & ProxyTarget.ExtraLine) > 0) preBackupNetWork = ProxyLineRegistry.GetLine(ConnectionKind.Extra);
                    else if ((config & ProxyTarget.Login) > 0) preBackupNetWork = ProxyLineRegistry.GetLine(ConnectionKind.Login);
                    else if ((config & ProxyTarget.Fleet) > 0) preBackupNetWork = ProxyLineRegistry.GetLine(ConnectionKind.Fleet);
                    else
                    {
                        // With no line flag set, the line comes from a per-device table keyed by
                        // the DeviceId option. The configured NetworkLine is tried first, then a
                        // default entry name.
                        if (extra.TryGetValue(HeaderKey.DeviceId, out var deviceid) && !string.IsNullOrEmpty(deviceid))
                        {
                            if (RuntimeState.ProxyLinesByHost.ContainsKey(deviceid))
                            {
                                if (RuntimeState.ProxyLinesByHost[deviceid].TryGetValue(SettingsProvider.Config.NetworkLine, out var plf))
                                    preBackupNetWork = plf;
                                else if (RuntimeState.ProxyLinesByHost[deviceid].TryGetValue(StringDecoder.Decode(-2123410739), out var pln))
                                    preBackupNetWork = pln;
                            }
                        }
                    }

                    if (preBackupNetWork != null)
                    {
                        // The endpoint host comes from the next secondary's Label. The line's Port
                        // is used with SSL unless SSL is off in settings or that port is 0, in
                        // which case NextPort gives a plain port.
                        var secondary = preBackupNetWork.NextSecondary();
                        string proxyHost = secondary.Label;
                        int proxyPort = preBackupNetWork.Port;
                        bool useSsl = true;
                        if (!SettingsProvider.Config.ProxyUseSsl || proxyPort == 0)
                        {
                            proxyPort = preBackupNetWork.NextPort();
                            useSsl = false;
                        }

                        // A "host:port" label overrides both the host and the port, e.g.
                        // "edge:8443" gives host "edge" and port 8443. A port that does not parse
                        // is ignored and the earlier port is kept.
                        var hostParts = proxyHost.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                        if (hostParts.Length != 0) proxyHost = hostParts[0];
                        if (hostParts.Length > 1)
                        {
                            try
                            {
                                proxyPort = Convert.ToInt32(hostParts[1]);
                            }
                            catch
                            {
                            }
                        }

                        // Builds the proxy URL with the TLS or plain scheme chosen above.
                        string proxyUrl = (useSsl ? StringDecoder.Decode(-2123407167) : StringDecoder.Decode(-2123407146)) + StringDecoder.Decode(-2123407230) + proxyHost + StringDecoder.Decode(-2123406990) + proxyPort.ToString();
                        // The proxy authenticates with RuntimeState's user name.
                        webProxy = new WebProxy(proxyUrl)
                        {
                            Credentials = new NetworkCredential(RuntimeState.GetUserName(), StringDecoder.Decode(-2123418526))
                        };

                        // The target host is sent as lowercase hex of its ASCII bytes, e.g.
                        // "ab.com" becomes "61622e636f6d", followed by a fixed domain suffix.
                        requestUrl = Convert.ToHexStringLower(Encoding.ASCII.GetBytes(URL.Host));
                        string portSuffix = string.Empty;
                        // A port is kept in the URL only when it is not the default for its
                        // scheme, e.g. ":8080".
                        if ((URL.Scheme == StringDecoder.Decode(-2123407146) && URL.Port != 80) || (URL.Scheme == StringDecoder.Decode(-2123407167) && URL.Port != 443))
                            portSuffix = StringDecoder.Decode(-2123406990) + URL.Port.ToString();
                        requestUrl = URL.Scheme + StringDecoder.Decode(-2123407245) + requestUrl + StringDecoder.Decode(-2123407264) + portSuffix + URL.PathAndQuery;
                    }

                    // Sent directly when no proxy line was found, because webProxy is then null.
                    response = await HttpHelper.HttpSend(context.GetMethod(), requestUrl,
                        reqheader, httpContext.Request.Body, 0, webProxy);
                }
            }
            catch
            {
            }

            // A failed first-pass send leaves response null. The line's ThrottleState, if any,
            // records the failure, and nothing is written to the client.
            if (response == null)
            {
                unlockAcgProxy?.ReportFailure();
                return;
            }

            // Any response counts as success for the ThrottleState, whatever its status code.
            unlockAcgProxy?.ReportSuccess();
            var respHeaders = HttpHelper.GetHeaderByResponse(response);

            // Holds the headers that will reach the client: respHeaders minus the dropped and
            // control names.
            var resheader = new Dictionary<string, StringValues>(StringComparer.OrdinalIgnoreCase);
            string contentEncoding = string.Empty;
            if (respHeaders.TryGetValue(StringDecoder.Decode(-2123403269), out var ce))
                contentEncoding = ce.ToString();

            string serverFilter = string.Empty;
            // A ServerFilter option with an empty value falls back to a fixed default filter.
            if (extra.TryGetValue(HeaderKey.ServerFilter, out var filter))
            {
                if (!string.IsNullOrEmpty(filter))
                    serverFilter = filter;
                else
                    serverFilter = StringDecoder.Decode(-2123410693);
            }

            string hideHead = string.Empty;
            if (extra.TryGetValue(HeaderKey.HideHead, out var hh))
                if (!string.IsNullOrEmpty(hh))
                    hideHead = hh;

            System.IO.Stream bodyStream = null!;

            if (!isResumeRequest)
            {
                // Resuming is turned off when the first answer is already 206.
                if (response.StatusCode == System.Net.HttpStatusCode.PartialContent)
                    resumePartial = false;

                // 强制客户端的HTTP节点为原始指向
                if (respHeaders.TryGetValue(StringDecoder.Decode(-2123407292), out var loc))
                {
                    string locStr = loc.ToString();
                    // Only absolute values with one of two prefixes are parsed; relative values
                    // pass through unchanged.
                    if (locStr.StartsWith(StringDecoder.Decode(-2123404371)) || locStr.StartsWith(StringDecoder.Decode(-2123404698)))
                    {
                        var uri = new Uri(locStr);
                        if (uri.Host.EndsWith(StringDecoder.Decode(-2123407264)))
                        {
                            respHeaders[StringDecoder.Decode(-2123407292)] = (context.GetUrl());
                        }
                    }
                }

                // HTML rewriting needs a non-None route or a filter, plus one response header
                // whose value contains a marker string.
                didModifyGameHttps = (config != ProxyTarget.None || !string.IsNullOrEmpty(serverFilter))
                                      && (respHeaders.ContainsKey(StringDecoder.Decode(-2123403553))
                                      && respHeaders.TryGetValue(StringDecoder.Decode(-2123403553), out var itur)
                                      && itur.ToString().IndexOf(StringDecoder.Decode(-2123400035)) > -1);

                // When true, the body is collected in memoryStream and the status and headers are
                // held back until after the body has been rewritten.
                didRedirect = didModifyGameHttps || extra.ContainsKey(HeaderKey.BufferBody);

                // Header names to drop, compared against lower-cased keys. A third name is added
                // when the body is buffered or its encoding is one of three values.
                var ignores = new HashSet<string>() { StringDecoder.Decode(-2123399622), StringDecoder.Decode(-2123399610) };
                if (didRedirect || contentEncoding == StringDecoder.Decode(-2123403511) || contentEncoding == StringDecoder.Decode(-2123403468) || contentEncoding == StringDecoder.Decode(-2123403487))
                    ignores.UnionWith(new ValueSet<string>(StringDecoder.Decode(-2123399599)));

                // Module headers only fill gaps; an upstream header with the same name is kept.
                if (modifyResHeader.Count > 0)
                {
                    foreach (var header in modifyResHeader)
                    {
                        if (!respHeaders.ContainsKey(header.Key))
                            respHeaders[header.Key] = header.Value;
                    }
                }

                // This control header is always removed. A matching value turns the XOR off.
                if (respHeaders.TryGetValue(StringDecoder.Decode(-2123403335), out var hc))
                {
                    if (hc == StringDecoder.Decode(-2123399514))
                        xorStreamHeader = false;
                    respHeaders.Remove(StringDecoder.Decode(-2123403335));
                }

                // This second control header is also removed. Its presence forces buffering and
                // marks the body for the XOR and gunzip steps at the end.
                if (respHeaders.TryGetValue(StringDecoder.Decode(-2123403300), out var fh))
                {
                    if (fh == StringDecoder.Decode(-2123399514))
                        xorStreamHeader = false;
                    respHeaders.Remove(StringDecoder.Decode(-2123403300));
                    didRedirect = true;
                    didGameFileChunked = true;
                }

                // 依次处理响应头
                foreach (var resh in respHeaders)
                {
                    var lk = resh.Key.ToLower();
                    // When the JSON-list header is present, this other header is dropped and the
                    // list takes its place.
                    if (lk == StringDecoder.Decode(-2123403428) && respHeaders.ContainsKey(StringDecoder.Decode(-2123410717)))
                        continue;

                    // Expands a JSON array of strings into one multi-valued header, e.g. ["a=1","
                    // b=2"] gives "a=1" and "b=2". Malformed JSON is ignored, and the JSON header
                    // itself never reaches the client.
                    if (lk == StringDecoder.Decode(-2123410717))
                    {
                        try
                        {
                            var ja = JsonNode.Parse(resh.Value.ToString()) as JsonArray;
                            if (ja != null)
                            {
                                var lstCookie = new List<string>();
                                foreach (var obj in ja)
                                {
                                    if (obj is JsonValue jv && jv.TryGetValue<string>(out var cstr))
                                    {
                                        lstCookie.Add(cstr.TrimStart());
                                    }
                                }
                                if (lstCookie.Count > 0) resheader[StringDecoder.Decode(-2123410924)] = (new Microsoft.Extensions.Primitives.StringValues(lstCookie.ToArray()));
                            }
                        }
                        catch
                        {
                        }
                        continue;
                    }

                    if (lk == StringDecoder.Decode(-2123399622))
                        continue;

                    if (ignores.Contains(lk))
                        continue;

                    resheader[resh.Key] = resh.Value;
                }

                // contentLength stays -1 when unknown, so the short-body check below never fires.
                if (response.Content.Headers.ContentLength.HasValue)
                    contentLength = response.Content.Headers.ContentLength.Value;

                // 获取响应内容流并处理content-encoding
                var respStream = await response.Content.ReadAsStreamAsync();
                // The body is read through a stream decoded according to content-encoding.
                bodyStream = HttpHelper.GetStreamByContentEncoding(respStream, contentEncoding);

                // The streaming path sends the status and headers now, before the body.
                if (!didRedirect)
                {
                    await SendHttpResponse(httpContext, (int)response.StatusCode, null, resheader, null);
                }
            }
            else
            {
                // A resumed request accepts only 206. Anything else ends the request with only the
                // bytes already sent.
                if (response.StatusCode != System.Net.HttpStatusCode.PartialContent)
                {
                    response.Dispose();
                    return;
                }

                var respStream = await response.Content.ReadAsStreamAsync();
                bodyStream = HttpHelper.GetStreamByContentEncoding(respStream, contentEncoding);
            }

            try
            {
                byte[]? responseBody = null;

                // Kept across a resume, so the resumed bytes are added to the first pass's.
                if (didRedirect)
                    memoryStream ??= new MemoryStream();
                // One 20480-byte buffer is reused for every read. heldLength counts bytes kept at
                // its start while the code waits until more than four bytes have arrived.
                byte[] buffer = new byte[20480];
                int heldLength = 0;
                int readLength = 0;
                readLength = bodyStream.Read(buffer, heldLength, buffer.Length - heldLength);

                while (readLength > 0)
                {
                    didReadLength += readLength;

                    // XORs the first four body bytes once per request. Reads of 2 and then 5 bytes
                    // give held 2, a combined 7, XOR applied, and all 7 written. A stream that
                    // ends with 3 bytes or fewer writes them unchanged.
                    if (xorStreamHeader && !didGameChunkedHandled)
                    {
                        if (readLength + heldLength > 3)
                        {
                            buffer[0] = (byte)(buffer[0] ^ 0x53);
                            buffer[1] = (byte)(buffer[1] ^ 0x54);
                            buffer[2] = (byte)(buffer[2] ^ 0x4c);
                            buffer[3] = (byte)(buffer[3] ^ 0x4e);
                            readLength = readLength + heldLength;
                            heldLength = 0;
                            didGameChunkedHandled = true;
                        }
                        else
                        {
                            heldLength = heldLength + readLength;
                            readLength = bodyStream.Read(buffer, heldLength, buffer.Length - heldLength);
                            if (readLength > 0) continue;
                            readLength = readLength + heldLength;
                            heldLength = 0;
                            didGameChunkedHandled = true;
                        }
                    }

                    // Writes into memoryStream while buffering; otherwise writes straight to the
                    // client.
                    await WriteResponseData(httpContext, memoryStream, buffer, 0, readLength);

                    if (memoryStream != null) memoryStream.Flush();

                    readLength = bodyStream.Read(buffer, heldLength, buffer.Length - heldLength);
                }

                // A GET body shorter than its first announced length is resumed from the bytes
                // read so far, e.g. 600 of 1000. contentLength is set only on the first pass, so
                // it always holds the full total.
                if (didReadLength < contentLength && resumePartial && context.GetMode() == ProxyMode.Get)
                {
                    // Stops instead of resuming once the client has gone.
                    if (httpContext.RequestAborted.IsCancellationRequested) return;
                    reqheader[StringDecoder.Decode(-2123406088)] = StringDecoder.Decode(-2123410939) + didReadLength.ToString() + StringDecoder.Decode(-2123410894);
                    isResumeRequest = true;
                    // The finally block still disposes this pass's stream and response before the
                    // next pass runs.
                    continue;
                }

                if (memoryStream != null)
                    memoryStream.Flush();

                // 对响应内容做模块处理
                if (didRedirect && memoryStream != null)
                {
                    // A packed body is replaced only when Unpack returns a MemoryStream.
                    if (extra.ContainsKey(HeaderKey.BufferBody))
                    {
                        if (PackedStream.Unpack(memoryStream) is MemoryStream realMs)
                            memoryStream = realMs;
                    }
                    responseBody = memoryStream.ToArray();
                    // A body marked as a file chunk gets the same four-byte XOR, then is
                    // gunzipped.
                    if (didGameFileChunked)
                    {
                        if (responseBody.Length > 3)
                        {
                            responseBody[0] = (byte)(responseBody[0] ^ 0x53);
                            responseBody[1] = (byte)(responseBody[1] ^ 0x54);
                            responseBody[2] = (byte)(responseBody[2] ^ 0x4c);
                            responseBody[3] = (byte)(responseBody[3] ^ 0x4e);
                        }
                        responseBody = Tools.UnGzip(responseBody);
                    }
                    // HttpRequestInfo may replace the whole array.
                    context.ModifyResponse(ref responseBody);

                    if (didModifyGameHttps)
                    {
                        if (!string.IsNullOrEmpty(serverFilter))
                        {
                            // A filter starting with '#' fills the third argument and one starting
                            // with '.' fills the fourth, e.g. "#main" passes "main". Any other
                            // filter, including a bare "#", passes both empty.
                            if (serverFilter.Length > 1 && serverFilter[0] == '#')
                                responseBody = HtmlRewriter.RewriteHtml(responseBody, hideHead, serverFilter[1..], string.Empty);
                            else if (serverFilter.Length > 1 && serverFilter[0] == '.')
                                responseBody = HtmlRewriter.RewriteHtml(responseBody, hideHead, string.Empty, serverFilter[1..]);
                            else
                                responseBody = HtmlRewriter.RewriteHtml(responseBody, hideHead, string.Empty, string.Empty);
                        }
                    }

                    // The length header is set from the final byte count, because unpacking and
                    // rewriting change the size.
                    resheader[StringDecoder.Decode(-2123407006)] = responseBody.Length.ToString();
                    await SendHttpResponse(httpContext, (int)response.StatusCode, null, resheader, responseBody);
                }

                if (memoryStream != null)
                {
                    try { memoryStream.Dispose(); } catch { }
                    memoryStream = null;
                }
                responseBody = null;
                memoryStream = null;
                buffer = null!;
            }
            finally
            {
                // Also runs on the resume continue, so each pass frees its own upstream response.
                bodyStream?.Dispose();
                response?.Dispose();
            }
            // Reached after a complete pass; a resume skips this line through continue.
            break;
        }
    }
    #endregion ProxyVoid

    #region RunStatusReport
    /// <summary>
    /// POST handler for two local paths: a status query and a log upload. Any other path returns
    /// false so the request is proxied.
    /// </summary>
    private static async Task<bool> RunStatusReport(Microsoft.AspNetCore.Http.HttpContext context, HttpRequestInfo request)
    {
        var URL = new Uri(request.GetUrl());

        if (URL.AbsolutePath == StringDecoder.Decode(-2123411422))
        {
            string data;
            // The body is read as UTF-8 and a leading '?' is trimmed, so "?name=x" and "name=x"
            // parse alike.
            using (var reader = new StreamReader(context.Request.Body, Encoding.UTF8))
                data = await reader.ReadToEndAsync();
            data = data.TrimStart('?');

            var queryDict = QueryHelpers.ParseQuery(data);

            bool result = false;

            // Seconds left until RuntimeState.GetExpireTime(), negative once that time has passed;
            // e.g. 90 seconds ahead gives 90.
            int HostPingTime = Convert.ToInt32((RuntimeState.GetExpireTime() - DateTime.Now).TotalSeconds);
            int transit = -1;

            if (queryDict.TryGetValue(StringDecoder.Decode(-2123411363), out var _name))
            {
                string name = _name[0] ?? string.Empty;
                // The name must be a key in FieldMap, and that field of the module settings must
                // hold a ModuleStatus.
                if (ModulesStatus.FieldMap?.ContainsKey(name) ?? false)
                {
                    try
                    {
                        if (ModulesStatus.FieldMap[name].GetValue(SettingsProvider.GetModuleSettings()) is not ModuleStatus avail)
                            throw new InvalidOperationException(StringDecoder.Decode(-2123411382));

                        // For an enabled module, two types named from a prefix, the module name
                        // and a suffix are found by reflection. Setting a static time property
                        // sets transit to 0, and a static bool field supplies result. Any
                        // reflection error is swallowed and the defaults stay.
                        if (avail == ModuleStatus.Enable)
                        {
                            var T_ModuleStatus = Type.GetType(StringDecoder.Decode(-2123428516) + name + StringDecoder.Decode(-2123411347));
                            if (T_ModuleStatus != null)
                            {
                                var PI_LatestVisitTime = T_ModuleStatus.GetProperty(StringDecoder.Decode(-2123407483));
                                if (PI_LatestVisitTime != null)
                                {
                                    PI_LatestVisitTime.SetValue(null, DateTime.Now, null);
                                    transit = 0;
                                }
                            }

                            var T_ProxyPar = Type.GetType(StringDecoder.Decode(-2123428516) + name + StringDecoder.Decode(-2123428489));
                            if (T_ProxyPar != null)
                            {
                                var FI_Transit = T_ProxyPar.GetField(StringDecoder.Decode(-2123428498));
                                if (FI_Transit != null)
                                {
                                    var objTransit = FI_Transit.GetValue(null);
                                    if (objTransit is bool transitValue) result = transitValue;
                                }
                            }
                        }
                    }
                    catch { }
                }
            }

            // These overrides run after the module lookup. -901 is set last, so it wins over -900.
            if (!RuntimeState.IsGameLineAvailable()) transit = -900;

            if (!RuntimeState.HasFullAccess() && !result) transit = -901;

            // The reply text carries transit and the remaining seconds.
            var _data = string.Format(StringDecoder.Decode(-2123407427), transit.ToString().ToLower(), HostPingTime);

            // Two fixed headers share one value, and the third echoes the request's origin header
            // or falls back to a default.
            var resheader = new Dictionary<string, StringValues>(StringComparer.OrdinalIgnoreCase)
            {
                [StringDecoder.Decode(-2123406274)] = StringDecoder.Decode(-2123411267),
                [StringDecoder.Decode(-2123406254)] = StringDecoder.Decode(-2123411267),
                [StringDecoder.Decode(-2123406260)] = request.GetHeaders().TryGetValue(StringDecoder.Decode(-2123406241), out var origin) ? origin.ToString() : StringDecoder.Decode(-2123409887)
            };
            // This extra header is added only for one scheme.
            if (URL.Scheme == StringDecoder.Decode(-2123407167))
            {
                resheader[StringDecoder.Decode(-2123409894)] = StringDecoder.Decode(-2123399514);
            }

            await SendHttpResponse(context, 200, StringDecoder.Decode(-2123410419), resheader, Encoding.UTF8.GetBytes(_data));

            return true;
        }

        else if (URL.AbsolutePath == StringDecoder.Decode(-2123407415))
        {
            byte[] body;
            using (var memoryStream = new MemoryStream())
            {
                await context.Request.Body.CopyToAsync(memoryStream);
                body = memoryStream.ToArray();
            }

            string content = Encoding.UTF8.GetString(body);
            RuntimeState.MainLog.Writer(content);
            Window_RemoteSolvoMexLog.AddLogGlobal(content);

            // With no arguments, Format only collapses doubled braces in the decoded text.
            var ht = string.Format(StringDecoder.Decode(-2123407387));

            var resheader = new Dictionary<string, StringValues>(StringComparer.OrdinalIgnoreCase)
            {
                [StringDecoder.Decode(-2123406274)] = StringDecoder.Decode(-2123411267),
                [StringDecoder.Decode(-2123406254)] = StringDecoder.Decode(-2123411267),
                [StringDecoder.Decode(-2123406260)] = request.GetHeaders().TryGetValue(StringDecoder.Decode(-2123406241), out var origin) ? origin.ToString() : StringDecoder.Decode(-2123409887)
            };
            if (URL.Scheme == StringDecoder.Decode(-2123407167))
            {
                resheader[StringDecoder.Decode(-2123409894)] = StringDecoder.Decode(-2123399514);
            }

            await SendHttpResponse(context, 200, StringDecoder.Decode(-2123410419), resheader, Encoding.UTF8.GetBytes(ht));

            return true;
        }

        return false;
    }
    #endregion RunStatusReport

    #region ConnectThroughLine
    /// <summary>
    /// Opens a socket and stream to targetHost:targetPort through the line's secondaries. A null
    /// line gives (null, null).
    /// </summary>
    internal static async Task<(Socket?, Stream?)> ConnectThroughLine(ProxyLineInfo line, string targetHost, int targetPort)
    {
        Socket? socket = null;
        Stream? stream = null;

        if (line != null)
        {
            // A line with 1 to 4 secondaries gets 5 attempts, cycling through them again; e.g. 2
            // secondaries give 5 tries and 7 give 7. A line with none gets no attempt.
            int attempts = line.SecondaryCount();
            if (attempts > 0 && attempts < 5) attempts = 5;

            for (int i = 0; i < attempts; i++)
            {
                // Without full access, only hosts that IsDirectHost accepts may be tried.
                if (!RuntimeState.HasFullAccess() && !ProxyLineRegistry.IsDirectHost(targetHost))
                    break;

                var secondary = line.NextSecondary();
                string proxyHost = secondary.Label;
                int proxyPort = line.Port;
                bool useSsl = true;
                // Picks the endpoint in the same way as the proxy-line branch of ProxyVoid: Label
                // as host, the line Port with SSL, else NextPort plain, and "host:port" labels
                // override both.
                if (!SettingsProvider.Config.ProxyUseSsl || proxyPort == 0)
                {
                    proxyPort = line.NextPort();
                    useSsl = false;
                }

                var hostParts = proxyHost.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                if (hostParts.Length != 0) proxyHost = hostParts[0];
                if (hostParts.Length > 1)
                {
                    try
                    {
                        proxyPort = Convert.ToInt32(hostParts[1]);
                    }
                    catch
                    {
                    }
                }

                (Socket, Stream)? connection = null;
                try
                {
                    connection = await HttpHelper.ConnectSocketProxy(proxyHost, proxyPort, targetHost, targetPort, useSsl);
                }
                catch (SocketProxyCheckException)
                {
                    // A proxy check failure ends every attempt at once, without marking the game
                    // line.
                    return (null, null);
                }

                if (connection.HasValue && connection.Value.Item1 != null)
                {
                    socket = connection.Value.Item1;
                    stream = connection.Value.Item2;
                    break;
                }

                // After a failed attempt the secondary is reset and the thread waits one second
                // before the next try.
                line.ResetSecondary();
                Thread.Sleep(1000);
            }

            if (socket == null)
            {
                // Only a total failure on the slow game-server line records a failure time, in
                // UTC.
                if (line.Kind == ConnectionKind.GameServerSlow)
                {
                    RuntimeState.MarkGameLineFailure(DateTime.UtcNow);
                }
            }
        }

        return (socket, stream);
    }
    #endregion ConnectThroughLine

    #region RunStaticResource
    /// <summary>
    /// GET handler for local pages and files. Returns true when it has answered, false when the
    /// request should be proxied.
    /// </summary>
    private static async Task<bool> RunStaticResource(Microsoft.AspNetCore.Http.HttpContext context, HttpRequestInfo request)
    {
        try
        {
            // The page, certificate and PAC answers are given only over plain HTTP.
            if (!context.Request.IsHttps)
            {
                if (request.GetPath() == StringDecoder.Decode(-2123407155))
                {
                    var page = ResourceHelper.GetResourceBytes(StringDecoder.Decode(-2123410886));
                    // Returns true even when the resource is absent, so the request is not
                    // proxied.
                    if (page != null)
                        await SendHttpResponse(context, 200, StringDecoder.Decode(-2123410897), null, page);
                    return true;
                }

                if (request.GetPath() == StringDecoder.Decode(-2123410866) || request.GetPath() == StringDecoder.Decode(-2123410839))
                {
                    var certificate = CertificateFactory.GetRootCertificate();
                    if (certificate == null)
                    {
                        await SendHttpResponse(context, 404, StringDecoder.Decode(-2123410897), null, Encoding.UTF8.GetBytes(StringDecoder.Decode(-2123411068)));
                    }
                    else
                    {
                        // One extension wraps the Base64 certificate bytes in fixed header and
                        // footer text; the other extension sends the raw bytes.
                        if (System.IO.Path.GetExtension(request.GetPath()) == StringDecoder.Decode(-2123410985))
                            certificate = Encoding.ASCII.GetBytes(StringDecoder.Decode(-2123411006) + Convert.ToBase64String(certificate) + StringDecoder.Decode(-2123410970));
                        await SendHttpResponse(context, 200, StringDecoder.Decode(-2123411192), null, certificate);
                    }
                    return true;
                }

                if (request.GetPath() == StringDecoder.Decode(-2123429638))
                {
                    string host = context.Request.Host.Host;
                    // The PAC script is built for the host name the client used to reach this
                    // server.
                    var resbytes = Encoding.UTF8.GetBytes(ProxyLineRegistry.GetPacScript(host, 0));
                    await SendHttpResponse(context, 200, StringDecoder.Decode(-2123411164), null, resbytes);
                    return true;
                }
            }

            var URL = new Uri(request.GetUrl());
            // This path is handed to the proxy explicitly, before the local rules below can match
            // it.
            if (URL.AbsolutePath == StringDecoder.Decode(-2123411124))
                return false;

            if (URL.AbsolutePath == StringDecoder.Decode(-2123411096))
            {
                string content = StringDecoder.Decode(-2123411322);
                var resheader = new Dictionary<string, StringValues>(StringComparer.OrdinalIgnoreCase)
                {
                    [StringDecoder.Decode(-2123406274)] = StringDecoder.Decode(-2123411267),
                    [StringDecoder.Decode(-2123406254)] = StringDecoder.Decode(-2123411267),
                    [StringDecoder.Decode(-2123406260)] = request.GetHeaders().TryGetValue(StringDecoder.Decode(-2123406241), out var origin) ? origin.ToString() : StringDecoder.Decode(-2123409887)
                };
                if (URL.Scheme == StringDecoder.Decode(-2123407167))
                    resheader[StringDecoder.Decode(-2123409894)] = StringDecoder.Decode(-2123399514);

                await SendHttpResponse(context, 200, StringDecoder.Decode(-2123410419), resheader, Encoding.UTF8.GetBytes(content));
                return true;
            }

            // Matches this file name under any directory, ignoring case.
            if (System.IO.Path.GetFileName(URL.AbsolutePath).Equals(StringDecoder.Decode(-2123411284), StringComparison.CurrentCultureIgnoreCase))
            {
                await SendHttpResponse(context, 200, StringDecoder.Decode(-2123399837), null, ResourceHelper.GetResourceBytes(StringDecoder.Decode(-2123411262)));
                return true;
            }

            if (URL.AbsolutePath.StartsWith(StringDecoder.Decode(-2123411204)))
            {
                // Drops the first 26 characters and uses the rest as the resource name.
                string rawstr = URL.AbsolutePath.Substring(26);
                string ext = System.IO.Path.GetExtension(rawstr);

                // One extension is served as script text from GetJavascript. Other extensions get
                // a MIME type from the table, or a default type.
                if (ext == StringDecoder.Decode(-2123400397))
                {
                    await SendHttpResponse(context, 200, StringDecoder.Decode(-2123411427), null, Encoding.UTF8.GetBytes(ResourceHelper.GetJavascript(rawstr)));
                }
                else
                {
                    string contentType = string.Empty;
                    if (FileExtensions.MimeTypes.TryGetValue(ext, out var mime))
                        contentType = mime;
                    else
                        contentType = StringDecoder.Decode(-2123399945);
                    await SendHttpResponse(context, 200, contentType, null, ResourceHelper.GetResourceBytes(rawstr));
                }
                return true;
            }
        }
        catch
        {
            // Once a local answer has begun, the request is not passed on as well.
            return context.Response.HasStarted;
        }

        return false;
    }
    #endregion RunStaticResource

    #region RunOption
    /// <summary>
    /// Answers OPTIONS requests for the two local POST paths with 204. It echoes the origin and
    /// copies two requested-header values back under matching response names.
    /// </summary>
    private static async Task<bool> RunOption(Microsoft.AspNetCore.Http.HttpContext context, HttpRequestInfo request)
    {
        var URL = new Uri(request.GetUrl());
        if (URL.AbsolutePath == StringDecoder.Decode(-2123411422) || URL.AbsolutePath == StringDecoder.Decode(-2123411096))
        {
            var resheader = new Dictionary<string, StringValues>(StringComparer.OrdinalIgnoreCase)
            {
                [StringDecoder.Decode(-2123406260)] = request.GetHeaders().TryGetValue(StringDecoder.Decode(-2123406241), out var origin) ? origin.ToString() : StringDecoder.Decode(-2123409887),
                [StringDecoder.Decode(-2123410191)] = StringDecoder.Decode(-2123410206)
            };
            if (URL.Scheme == StringDecoder.Decode(-2123407167))
                resheader[StringDecoder.Decode(-2123409894)] = StringDecoder.Decode(-2123399514);

            if (request.GetHeaders().TryGetValue(StringDecoder.Decode(-2123409844), out var acl))
                resheader[StringDecoder.Decode(-2123409879)] = acl.ToString();
            if (request.GetHeaders().TryGetValue(StringDecoder.Decode(-2123410057), out var acm))
                resheader[StringDecoder.Decode(-2123410092)] = acm.ToString();

            await SendHttpResponse(context, 204, null, resheader, null);

            return true;
        }
        return false;
    }
    #endregion RunOption

    #region WriteResponseData
    /// <summary>
    /// Writes into output when one is given. Otherwise it writes to the client body, and a
    /// cancelled write is swallowed so a disconnect ends quietly.
    /// </summary>
    private static async Task WriteResponseData(Microsoft.AspNetCore.Http.HttpContext context, Stream? output, byte[] data, int offset, int length)
    {
        if (output != null)
        {
            await output.WriteAsync(data.AsMemory(offset, length));
            return;
        }

        try
        {
            await context.Response.Body.WriteAsync(data.AsMemory(offset, length), context.RequestAborted);
        }
        catch (OperationCanceledException)
        {
        }
    }
    #endregion WriteResponseData
}
