using System;
using System.Windows.Forms;

namespace Nordaza.Scan.View
{
	/// <summary>
	/// Hosts the indexing handler's control (empty without a handler).
	/// </summary>
	public class ViewWindowIndexing : Panel
	{
		#region Fields
		/// <summary>
		/// The window id.
		/// </summary>
		public const string Id = "Nordaza.Scan.View.ViewWindowIndexing";

		private readonly Control m_hosted;
		#endregion

		#region Constructor
		internal ViewWindowIndexing(Control hosted)
		{
			m_hosted = hosted;
			if (hosted != null)
			{
				hosted.Dock = DockStyle.Fill;
				Controls.Add(hosted);
			}
		}
		#endregion

		#region Dispose
		/// <summary>
		/// The hosted control belongs to the indexing handler: it is taken out, not disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && m_hosted != null && m_hosted.Parent == this)
				Controls.Remove(m_hosted);
			base.Dispose(disposing);
		}
		#endregion
	}
}
