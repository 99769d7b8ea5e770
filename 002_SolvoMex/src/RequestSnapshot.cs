/*
 * Plain record of a request's method, path, host, headers and body; struct copies share one
 * Headers dictionary.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Primitives;

#nullable disable
internal struct RequestSnapshot
{
  public string Method;
  public string Path;
  public string Host;
  public Dictionary<string, StringValues> Headers;
  public string Body;
}
