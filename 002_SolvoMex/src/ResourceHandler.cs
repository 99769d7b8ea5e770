using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Connections;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using SolvoMex;

internal class ResourceHandler : IStartable
{
    /// <summary>
    /// The module's name, as ModulesStatus names it.
    /// </summary>
    public readonly string Name;

    private readonly Func<SolvoMex.Modules.ModuleInfomationTabPageBase>? createPage;

    private readonly Func<Task>? start;

    private SolvoMex.Modules.ModuleInfomationTabPageBase? page;

    public ResourceHandler(string name, Func<SolvoMex.Modules.ModuleInfomationTabPageBase>? createPage, Func<Task>? start)
    {
        Name = name;
        this.createPage = createPage;
        this.start = start;
    }

    /// <summary>
    /// Runs the module's start work in the background; a failure is logged.
    /// </summary>
    public void Start()
    {
        if (start == null) return;
        Task.Run(start).ContinueWith(x => RuntimeState.MainLog.Writer(Name + ": " + x.Exception), TaskContinuationOptions.OnlyOnFaulted);
    }

    /// <summary>
    /// Adds the module's page, made on first use, to the main window's list; a module without
    /// a page adds nothing.
    /// </summary>
    public void CreateMyself(List<SolvoMex.Modules.ModuleInfomationTabPageBase> pages)
    {
        if (createPage == null) return;
        page ??= createPage();
        pages.Add(page);
    }

    public void ResetUI() => page?.ResetUI();

    public void DisplayUI() => page?.TimerTickRefreshUI();

    public void ResetLanguage() => page?.ResetLanguage();

    public async Task<(bool IgnoreConnection, Uri ProcessedUri, ProxyTarget PassThroughInfo)> ProcessClientConnectionAsync(HttpContext Context, HttpRequestInfo Source, Uri ResolvedUri, Dictionary<string, StringValues> RequestHeaders, Dictionary<string, string> Parameters, ProxyTarget Route, Dictionary<HeaderKey, string> HeaderMap)
    {
        return await Task.FromResult((false, ResolvedUri, Route));
    }

    public async Task<(bool IgnoreConnection, Socket ClientSocket, Stream ClientStream, ProxyTarget PassThroughInfo)> ProcessTCPConnectionAsync(ConnectionContext Connection, string RequestPath, int Flags, ProxyTarget Route)
    {
        return await Task.FromResult<(bool, Socket, Stream, ProxyTarget)>((false, null, null, Route));
    }

    public static async Task<bool> ProcessExternalCacheAsync(string FilePath, SolvoMex.Global.DownloadResourceInfo ResourceInfo, HttpContext Context, Dictionary<string, StringValues> RequestHeaders, Dictionary<string, string> Parameters, CacheDirective CacheMode, bool SkipBody)
    {
        Stream fileStream = null;
        FileInfo fileInfo = null;
        // Builds the modified copy's path next to the stored file, inserting a fixed suffix
        // between the base name and the extension.
        string modifiedFilePath = Path.Combine(Path.GetDirectoryName(FilePath) ?? string.Empty, string.Concat(Path.GetFileNameWithoutExtension(FilePath), StringDecoder.ckv(-2123399394), Path.GetExtension(FilePath)));

        if (fileInfo == null)
        {
            // When the request carries this header, the modified copy is skipped and the stored
            // file is used.
            if (File.Exists(modifiedFilePath) && !RequestHeaders.ContainsKey(StringDecoder.ckv(-2123384519)))
            {
                bool compareTime = false;
                // In Default mode, only two extensions get the time comparison; Verify always
                // compares and Override never does.
                if (CacheMode == CacheDirective.Default)
                {
                    string extension = Path.GetExtension(FilePath).ToLower();
                    if (extension == StringDecoder.ckv(-2123400007) || extension == StringDecoder.ckv(-2123400397)) compareTime = true; else compareTime = false;
                }
                else if (CacheMode == CacheDirective.Verify) compareTime = true;
                else if (CacheMode == CacheDirective.Override) compareTime = false;

                // Without a time check or a positive size, the modified copy is always used.
                // Otherwise it is used only when written after ResourceInfo.Size read as a Unix
                // timestamp. For example, Size 1700000000 requires a write time later than that
                // second.
                if (!(compareTime && ResourceInfo.Size >= 1u) || File.GetLastWriteTimeUtc(modifiedFilePath) > Tools.UnixTimestampToUtcDateTime(ResourceInfo.Size))
                    fileInfo = new FileInfo(modifiedFilePath);
            }
        }
        if (fileInfo == null)
        {
            if (File.Exists(FilePath))
            {
                fileInfo = new FileInfo(FilePath);
            }
        }

        if (fileInfo != null)
        {
            if (RequestHeaders.TryGetValue(StringDecoder.ckv(-2123414646), out StringValues modifiedSince))
            {
                string sinceText = modifiedSince.ToString();
                // Drops anything after ';' in the header value, since DateTime.Parse would reject
                // that trailing text.
                if (sinceText.IndexOf(';') > -1) sinceText = sinceText.Substring(0, sinceText.IndexOf(';'));
                // DateTime.Parse throws on a malformed date, and the exception leaves this method.
                DateTime sinceTime = DateTime.Parse(sinceText).ToUniversalTime();
                double difference = (sinceTime - fileInfo.LastWriteTimeUtc).TotalSeconds;
                // Treats the cached copy as unchanged when the client's date is within two seconds
                // either way of the file's write time. This allows for HTTP dates carrying whole
                // seconds only.
                if (difference > -2d && difference < 2d)
                {
                    await HttpResponses.SendHttpResponse(Context, 304, null, null, null);
                    return true;
                }
            }

            // FileShare.ReadWrite lets the file stay open while another process rewrites it.
            fileStream = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            fileStream = PackedStream.Unpack(fileStream);
            // The length is taken after wrapping the stream, so the length header matches the
            // bytes actually sent.
            long length = fileStream.Length;

            Dictionary<string, StringValues> responseHeaders = new Dictionary<string, StringValues>(StringComparer.OrdinalIgnoreCase);
            if (Parameters != null)
            {
                foreach (KeyValuePair<string, string> header in Parameters)
                    responseHeaders[header.Key] = header.Value;
            }

            string fileExtension = fileInfo.Extension.ToLower();
            string contentType;
            if (FileExtensions.MimeTypes.TryGetValue(fileExtension, out string knownType)) contentType = knownType; else contentType = StringDecoder.ckv(-2123399945);
            if (!string.IsNullOrWhiteSpace(contentType)) responseHeaders[StringDecoder.ckv(-2123403553)] = contentType;
            // Echoes the request's origin only if Parameters did not already set this header.
            if (RequestHeaders.TryGetValue(StringDecoder.ckv(-2123406241), out StringValues origin) && !string.IsNullOrEmpty(origin) && !responseHeaders.ContainsKey(StringDecoder.ckv(-2123406260)))
                responseHeaders[StringDecoder.ckv(-2123406260)] = origin;
            responseHeaders[StringDecoder.ckv(-2123414622)] = string.Format(StringDecoder.ckv(-2123414570), fileInfo.LastWriteTimeUtc);
            responseHeaders[StringDecoder.ckv(-2123407006)] = length.ToString();

            try
            {
                await HttpResponses.SendHttpResponse(Context, 200, null, responseHeaders, null);
            }
            catch
            {
                fileStream.Dispose();
                throw;
            }
        }

        // Returns false when neither file exists, and no response has been written at that point.
        if (fileStream == null)
            return false;

        using (fileStream)
        {
            if (!SkipBody)
            {
                byte[] buffer = new byte[20480];
                int bytesRead = fileStream.Read(buffer, 0, buffer.Length);
                while (bytesRead > 0)
                {
                    await Context.Response.Body.WriteAsync(buffer.AsMemory(0, bytesRead));
                    bytesRead = fileStream.Read(buffer, 0, buffer.Length);
                }
            }
            // Flushes even when the body is skipped, so the headers already written still go out.
            await Context.Response.Body.FlushAsync();
            return true;
        }
    }

    async Task ProcessWebSocketConnection(JsonNode Node)
    {
    }
}
