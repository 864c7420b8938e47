using System.Windows.Forms;

namespace Nordaza.Clients.CommonLibrary
{
	/// <summary>
	/// Gives dialogs the look of the platform.
	/// </summary>
	public static class WindowsXPControl
	{
		/// <summary>
		/// Lets the system draw every button, check box and radio button in the controls and
		/// in the controls they contain.
		/// </summary>
		public static void SetXPLook(Control.ControlCollection controls)
		{
			foreach (Control control in controls)
			{
				ButtonBase button = control as ButtonBase;
				if (button != null)
					button.FlatStyle = FlatStyle.System;
				SetXPLook(control.Controls);
			}
		}
	}
}
