using System.Globalization;

namespace Nordaza.Scan.Processing.Config
{
	/// <summary>
	/// Locale facts handed to helper programs.
	/// </summary>
	public static class LocInfoUtil
	{
		/// <summary>
		/// The locale id of the current UI culture as text, e.g. "1033".
		/// </summary>
		public static string GetCurrentCultureLCID()
		{
			return CultureInfo.CurrentUICulture.LCID.ToString();
		}
	}
}
