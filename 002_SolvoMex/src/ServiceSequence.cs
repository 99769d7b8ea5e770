/*
 * Enumerator nested in ServiceSequence, built from a list of items and an IServiceProvider.
 */
using System;
using System.Collections.Generic;

#nullable disable
internal sealed partial class ServiceSequence
{
  private sealed partial class ServiceEnumerable : IEnumerable<object>
  {
    public sealed partial class ServiceEnumerator : IEnumerator<object>
    {
      public ServiceEnumerator(List<object> items, IServiceProvider services)
      {
        // Keeps the caller's list reference rather than a copy, so later changes to that list are
        // seen here.
        this.items = items;
        serviceProvider = services;
      }

      public object Current => current;
    }
  }
}
