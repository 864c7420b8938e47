using System.Security.Principal;
using System.Windows.Forms;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.Security
{
	/// <summary>
	/// The rights of the current user: administrator membership and the rights of the
	/// configuration's UserRights node (a right set to false is not permitted).
	/// </summary>
	public class UserRights : IUserRights
	{
		#region Fields

		private const string AdministratorNeeded = "Administrator rights are needed for this action.";
		private const string NotPermitted = "You are not permitted to perform this action ({0}).";

		private IConfigNode m_userRightsNode;

		#endregion

		#region Constructors

		/// <summary>
		/// Rights without a node: everything is permitted until Initialize.
		/// </summary>
		public UserRights()
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Reads the rights from the node from now on.
		/// </summary>
		public void Initialize(IConfigNode userRightsNode)
		{
			m_userRightsNode = userRightsNode;
		}

		/// <summary>
		/// True when the user is a member of the administrators (root on Mono); when not and show
		/// is set, a message box says that administrator rights are needed.
		/// </summary>
		public bool IsUserAdministrator(bool show)
		{
			WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
			bool isAdministrator = principal.IsInRole(WindowsBuiltInRole.Administrator);
			if (!isAdministrator && show)
			{
				MessageBox.Show(AdministratorNeeded, Caption.EnterpriseScan,
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			return isAdministrator;
		}

		/// <summary>
		/// False when the right's value is false; a missing value permits. When not permitted and
		/// show is set, a message box says so.
		/// </summary>
		public bool IsPermitted(UserRight right, bool show)
		{
			object value = m_userRightsNode == null ? null : m_userRightsNode.GetValue(right.ToString());
			bool permitted = !(value is bool) || (bool)value;
			if (!permitted && show)
			{
				MessageBox.Show(string.Format(NotPermitted, right), Caption.EnterpriseScan,
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			return permitted;
		}

		#endregion
	}
}
