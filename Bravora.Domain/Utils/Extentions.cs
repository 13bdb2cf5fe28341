/*
 * Collection helpers: flattening nested sequences into one list, and a non-generic count check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace Bravora.Domain.Utils
{
	public static class Extentions
	{
		public static IEnumerable<TR> SelectNestedCollections<T, TR>(this IEnumerable<T> collection, Func<T, IEnumerable<TR>> func)
		{
			var result = new List<TR>();
			// Each inner sequence is produced lazily by Select and copied in input order, so the
			// returned list holds a flattened copy of the inner sequences.
			var selectedObjects = collection.Select(func);

			foreach (var linkedCollection in selectedObjects)
			{
				result.AddRange(linkedCollection);
			}

			return result;
		}

		
		internal static bool NotEmpty(this ICollection collection)
		{
			return collection.Count > 0;
		}
	}
}
