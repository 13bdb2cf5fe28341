/*
 * Extension entry points that build a CprSessionSnapshot from a CprSession by passing their
 * arguments straight to its constructor; the overload taking compressionSliderRange is the one not
 * marked obsolete.
 */
using System;
using Bravora.Domain.Session;


namespace Bravora.Domain.Snapshot
{
	public static class SessionExtentions
	{
		[Obsolete]
		public static CprSessionSnapshot BuildSnapshot(
			this CprSession session,
			Configuration configuration)
		{
			return new CprSessionSnapshot(
				session,
				configuration
			);
		}

		public static CprSessionSnapshot BuildSnapshot(
			this CprSession session,
			Configuration configuration,
			int compressionSliderRange)
		{
			return new CprSessionSnapshot(
				session,
				configuration,
				compressionSliderRange
			);
		}
	}
}
