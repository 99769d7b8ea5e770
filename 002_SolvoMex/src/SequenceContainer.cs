/*
 * Holds a list of objects and a service provider for enumerating that list, and exposes the
 * element most recently reached.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed partial class SequenceContainer {
	private sealed partial class ObjectSequence : System.Collections.Generic.IEnumerable<object> {
		public sealed partial class ObjectSequenceEnumerator : System.Collections.Generic.IEnumerator<object> {
			/// <summary>
			/// Stores the caller's list reference, so later changes to that list are visible here.
			/// </summary>
			public ObjectSequenceEnumerator(System.Collections.Generic.List<object> e, System.IServiceProvider s) {
				items = e;
				serviceProvider = s;
			}

			public object Current {
				// Reads the stored field directly.
				get => current;
			}
		}
	}
}
