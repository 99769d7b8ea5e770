/*
 * Sends HTTP requests through HttpClient, either straight to the target or rewritten for a relay
 * proxy server, and turns the responses back into header collections and byte arrays. HttpSend is
 * the single send path: it clones and adjusts headers, attaches a body either from a stream or by
 * piping it from an incoming HttpProcessor connection, and picks which HttpClient to use.
 * HttpSendByRalvaRoWebHttpProxy and HttpSendByRalvaRoWebSocketProxy only rewrite the URL and
 * headers and then call HttpSend. HttpSendReadAll chains a send with ReadAllByResponse, which
 * normalises headers through GetHeaderByResponse, undoes the content encoding and reverses a
 * four-byte XOR. ConnectSocketProxy opens a raw, optionally TLS, tunnel through an upgrade
 * handshake, and the AppState session id ties all the proxy paths together.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.IO.Pipes;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

namespace SolvoMex
{
    /// <summary>
    /// Holds only static helpers plus a static cookie container; the instance constructor does
    /// nothing.
    /// </summary>
    class HttpHelper
    {
        public HttpHelper()
        {
            return;
        }
        //cookies有时会爆掉，会超出CookieCollection的最大长度限制
        private static CookieContainer GlobalCookies = new CookieContainer(10240, 10240, 40960);


        /// <summary>
        /// Returns as soon as response headers arrive (ResponseHeadersRead), so the caller still
        /// has to read the body and dispose the response. The call blocks on .Result, so send
        /// failures reach the caller wrapped in an AggregateException. Content headers only make it
        /// onto the request when a body was attached, which needs a positive Content-Length.
        /// </summary>
        public static HttpResponseMessage HttpSend(HttpRequestMethod method, string url, HttpHeaderCollection Headers = null, Stream PostStream = null, HttpProcessor PostStreamSourcePro = null, int ConnectTimeOut = 0, WebProxy Proxy = null)
        {
            HttpRequestMessage request = null;
            HttpResponseMessage Response = null;
            AnonymousPipeServerStream PostPipeServer = null;
            AnonymousPipeClientStream PostPipeClient = null;
            try
            {
                HttpProcessor httpclient = PostStreamSourcePro;
                // The caller's collection is cloned, so none of the edits below touch it; a null
                // Headers just starts from an empty set.
                HttpHeaderCollection reqBackupHeads = new HttpHeaderCollection();
                if (Headers != null) reqBackupHeads = Headers.Clone();

                if (!reqBackupHeads.ContainsKey("Host")) reqBackupHeads.Add("Host", "Host");//Host头不可缺少
                if (!reqBackupHeads.ContainsKey("Referer")) reqBackupHeads.Add("Referer", "http://www.dmm.co.jp/");//dmm request need this
                // Drops every name listed in HttpConstants.ToRemoveRequestHeaders before any later
                // step reads the set.
                foreach (string HeaderKey in HttpConstants.ToRemoveRequestHeaders) reqBackupHeads.Remove(HeaderKey);//过滤一些头
                // A Content-Length is derived only for POST and PUT when the caller gave none:
                // from PostStream.Length, or else from the source connection's own Content-Length
                // header.
                if ((method == HttpRequestMethod.POST || method == HttpRequestMethod.PUT) && !reqBackupHeads.ContainsKey("content-length"))//补充post请求要求的Content-Length头
                {
                    if (PostStream != null)
                    {
                        // Length throws on a non-seekable stream; the exception is swallowed, so
                        // no header is added and no body is attached further down.
                        try { reqBackupHeads.Add("Content-Length", PostStream.Length.ToString()); } catch { }
                    }
                    else if (httpclient != null)
                    {
                        int PostStreamSourceFixLength;
                        // An incoming "Content-Length: 512" yields 512 here; a value of 0, a
                        // negative value or a non-numeric value adds nothing.
                        if (httpclient.httpHeaders.ContainsKey("Content-Length") && int.TryParse(httpclient.httpHeaders["Content-Length"], out PostStreamSourceFixLength) && PostStreamSourceFixLength > 0)
                        {
                            try { reqBackupHeads.Add("Content-Length", PostStreamSourceFixLength.ToString()); } catch { }
                        }
                    }
                }

                // Maps the enum through HttpRequestMethodToHttpMethod, so any unmapped method goes
                // out as GET, and asks for protocol version 2.0 on every request.
                request = new HttpRequestMessage(HttpRequestMethodToHttpMethod(method), url) { Version = new Version(2, 0) };//通过HTTTP/2.0请求，以通过DMM的服务器判断

                // Only hosts ending in one of these two suffixes get DNT: 1 and
                // Upgrade-Insecure-Requests: 1 added.
                if (request.RequestUri.Host.EndsWith(@".dmm.com") || request.RequestUri.Host.EndsWith(".dmm.co.jp") )
                {
                    reqBackupHeads.Add("DNT",1.ToString());
                    reqBackupHeads.Add("Upgrade-Insecure-Requests",@"1");
                }

                // A body is attached only for a positive Content-Length, so a request with a zero
                // or missing length carries no content at all, whatever PostStream holds.
                if (reqBackupHeads.ContainsKey("content-length") && int.TryParse(reqBackupHeads["Content-Length"], out int ConLength) && ConLength > 0)
                {
                    if (PostStream != null) request.Content = new StreamContent(PostStream);
                    else if (httpclient != null)
                    {
                        // The anonymous pipe lets the incoming connection's body stream straight
                        // into the request: a background task writes to the server end while
                        // StreamContent reads from the client end.
                        PostPipeServer = new AnonymousPipeServerStream(PipeDirection.Out, HandleInheritability.None);
                        PostPipeClient = new AnonymousPipeClientStream(PipeDirection.In, PostPipeServer.ClientSafePipeHandle);
                        Task.Run(() =>
                        {
                            try
                            {
                                // Copies at most ConLength bytes in 80 KiB chunks; for ConLength
                                // 100000 it reads 81920 bytes and then up to 18080, stopping early
                                // if the source returns 0.
                                byte[] PostBuffer = new byte[81920];
                                for (int left = ConLength, read; left > 0 && (read = httpclient.httpWebStream.Read(PostBuffer, 0, Math.Min(PostBuffer.Length, left))) > 0; left -= read)
                                    PostPipeServer.Write(PostBuffer, 0, read);
                                return;
                            }catch(Exception exCopy) { Debug.WriteLine(exCopy.ToString()); }
                            finally
                            {
                                // Closing the write end gives the reader end-of-stream. The source
                                // connection's stream is closed as well, so that processor cannot
                                // read anything more afterwards.
                                try { PostPipeServer.Close(); PostPipeServer.Dispose(); } catch { }
                                try { httpclient.httpWebStream.Close(); httpclient.httpWebStream.Dispose(); } catch { }
                            }
                        });
                        request.Content = new StreamContent(PostPipeClient);
                    }
                }

                // Names listed in WebRequestSetting are content-level headers. They go on
                // request.Content only for POST and PUT and are skipped for every other method.
                foreach (string HeaderKey in reqBackupHeads.GetKeys())
                {
                    if (HttpConstants.WebRequestSetting.Contains(HeaderKey))
                    {
                        if (method == HttpRequestMethod.POST || method == HttpRequestMethod.PUT)
                        {
                            // Fails when no body was attached, because Content is then null; the
                            // failure is swallowed and the header is lost.
                            try { request.Content.Headers.Add(reqBackupHeads.GetKeyName(HeaderKey), reqBackupHeads[HeaderKey]); } catch { }
                        }
                        continue;
                    }
                    try
                    {
                        // HttpRequestHeaders.Add validates the name and value. A rejected header
                        // is retried once under a prefixed name and dropped if that also fails.
                        request.Headers.Add(reqBackupHeads.GetKeyName(HeaderKey), reqBackupHeads[HeaderKey]);
                    }
                    catch
                    {
                        try
                        {
                            request.Headers.Add(@"MYCUSTOMHEADER-" + reqBackupHeads.GetKeyName(HeaderKey), reqBackupHeads[HeaderKey]);
                        }catch { }
                    }
                }

                // Headers that the collection keeps in UnKnowHeaders travel as one JSON object
                // serialised into a single MYCUSTOMHEADER header.
                if (reqBackupHeads.UnKnowHeaders.Count > 0)
                {
                    LitJsonJsonNodeCompatible.JsonNode transinfos = new LitJsonJsonNodeCompatible.JsonObject();
                    foreach (KeyValuePair<string, string> pair in reqBackupHeads.UnKnowHeaders)
                    {
                        transinfos[pair.Key] = pair.Value;
                    }
                    request.Headers.Add(@"MYCUSTOMHEADER", transinfos.ToJsonString());
                }

                // A TcpHttpProcessor source with no proxy sends through the HttpClient that
                // processor provides. Everything else uses a pooled client looked up by URI, proxy
                // and connect timeout.
                if (httpclient != null && httpclient is TcpHttpProcessor && Proxy == null)
                {
                    HttpClient HttpclientByReVer = httpclient.GetHttpClientByTcpClient();
                    Response = HttpclientByReVer.SendAsync(request, HttpCompletionOption.ResponseHeadersRead).Result;
                } else Response = HttpClientPool.GetHttpClient(request.RequestUri, Proxy,ConnectTimeOut).SendAsync(request, HttpCompletionOption.ResponseHeadersRead).Result;
               
                return Response;
            }
            finally
            {
                // Runs on success and on exceptions alike, releasing both pipe ends once SendAsync
                // has finished.
                if (PostPipeClient != null)
                {
                    try { PostPipeClient.Close(); } catch { }
                    try { PostPipeClient.Dispose(); } catch { }
                    PostPipeClient = null;
                }
                if (PostPipeServer != null)
                {
                    try { PostPipeServer.Close(); } catch { }
                    try { PostPipeServer.Dispose(); } catch { }
                    PostPipeServer = null;
                }
            }
        }
        /// <summary>
        /// Goes through the response headers by index and parses every Set-Cookie value into the
        /// shared GlobalCookies container. A cookie that names no domain gets the request host.
        /// </summary>
        private static void FixCookiesToGlobalCookies(HttpWebRequest request, HttpWebResponse response)
        {
            for (var i = 0; i < response.Headers.Count; i++)
            {
                var key = response.Headers.GetKey(i);
                if (key != "Set-Cookie")
                    continue;

                var cookieStr = response.Headers.Get(i);
                // The lambda defers reading the request host until a cookie turns out to lack a
                // domain.
                var cookies = ParseCookieString(cookieStr, () => request.RequestUri.Host);

                GlobalCookies.Add(cookies);
            }
        }

        /// <summary>
        /// 可能已经被删除了开头的Set-Cookie标记，因为有时候请求的header会以键值对的形式传输。这种情况只会发生在重定位的请求的时候。70->69的重定位情况
        /// </summary>
        /// <param name="cookieString"></param>
        /// <param name="getCookieDomainIfItIsMissingInCookie"></param>
        /// <returns></returns>
        static CookieCollection ParseCookieString(string cookieString, Func<string> getCookieDomainIfItIsMissingInCookie)
        {
            //可能已经被删除了开头的Set-Cookie标记
            bool secure = false;
            // Attribute defaults: these apply to every cookie built from this string unless an
            // attribute overrides them.
            bool httponly = false;
            string domain = null;
            string path = null;
            string expireString = null;

            var others = new Dictionary<string, string>();

            // Each segment is split at its first '=' only, so values may contain '='; for example,
            // "x=a==" gives key "x" and value "a==".
            foreach (string item in cookieString.Split(';'))
            {
                var kvArr = item.Split('=', 2);
                var argc = kvArr.Length;
                for (int i = 0; i < argc; i++)
                {
                    kvArr[i] = kvArr[i].Trim();
                }
                var key = kvArr[0];

                // A bare token is accepted only if it is HttpOnly or Secure. Anything else throws,
                // including the empty segment left by a trailing ';' (for example "a=b;").
                if (argc == 1)
                {
                    if (key.Equals("httponly", StringComparison.OrdinalIgnoreCase))
                        httponly = true;
                    else if (key.Equals("secure", StringComparison.OrdinalIgnoreCase))
                        secure = true;
                    else//其他未知开关类型
                        throw new InvalidOperationException(string.Format("Unknown cookie propert '{0}' for cookie string: {1}", key, cookieString));
                }
                else
                {
                    var val = kvArr[1];

                    // Every key=value pair other than expires, domain and path becomes its own
                    // cookie, attributes such as Max-Age included. Dictionary.Add throws if the
                    // same key appears twice.
                    if (key.Equals("expires", StringComparison.OrdinalIgnoreCase))//注意：这个值的time格式和http head里面的"Date"的值格式相同
                        expireString = val;
                    else if (key.Equals("domain", StringComparison.OrdinalIgnoreCase))
                        domain = val;
                    else if (key.Equals("path", StringComparison.OrdinalIgnoreCase))
                        path = val;
                    else//其他cookie value
                        others.Add(key, val);
                }

            }

            //解析expireString
            DateTime expires;
            // ParseExact takes only the day name, a comma, a space, dd-MMM-yyyy HH:mm:ss and GMT.
            // Any other layout throws FormatException. AssumeUniversal without AdjustToUniversal
            // hands back the time converted to local time.
            if (expireString != null)
            {
                // Thu,04-Oct-2018 21:38:20 GMT
                expires = DateTime.ParseExact(expireString, "ddd',' dd'-'MMM'-'yyyy HH:mm:ss G'M'T", CultureInfo.InvariantCulture.DateTimeFormat,
                    DateTimeStyles.AssumeUniversal);
            }
            else
            {
                // DateTime.MinValue is Cookie.Expires' own default, so the cookies stay session
                // cookies.
                expires = DateTime.MinValue;
            }
            // The callback is called only here, only when the string gives no domain or an empty
            // one.
            if (string.IsNullOrEmpty(domain))
            {
                //按照规则，如果没有domain，就判定为当前请求域名
                //如果没有这样做，则可能会出现很多cookie无法设置成功
                domain = getCookieDomainIfItIsMissingInCookie();
            }
            CookieCollection cookieCollection = new CookieCollection();
            foreach (var kv in others)
            {
                // All cookies from one string share the same path, domain, flags and expiry. The
                // Cookie constructor throws CookieException on names it rejects.
                var cookie = new Cookie(kv.Key, kv.Value, path, domain)
                {
                    Secure = secure,
                    HttpOnly = httponly,
                    Expires = expires,
                };
                cookieCollection.Add(cookie);
            }

            // Comes back empty when the string held only attributes.
            return cookieCollection;
        }


        //对于.net core，我们需要将每一个set-cookie打开
        public static List<string> SplitSetCookieStringOnDotnetOneLine(string cookie_str)
        {

            // Joins the pieces of a comma-separated Set-Cookie line back into single cookies. A
            // comma inside an expires date is glued back until " GMT" or " UTC" shows up after
            // "expires=".
            List<string> rt = new List<string>();

            // Trace: "a=1; expires=Thu, 04-Oct-2018 21:38:20 GMT, b=2" splits into "a=1;
            // expires=Thu", " 04-Oct-2018 21:38:20 GMT" and " b=2". The first two are rejoined
            // with a comma, and " b=2" is kept, leading space included.
            string[] cookie_arr = cookie_str.Split(',');
            string tmp = string.Empty;

            for (int i = 0; i < cookie_arr.Length; i++)
            {
                tmp += cookie_arr[i];
                // The match is case-sensitive, so a cookie written with "Expires=" is cut at the
                // comma in its date.
                var indexOfExpire = tmp.IndexOf("expires=");// if it has expires then this is not the last cookie segment
                // The last piece is always emitted, even when its date never reached GMT or UTC.
                if (indexOfExpire > -1 && tmp.IndexOf(" GMT", indexOfExpire) == -1 && tmp.IndexOf(" UTC", indexOfExpire) == -1 && i < cookie_arr.Length - 1)
                {
                    tmp += ",";
                }
                else
                {
                    // Empty pieces produced by consecutive commas are skipped.
                    if (!string.IsNullOrEmpty(tmp)) rt.Add(tmp);
                    tmp = string.Empty;
                }
            }

            return rt;
        }
        /// <summary>
        /// Moves every header whose name contains '_' into a JSON object and removes it from the
        /// collection. The JSON is then stored as UTF-8 Base64 under MYCUSTOMHEADERFORDROPPED. For
        /// example, "X_Token: abc" is moved into {"X_Token":"abc"}.
        /// </summary>
        public static void PatchNginxHeaders(HttpHeaderCollection Headers)
        {
            LitJsonJsonNodeCompatible.JsonNode droppedHeaders = new LitJsonJsonNodeCompatible.JsonObject();

            // The loop goes over a copy of the keys, so removing headers inside it does not change
            // the sequence being enumerated.
            var orgKeys = Headers.GetKeysCopy();
            foreach (string OrgHeaderKey in orgKeys)
            {
                if (OrgHeaderKey.IndexOf("_") > -1)//这个也要处理，不然请求的头会被nginx隐藏罢
                {
                    droppedHeaders[OrgHeaderKey] = Headers[OrgHeaderKey];
                    Headers.Remove(OrgHeaderKey);
                }
            }
            if (droppedHeaders.Count > 0) Headers.Set("MYCUSTOMHEADERFORDROPPED", Convert.ToBase64String(Encoding.UTF8.GetBytes(droppedHeaders.ToJsonString())));
        }
        //ralvaRoWebProxyServer 为CS模式
        public static HttpResponseMessage HttpSendByRalvaRoWebHttpProxy(ProxyServerInfo ralvaRoWebProxyServer, HttpRequestMethod method, string url, HttpHeaderCollection Headers = null, Stream PostStream = null, HttpProcessor PostStreamSourcePro = null, int ConnectTimeOut = 0, WebProxy Proxy = null)
        {
            Uri finalUri = new Uri(url);
            Headers ??= new HttpHeaderCollection();

            //处理可能存在的魔法头
            if (Headers.ContainsKey("X-Unlock-Host"))
            {
                url = finalUri.Scheme + "://" + Headers["X-Unlock-Host"] + finalUri.PathAndQuery;
                finalUri = new Uri(url);
            }

            // Works on a copy of the headers. The caller's session header is removed before
            // patching, and the current AppState session id is set afterwards.
            HttpHeaderCollection wssHeaders = Headers.Clone();
            wssHeaders.Remove("MYCUSTOMHEADERFORSESSION");
            PatchNginxHeaders(wssHeaders);
            wssHeaders.Set("MYCUSTOMHEADERFORSESSION", AppState.GetSessionId());
            //dmm的公告资源再添加一个X-Unlock-Accel头:
            bool UseGet_X_Accel = false;
            bool UseGetPipeWay = false;
            if (wssHeaders.ContainsKey("X-Unlock-Accel"))//key-value
            {
                UseGetPipeWay = true;
                wssHeaders.Remove("X-Unlock-Accel");
            }
            else if (wssHeaders.ContainsKey("X-Accel-Unlock"))//value-key
            {
                UseGet_X_Accel = true;
                wssHeaders.Remove("X-Accel-Unlock");
            }



            HttpResponseMessage res = null;
            bool redirectRetried = false;

            // Runs at most twice: a second pass happens only when a 302 points back at the exact
            // relay URL, and redirectRetried stops any further pass.
            while (true)
            {
                // The extension is taken from the path only and lowercased before it is looked up
                // in UseXAccelExtArr; a path with no extension never matches.
                string ext = Path.GetExtension(finalUri.AbsolutePath).ToLower();
                LibBase64 l64 = new LibBase64(HttpConstants.JavaBase64Table);

                string transUrl;
                // The path form is chosen only for GET when the query form is not forced and
                // either the X-Accel flag or the extension asks for it. Every other request takes
                // the query-string form.
                if (method == HttpRequestMethod.GET && !UseGetPipeWay && (UseGet_X_Accel || (ext != string.Empty && HttpConstants.UseXAccelExtArr.Contains(ext))))
                {
                    string accelKey;
                    var accelKeyTemp = finalUri.AbsoluteUri;
                    if (!string.IsNullOrEmpty(finalUri.Query) && accelKeyTemp.EndsWith(finalUri.Query))//remove query
                        accelKeyTemp = accelKeyTemp.Substring(0, accelKeyTemp.Length - finalUri.Query.Length);

                    // A URL found in AppState.SendCounts is replaced by the encoded text
                    // "SendCounts_" followed by its stored value, instead of the encoded origin
                    // and path.
                    if (AppState.SendCounts.ContainsKey(accelKeyTemp))
                    {
                        string ext2 = "SendCounts_" + AppState.SendCounts[accelKeyTemp];
                        accelKey = UrlUtility.UrlEncode(new string(l64.Base64Encode(Encoding.UTF8.GetBytes(ext2))));
                    }
                    else 
                    {
                        string newPort = string.Empty;
                        if ((finalUri.Scheme == Uri.UriSchemeHttp && finalUri.Port != 80) || (finalUri.Scheme == Uri.UriSchemeHttps && finalUri.Port != 443)) newPort = @":" + finalUri.Port.ToString();

                        // Each path segment is encoded on its own, so the slashes survive;
                        // /a/b.png becomes two encoded segments joined by '/'.
                        string[] absolutePaths = finalUri.AbsolutePath.TrimStart('/').Split('/');
                        for (int i = 0; i < absolutePaths.Length; i++) absolutePaths[i] = UrlUtility.UrlEncode(new string(l64.Base64Encode(Encoding.UTF8.GetBytes(absolutePaths[i]))));

                        // Base64 here uses LibBase64 with HttpConstants.JavaBase64Table and is
                        // then URL-encoded. The encoded origin comes first, then the encoded
                        // segments.
                        accelKey = UrlUtility.UrlEncode(new string(l64.Base64Encode(Encoding.UTF8.GetBytes(finalUri.Scheme + "://" + finalUri.Host + newPort)))) + @"/" + string.Join('/', absolutePaths);
                    }


                    transUrl = string.Format("http://{0}/{1}{2}{3}", ralvaRoWebProxyServer.GetAddress(), accelKey, "/", finalUri.Query);
                    }
                else
                {
                    //若请求非Get或上述两种情况，则使用平衡模式统一编码

                    string transEncodeBase64String = new string(l64.Base64Encode(Encoding.UTF8.GetBytes(url)));
                    // Encodes the whole URL, after any X-Unlock-Host rewrite, into the data
                    // parameter.
                    transUrl = string.Format("http://{0}/?data={1}", ralvaRoWebProxyServer.GetAddress(), UrlUtility.UrlEncode(transEncodeBase64String));
                }

                // Each pass passes the same body source to HttpSend.
                res = HttpSend(method, transUrl, wssHeaders, PostStream, PostStreamSourcePro, ConnectTimeOut, Proxy);
                if (res != null)
                {
                    // Status 903 marks the session invalid in AppState and is logged together with
                    // the response headers. The response is still returned to the caller.
                    if (res.StatusCode == (HttpStatusCode)903)
                    {
                        AppState.SetSessionValid(false);
                        HttpHeaderCollection webResponse = GetHeaderByResponse(res);
                        AppState.GetLogger().Writer("Get_Session_Fail:" + method.ToString() + ":" + url + "," + webResponse.GetHeadersLine());
                        //session 失效！
                    }
                    else if (res.StatusCode == HttpStatusCode.Found)
                    {
                        try
                        {
                            // GetValues throws when Location is missing; that case is caught and
                            // the 302 is returned as it is. Only a Location equal to transUrl, on
                            // the first pass, triggers the retry.
                            if (res.Headers.GetValues("Location").First() == transUrl && !redirectRetried)
                            {
                                //302.再请求的话会出现无限重定位的情况，暂时先只触发一次
                                redirectRetried = true;
                                res.Dispose();
                                continue;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                // Any other status, a null response or a second 302 ends the loop.
                break;
            }
            
            return res;
        }
        public static HttpResponseMessage HttpSendByRalvaRoWebSocketProxy(ProxyLineInfo SocketProxysInfo, HttpRequestMethod method, string url, HttpHeaderCollection Headers = null, Stream PostStream = null, HttpProcessor PostStreamSourcePro = null, int ConnectTimeOut = 0)
        {
            // With no SocketProxysInfo, the request goes through HttpSend unchanged with no proxy.
            WebProxy SocketProxy = null;

            Uri uri = new Uri(url);

            if (SocketProxysInfo != null)
            {
                ProxyServerInfo sgInfo = SocketProxysInfo.GetServerInfo();
                string proxyServerHost = sgInfo.Host;
                int proxyport = SocketProxysInfo.GetPort();

                // A host written as "p.example:9000" yields host p.example and port 9000,
                // overriding GetPort(). A port that cannot be parsed leaves the GetPort() value in
                // place.
                string[] proxyHostArr = proxyServerHost.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                if (proxyHostArr.Length != 0) proxyServerHost = proxyHostArr[0];
                if (proxyHostArr.Length > 1)
                {
                    try
                    {
                        proxyport = Convert.ToInt32(proxyHostArr[1]);
                    }catch { }
                }


                SocketProxy = new WebProxy(proxyServerHost, proxyport);
                // The proxy username is the current session id.
                SocketProxy.Credentials = new NetworkCredential(AppState.GetSessionId(), "PROXY_PASSWORD_PLACEHOLDER");

                // The target host becomes the lowercase hex of its ASCII bytes plus ".local"; host
                // "ab" becomes "6162.local". RemoteCertificateValidationCallback accepts a name
                // mismatch for such hosts.
                string LowerHostHex = BitConverter.ToString(Encoding.ASCII.GetBytes(uri.Host)).Replace("-", string.Empty).ToLower();
                string oldPort = string.Empty;
                if ((uri.Scheme == Uri.UriSchemeHttp && uri.Port != 80) || (uri.Scheme == Uri.UriSchemeHttps && uri.Port != 443)) oldPort = @":" + uri.Port.ToString();

                url = uri.Scheme + "://" + LowerHostHex + ".local" + oldPort + uri.PathAndQuery;
                Headers ??= new HttpHeaderCollection();
                // Modifies the collection the caller passed in, not a copy, adding the Base64 of
                // the session id plus a fixed suffix.
                Headers.Add("X-Unlock-Session", string.Format(@"{0}", Convert.ToBase64String(Encoding.ASCII.GetBytes(AppState.GetSessionId() + @"_RalvaRoWebSoscket"))));
                Headers.Remove("MYCUSTOMHEADERFORSESSION");
            }
            return HttpSend(method, url, Headers, PostStream, PostStreamSourcePro, ConnectTimeOut, SocketProxy);
        }

        //for websocket proxy，new version，允许连接至https网站
        public static Socket ConnectSocketProxy(string ProxyServerHost, int ProxyServerPort, string TargetAddr, int TargetPort, out Stream NetStream, bool isSslServer)
        {
            // Returns the socket only after a 200 reply, with NetStream set to the stream to use
            // for traffic, which is TLS-wrapped when isSslServer is true. On any other outcome
            // both results are null.
            Socket resSocket = null;
            NetStream = null;

            LibBase64 l64 = new LibBase64(HttpConstants.JavaBase64Table);
            // Builds the request target "/<hex>.local:<port>"; for TargetAddr "ab" and port 443 it
            // is "/6162.local:443".
            string TargetLowerHostHex = BitConverter.ToString(Encoding.ASCII.GetBytes(TargetAddr)).Replace("-", string.Empty).ToLower();
            TargetLowerHostHex = @"/" + TargetLowerHostHex + ".local:" + TargetPort.ToString();

            StringBuilder sendsb = new StringBuilder();
            sendsb.Append(string.Format("GET {0} HTTP/1.1\r\n", TargetLowerHostHex));
            sendsb.Append("Host: Host\r\n");
            sendsb.Append("Connection: Upgrade\r\n");
            sendsb.Append("Upgrade: websocket\r\n");
            // Sends the same session token as the X-Unlock-Session header in
            // HttpSendByRalvaRoWebSocketProxy.
            sendsb.Append(string.Format("Sec-WebSocket-Key: {0}", Convert.ToBase64String(Encoding.ASCII.GetBytes(AppState.GetSessionId() + @"_RalvaRoWebSoscket"))));
            sendsb.Append("\r\n\r\n");
            byte[] sendbb = Encoding.ASCII.GetBytes(sendsb.ToString());


            TimeOutService tms = new TimeOutService();
            
            // IPv4 TCP with Nagle turned off.
            Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);//socket连接一定不能转自动转换http请求
            Stream stream = null;
            s.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.NoDelay, true);
            try
            {
                // Wait(2000) returns false on timeout, which becomes TimeoutException. A refused
                // connection surfaces as AggregateException, and both are handled by the catch
                // below.
                bool Connectres = s.ConnectAsync(ProxyServerHost, ProxyServerPort).Wait(2000);
                if (!Connectres) throw new TimeoutException("ConnectTimeout");

                stream = new NetworkStream(s);

                if (isSslServer)
                {
                    // leaveInnerStreamOpen is true, certificates are checked by the global
                    // ServicePointManager callback, and the TLS target name is a fixed string,
                    // with no client certificates and no revocation check.
                    SslStream sslStream = new SslStream(stream, true, ServicePointManager.ServerCertificateValidationCallback);
                    Task T = sslStream.AuthenticateAsClientAsync("RalvaRoWebSoscket", null, AppState.SslProtocol, false);
                    if (!T.Wait(2000)) throw new TimeoutException("ConnectTimeout");
                    stream = sslStream;
                }

                //发送一段字符串来开启特殊连线方式
                bool Writeres = stream.WriteAsync(sendbb, 0, sendbb.Length).Wait(2000);

                if (!Writeres) throw new TimeoutException("WriteTimeout");
                if (!stream.FlushAsync().Wait(2000)) throw new TimeoutException("WriteTimeout");

                string ReadString = string.Empty;
                byte[] ReadBuffer = new byte[10240];
                int Utf8GetBytesCount = 0;

                bool IsContainHttpHeader = false;//可能是https或http，如果是https应该不可能判定错误
                // Reads until a blank line ends the header, the peer closes, or the first bytes
                // are not "HTTP/1.". Each read gets 5 seconds.
                while (ReadString.IndexOf("\r\n\r\n") < 0 && ReadString.IndexOf("\n\n") < 0)
                {
                    Task<int> Rtask = stream.ReadAsync(ReadBuffer, 0, ReadBuffer.Length);
                    if (!Rtask.Wait(5000)) throw new TimeoutException("ReadTimeout"); //我们不设置tms触发timeout，不需要，只要捕捉到timeoutException + aggregatexception即可
                    Utf8GetBytesCount = Rtask.Result;

                    if (Utf8GetBytesCount < 1)
                    {
                        break;
                    }
                    ReadString += Encoding.ASCII.GetString(ReadBuffer, 0, Utf8GetBytesCount);

                    //判断是否已经错开开始部分
                    if (!IsContainHttpHeader && ReadString.Length > 7)
                    {
                        IsContainHttpHeader = true;
                        if (ReadString.Substring(0, 7) != "HTTP/1.")
                        {
                            break;
                        }
                    }
                }
                //任何的情况：如果read到完整的header，则能执行到这里，如果中途中断了，说明有异常
                int headerEndIndex = ReadString.IndexOf("\r\n\r\n");
                if(headerEndIndex < 0)headerEndIndex = ReadString.IndexOf("\n\n");
                if (headerEndIndex > 0)
                {
                    string responseHead = ReadString.Substring(0, headerEndIndex);
                    // leftBytesStr starts at the terminator, so its 4 or 2 terminator characters
                    // count toward ContentLength.
                    string leftBytesStr = ReadString.Substring(headerEndIndex);

                    int ContentLength = 0;
                    string[] rpHeaders = responseHead.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string RangeHeader in rpHeaders)
                    {
                        // The first content-length line ends the scan; a value that cannot be
                        // parsed leaves 0, and then no body is drained.
                        string[] RangeHeaderLine = RangeHeader.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                        if (RangeHeaderLine.Length > 1)
                        {
                            if (RangeHeaderLine[0].ToLower() == "content-length")
                            {
                                try
                                {
                                    ContentLength = Convert.ToInt32(RangeHeaderLine[1].Trim());
                                }
                                catch { }
                                break;
                            }
                        }
                    }
                    // Drains and discards up to ContentLength bytes of reply body, so the tunnel
                    // stream is left past the handshake reply.
                    if (ContentLength > 0)
                    {
                        int nowLength = leftBytesStr.Length;
                        while (nowLength < ContentLength)
                        {
                            Task<int> rdT = stream.ReadAsync(ReadBuffer, 0, ReadBuffer.Length);
                            if (!rdT.Wait(5000)) throw new TimeoutException("ReadTimeout");
                            Utf8GetBytesCount = rdT.Result;

                            if (Utf8GetBytesCount < 1)
                            {
                                break;
                            }
                            nowLength += Utf8GetBytesCount;
                        }
                    }

                    if (rpHeaders.Length != 0)
                    {
                        // The status line needs at least three space-separated parts; "HTTP/1.1
                        // 200 OK" gives code 200, while "HTTP/1.1 200" with no reason phrase is
                        // not accepted.
                        string[] httpLine = rpHeaders[0].Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                        if (httpLine.Length > 2)
                        {
                            int code = 0;
                            try
                            {
                                code = Convert.ToInt32(httpLine[1]);
                            }
                            catch { }
                            // 403 and 407 throw SocketProxyCheckException; any other code falls
                            // through to a null result.
                            if (code == 200) resSocket = s;
                            else if (code == 403 || code == 407) throw new SocketProxyCheckException();
                        }
                    }
                }
            }
            catch(Exception ie)
            {
                // Every exception is logged. Only SocketProxyCheckException is rethrown after
                // cleanup, and every other failure returns null.
                AppState.GetLogger().DebugWriter(ie.ToString());
                if (stream != null)
                {
                    try
                    {
                        stream.Close();
                        stream.Dispose();
                    }
                    catch { }
                }
                if (s != null)
                {
                    try
                    {
                        s.Close();
                    }
                    catch { }
                    //Socket资源已经释放，回收
                }
                if (ie is SocketProxyCheckException) throw ie;

            }

            // The failure path closes the stream and socket again; the try blocks absorb the
            // repeated close.
            if (resSocket != null)
            {
                NetStream = stream;
            }
            else
            {
                try { stream?.Dispose(); } catch { }
                try { s.Close(); } catch { }
            }
            return resSocket;
        }

        /// <summary>
        /// Compares the whole header value exactly and case-sensitively, so "gzip, br" or "GZIP"
        /// get the stream back undecoded. The decompressing wrappers dispose the inner stream when
        /// they are disposed.
        /// </summary>
        public static Stream GetStreamByContentEncoding(Stream OrgStream, string ContentEncoding)
        {
            //ContentEncoding: gzip, deflate, sdch
            if (ContentEncoding == "gzip") return new GZipStream(OrgStream, CompressionMode.Decompress);
            else if (ContentEncoding == "deflate") return new ZLibStream(OrgStream, CompressionMode.Decompress);
            else if (ContentEncoding == "br") return new BrotliStream(OrgStream, CompressionMode.Decompress);
            else return OrgStream;
        }
        /// <summary>
        /// Reads the whole body into memory, decodes its content encoding and then reverses the
        /// four-byte XOR. The response is disposed only after a successful read, so it must not be
        /// used again.
        /// </summary>
        public static byte[] ReadAllByResponse(HttpResponseMessage response,bool decodeHead4Byte, HttpHeaderCollection ResponseHeadersInfo,int ReadTimeOut = 60000)
        {
            long promisedContentLength = -1;
            bool CheckGzip = false;
            // When ResponseHeadersInfo is supplied, the two marker headers below are removed from
            // the caller's own collection.
            if (ResponseHeadersInfo == null) ResponseHeadersInfo = GetHeaderByResponse(response);
            // A value of "0" turns the XOR step off; any other value leaves decodeHead4Byte as the
            // caller passed it.
            if (ResponseHeadersInfo.ContainsKey("Syuegp-Unlock"))//透明压缩解码
            {
                if (ResponseHeadersInfo["Syuegp-Unlock"] == "0")
                    decodeHead4Byte = false;
                ResponseHeadersInfo.Remove("Syuegp-Unlock");
            }

            // The presence of this header always enables the gzip branch. With "0", the first
            // branch is skipped and the gzip branch still XORs and unzips; with any other value
            // and decodeHead4Byte true, only the XOR runs.
            if (ResponseHeadersInfo.ContainsKey("Ralvaroweb-Go-Status"))//透明压缩解码压缩比较小情况的捷径
            {
                if (ResponseHeadersInfo["Ralvaroweb-Go-Status"] == "0")
                    decodeHead4Byte = false;
                ResponseHeadersInfo.Remove("Ralvaroweb-Go-Status");
                CheckGzip = true;
            }
            TimeOutService tms = new TimeOutService();
            using (MemoryStream resultStream = new MemoryStream())
            {
                if (response.Content.Headers.ContentLength > -1) promisedContentLength = response.Content.Headers.ContentLength.Value;
                using (Stream httpResponseStream = response.Content.ReadAsStreamAsync().Result)
                {
                    int readLength = 0;
                    byte[] buffer = new byte[102400];
                    // doAction returning false, meaning the read timed out, throws a plain
                    // Exception with no message.
                    if (!tms.doAction(() =>
                    {
                        while (true)
                        {
                            readLength = httpResponseStream.Read(buffer, 0, buffer.Length);
                            if (readLength <= 0)
                            {
                                break;
                            }
                            resultStream.Write(buffer, 0, readLength);
                        }
                    }, ReadTimeOut)) throw new Exception();
                }



                byte[] ResponseResult = null;
                resultStream.Position = 0;//copy stream前务必重置position，否则导致奇怪的bug
                // The value used is whatever the collection holds under Content-Encoding.
                // GetHeaderByResponse files the response's own Content-Encoding under
                // CustomMarkOrg-Content-Encoding instead.
                using (Stream readStream = GetStreamByContentEncoding(resultStream, ResponseHeadersInfo["Content-Encoding"]))
                {
                    // With no decoding wrapper, readStream is the buffer itself, and ToArray
                    // copies it whatever its Position.
                    MemoryStream ms = readStream as MemoryStream;
                    if (ms != null)
                        ResponseResult = ms.ToArray();
                    else
                        using (MemoryStream TransToByteArrayStream = new MemoryStream())
                        {
                            byte[] buffer = new byte[102400];
                            int readLength= readStream.Read(buffer, 0, buffer.Length);
                            while (readLength > 0)
                            {
                                TransToByteArrayStream.Write(buffer, 0, readLength);
                                readLength = readStream.Read(buffer, 0, buffer.Length);
                            }
                            TransToByteArrayStream.Flush();
                            ResponseResult = TransToByteArrayStream.ToArray();
                        }
                }


                if (ResponseResult.Length != 0)
                {
                    // XOR is its own inverse, so applying the same four constants reverses the
                    // sender's masking. Results of three bytes or fewer are left alone.
                    if (decodeHead4Byte && ResponseResult.Length > 3)
                    {
                        ResponseResult[0] = (byte)(ResponseResult[0] ^ 83); //ResponseResult[0]是StringA[0]不断异或产生的结果 StringA[0]='S'
                        ResponseResult[1] = (byte)(ResponseResult[1] ^ 84);
                        ResponseResult[2] = (byte)(ResponseResult[2] ^ 76);
                        ResponseResult[3] = (byte)(ResponseResult[3] ^ 78);//这是StringA
                    }
                    else if (CheckGzip)
                    {
                        if (ResponseResult.Length > 3)
                        {
                            ResponseResult[0] = (byte)(ResponseResult[0] ^ 83); //ResponseResult[0]是StringA[0]不断异或产生的结果 StringA[0]='S'
                            ResponseResult[1] = (byte)(ResponseResult[1] ^ 84);
                            ResponseResult[2] = (byte)(ResponseResult[2] ^ 76);
                            ResponseResult[3] = (byte)(ResponseResult[3] ^ 78);//这是StringA
                        }
                        // Tools.UnGzip then decompresses the whole unmasked array.
                        ResponseResult = Tools.UnGzip(ResponseResult);
                    }
                }

                try
                {
                    response.Dispose();
                }catch { }
                return ResponseResult;
            }
            

        }

        /// <summary>
        /// Returns the body only for a 200; any other status disposes the response and returns
        /// null, and so does a null response. Going through the relay turns on the four-byte XOR
        /// decoding.
        /// </summary>
        public static byte[] HttpSendReadAll(HttpRequestMethod method, string url, HttpHeaderCollection Headers = null, Stream PostStream = null, HttpProcessor PostStreamSourcePro = null, int ConnectTimeOut = 0, int ReadTimeOut = 60000, WebProxy Proxy = null, ProxyServerInfo ralvaRoWebProxyServer = null)
        {
            byte[] ResponseResult = null;
            HttpResponseMessage res;
            bool decodeHead4Byte = false;
            if (ralvaRoWebProxyServer == null) res = HttpSend(method, url, Headers, PostStream, PostStreamSourcePro, ConnectTimeOut, Proxy);
            else 
            {
                res = HttpSendByRalvaRoWebHttpProxy(ralvaRoWebProxyServer,method, url, Headers, PostStream, PostStreamSourcePro, ConnectTimeOut, Proxy);
                decodeHead4Byte = true;
            }
            if ( res != null)
            {
                if (res.StatusCode == HttpStatusCode.OK)
                    ResponseResult = ReadAllByResponse(res,decodeHead4Byte,null, ReadTimeOut);
                else res.Dispose();
            }
            return ResponseResult;
        }

        /// <summary>
        /// Merges response and content headers into one collection, keeping only the first value of
        /// each name. Some names are renamed to CustomMarkOrg-*, and proxy marker headers are
        /// unpacked. A null response gives an empty collection.
        /// </summary>
        public static HttpHeaderCollection GetHeaderByResponse(HttpResponseMessage response)
        {
            HashSet<string> unKnowHeaderKeys = new HashSet<string>();

            HttpHeaderCollection ResponseHeaders = new HttpHeaderCollection();
            bool modify = false;

            if (response != null)
            {
                LitJsonJsonNodeCompatible.JsonArray cookieCrossArr = new LitJsonJsonNodeCompatible.JsonArray();

                List<KeyValuePair<string, IEnumerable<string>>> AllheadersTemp = new List<KeyValuePair<string, IEnumerable<string>>>();

                foreach (KeyValuePair<string, IEnumerable<string>> CH in response.Headers) AllheadersTemp.Add(CH);
                if(response.Content != null)
                {
                    foreach (KeyValuePair<string, IEnumerable<string>> CH in response.Content.Headers) AllheadersTemp.Add(CH);
                }

                foreach (KeyValuePair<string, IEnumerable<string>> sarr in AllheadersTemp)
                {
                    string ky = sarr.Key;
                    // Only the first value is kept, so repeated headers lose their later values,
                    // except in the cross-origin cookie branch below.
                    string vl = sarr.Value.First();
                    string RequestHeaderkeyLower = ky.ToLower();

                    if (RequestHeaderkeyLower == "myserverheader")
                    {
                        try
                        {
                            // The value is Base64 of gzip data, stored as Set-Cookie. A decode
                            // failure is swallowed and the header dropped.
                            byte[] headerData = Convert.FromBase64String(vl);
                            string MyServerHeaders = Encoding.UTF8.GetString(ObjectHelper.GzipDecompress(headerData));//base64处理不成功时，headers直接使用最初始的headers
                            ResponseHeaders.Add("Set-Cookie", MyServerHeaders);
                        }
                        catch { }
                        continue;
                    }
                    else if (RequestHeaderkeyLower == "myserversetcookie_unsupportbydotnetcore")
                    {
                        // Collects every value, not just the first, into a JSON array, which is
                        // added at the end under MYCUSTOMHEADERFORCROSSORIGINALCOOKIE.
                        foreach (string cookieValue in sarr.Value) cookieCrossArr.Add(cookieValue);
                        continue;
                    }
                    else if (RequestHeaderkeyLower == "transfer-encoding")
                    {
                        // Records a re-encoded transfer; the header itself still falls through and
                        // is added.
                        if (vl == "chunked" || vl == "deflate" || vl == "gzip")
                        {
                            modify = true;
                        }
                    }else if (RequestHeaderkeyLower == "content-type")
                    {
                        ResponseHeaders.Add("CustomMarkOrg-Content-Type", vl);
                        continue;
                    }
                    else if (RequestHeaderkeyLower == "content-length" && ResponseHeaders.ContainsKey("CustomMarkOrg-Content-Type"))
                    {
                        continue;
                    }
                    else if (RequestHeaderkeyLower == "content-encoding")//兼容
                    {
                        ResponseHeaders.Add("CustomMarkOrg-Content-Encoding", vl);
                        continue;
                    }
                    else if (RequestHeaderkeyLower == "content-language" && ResponseHeaders.ContainsKey("content-language"))
                    {
                        continue;
                    }
                    else if (RequestHeaderkeyLower == "myserversetcookie")
                    {
                        ResponseHeaders.Add("CustomMarkOrg-Set-Cookie", vl);
                        continue;
                    }
                    else if (RequestHeaderkeyLower == "expires" && ResponseHeaders.ContainsKey("expires"))
                    {
                        continue;
                    }
                    else if (RequestHeaderkeyLower.StartsWith("ralvaroweb-unknowhead-"))
                    {
                        //请求的头来自MYCUSTOMHEADER
                        var truthKey = ky.Substring("ralvaroweb-unknowhead-".Length);
                        unKnowHeaderKeys.Add(truthKey.ToLower());
                        ResponseHeaders.Add(truthKey, vl);
                        continue;
                    }
                    // Only headers that come after the prefixed copy in the merged list are
                    // skipped.
                    if (unKnowHeaderKeys.Contains(RequestHeaderkeyLower))
                    {
                        //请求的头来自MYCUSTOMHEADER
                        continue;
                    }

                    ResponseHeaders.Add(ky, vl);
                }
                if (cookieCrossArr.Count > 0) ResponseHeaders.Add("MYCUSTOMHEADERFORCROSSORIGINALCOOKIE", cookieCrossArr.ToJsonString());
            }
            // Both adjustments below need a Content-Type to have been seen: Content-Length is
            // dropped for a re-encoded transfer, and Content-Encoding: identity is added when the
            // original encoding contains "mar".
            if (ResponseHeaders.ContainsKey("CustomMarkOrg-Content-Type"))
            {
                if (modify)
                {
                    ResponseHeaders.Remove("Content-Length");
                    //此时需要重置Content-Length，因为CF会自动根据gzip等对流进行解压处理，但是没有告知客户端，会导致客户端认为头没有变化
                }
                if (ResponseHeaders.ContainsKey("CustomMarkOrg-Content-Encoding"))
                {
                    string Content_Encoding = ResponseHeaders["CustomMarkOrg-Content-Encoding"];
                    if (Content_Encoding.IndexOf("mar") > -1) ResponseHeaders.Add("Content-Encoding", "identity");//移除br，这货解压缩不好使
                }

            }

            return ResponseHeaders;
        }

        /// <summary>
        /// Builds the headers through GetHeaderByResponse, then removes every name listed in
        /// HttpConstants.ToRemoveResponseHeaders.
        /// </summary>
        public static HttpHeaderCollection GetCleanedHeaderByResponse(HttpResponseMessage response)
        {
            HttpHeaderCollection ResponseHeaders = GetHeaderByResponse(response);

            foreach (string ResponseKey in ResponseHeaders.GetKeys())
            {
                if (HttpConstants.ToRemoveResponseHeaders.Contains(ResponseKey)) ResponseHeaders.Remove(ResponseKey);
            }

            return ResponseHeaders;
        }

        /// <summary>
        /// For OPTIONS, writes a 204 reply with CORS headers straight to p and returns true, so the
        /// caller should stop handling the request. Any other method returns false and writes
        /// nothing.
        /// </summary>
        public static bool AutoHandleOPTIONS(HttpRequestMethod method, HttpProcessor p,ref Uri Url)
        {
            if (method == HttpRequestMethod.OPTIONS)
            {

                HttpHeaderCollection WebResponseHeads = new HttpHeaderCollection();
                if (p.httpHeaders.ContainsKey("Access-Control-Request-Methods"))
                {
                    WebResponseHeads.Add("Allow", "GET,HEAD,POST,OPTIONS,PUT,DELETE");
                    WebResponseHeads.Add("Access-Control-Allow-Methods", p.httpHeaders["Access-Control-Request-Methods"]);
                }
                else WebResponseHeads.Add("Access-Control-Allow-Methods", "GET,HEAD,PUT,PATCH,POST,DELETE");

                // The requested headers and Origin are echoed back when present; otherwise a fixed
                // header list and "*" are used.
                WebResponseHeads.Add("Access-Control-Allow-Headers", p.httpHeaders.ContainsKey("Access-Control-Request-Headers") ? p.httpHeaders["Access-Control-Request-Headers"] : @"DNT,X-CustomHeader,Keep-Alive,User-Agent,X-Requested-With,If-Modified-Since,Cache-Control,Content-Type");
                WebResponseHeads.Add("Access-Control-Allow-Origin", p.httpHeaders.ContainsKey("Origin") ? p.httpHeaders["Origin"] : @"*");
                WebResponseHeads.Add("Access-Control-Allow-Credentials", "true");
                // 1728000 seconds is 20 days of preflight caching.
                WebResponseHeads.Add("Access-Control-Max-Age", "1728000");
                WebResponseHeads.Add("Content-Type", "text/plain; charset=utf-8");
                WebResponseHeads.Add("Content-Length", @"0");

                p.WriteClientReturn(HttpStatusCode.NoContent, null,WebResponseHeads, new byte[0]);

                return true;
                
            }else return false;
        }
        /// <summary>
        /// Replaces every ';' with a newline; "a=1;b=2" becomes "a=1\nb=2".
        /// </summary>
        public static string CookieEncode(string str)
        {
            return str.Replace(";", "\n");
        }

        //带检验证书是否被篡改的方法
        public static bool RemoteCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain,SslPolicyErrors sslPolicyErrors)
        {
            // A name mismatch is accepted only when the sender is an HttpRequestMessage for a
            // ".local" host, the form produced by the hex host rewrite. Any other error set is
            // accepted only if the certificate's SHA-1 hash string is in AppState.SSLHash.
            if (sslPolicyErrors == SslPolicyErrors.None)
                return true;
            else if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateNameMismatch && sender is HttpRequestMessage rh)
            {
                if (rh != null && rh.RequestUri.Host.EndsWith(@".local")) return true;
            }
            string ServerCertHash = certificate.GetCertHashString();
            if (AppState.SSLHash.Contains(ServerCertHash)) return true;
            return false;
        }

        /// <summary>
        /// Any value not matched below, including GET itself, gives "GET".
        /// </summary>
        public static string HttpRequestMethodToString(HttpRequestMethod method)
        {
            string METHOD = "GET";
            if (method == HttpRequestMethod.POST) METHOD = "POST";
            else if (method == HttpRequestMethod.HEAD) METHOD = "HEAD";
            else if (method == HttpRequestMethod.OPTIONS) METHOD = "OPTIONS";
            else if (method == HttpRequestMethod.PUT) METHOD = "PUT";
            else if (method == HttpRequestMethod.DELETE) METHOD = "DELETE";
            return METHOD;
        }
        /// <summary>
        /// Any value not listed maps to HttpMethod.Get.
        /// </summary>
        public static HttpMethod HttpRequestMethodToHttpMethod(HttpRequestMethod method)
        {
            switch (method)
            {
                case HttpRequestMethod.OPTIONS: return HttpMethod.Options;
                case HttpRequestMethod.HEAD: return HttpMethod.Head;
                case HttpRequestMethod.POST: return HttpMethod.Post;
                case HttpRequestMethod.GET: return HttpMethod.Get;
                case HttpRequestMethod.PUT: return HttpMethod.Put;
                case HttpRequestMethod.DELETE: return HttpMethod.Delete;
                default: return HttpMethod.Get;
            }
        }
    }
}
