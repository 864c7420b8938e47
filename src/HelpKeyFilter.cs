using System;
using System.Reflection;
using System.Windows.Forms;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// F1 asks the form of the focused control for help (its HelpRequested event), as Windows
	/// does through WM_HELP; Mono raises no HelpRequested on F1.
	/// </summary>
	internal class HelpKeyFilter : IMessageFilter
	{
		#region Fields
		private const int WM_KEYDOWN = 0x0100;
		#endregion

		#region IMessageFilter Members
		/// <summary>
		/// Takes F1 when the focused control is on a form and raises that form's HelpRequested.
		/// </summary>
		public bool PreFilterMessage(ref Message m)
		{
			if (m.Msg != WM_KEYDOWN || (Keys)(int)(long)m.WParam != Keys.F1)
				return false;

			Control control = Control.FromHandle(m.HWnd);
			Form form = control == null ? null : control.FindForm();
			if (form == null)
				return false;

			typeof(Control).GetMethod("OnHelpRequested", BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(form, new object[] { new HelpEventArgs(Control.MousePosition) });
			return true;
		}
		#endregion
	}
}
