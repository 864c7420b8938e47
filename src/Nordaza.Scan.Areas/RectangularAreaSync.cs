using System;

namespace Nordaza.Scan.Areas
{
	/// <summary>
	/// Synchronizes rectangular areas between the page views of a view; the views here have no
	/// areas, so it carries nothing.
	/// </summary>
	public class RectangularAreaSync
	{
	}
}
