// Stand-in for Crownwood.DotNetMagic.Common.ControlHelper of the third-party DotNetMagic docking
// library (not served by any package registry): only the member the program uses.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Common
{
	/// <summary>
	/// Placement helpers for popup windows.
	/// </summary>
	public static class ControlHelper
	{
		/// <summary>
		/// Returns the location that keeps a window of the given size inside the working area of
		/// the screen holding the location: moved left and up where it would leave it on the right
		/// or bottom, but never beyond the left or top edge.
		/// </summary>
		public static Point ScreenLocation(Point location, Size size)
		{
			Rectangle area = Screen.GetWorkingArea(new Rectangle(location, size));

			int x = Math.Max(area.Left, Math.Min(location.X, area.Right - size.Width));
			int y = Math.Max(area.Top, Math.Min(location.Y, area.Bottom - size.Height));
			return new Point(x, y);
		}
	}
}
