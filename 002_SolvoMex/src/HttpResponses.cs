using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;

/// <summary>
/// Writes a response's status line and headers, and its body when one is given; without a body
/// the caller writes it to Response.Body afterwards.
/// </summary>
internal class HttpResponses
{
    public static async Task SendHttpResponse(HttpContext context, int statusCode, string? contentType, Dictionary<string, StringValues>? headers, byte[]? body)
    {
        context.Response.StatusCode = statusCode;
        if (headers != null)
            foreach (var header in headers)
            {
                // A header Kestrel refuses is dropped rather than failing the whole response.
                try { context.Response.Headers[header.Key] = header.Value; } catch { }
            }
        if (!string.IsNullOrEmpty(contentType)) context.Response.ContentType = contentType;
        if (body != null)
        {
            context.Response.ContentLength = body.Length;
            await context.Response.Body.WriteAsync(body);
        }
    }
}
