namespace Nordaza.Scan.Security
{
	/// <summary>
	/// What the current user may do.
	/// </summary>
	public interface IUserRights
	{
		/// <summary>
		/// True when the user has administrator rights; when not and show is set, the user is told.
		/// </summary>
		bool IsUserAdministrator(bool show);
	}
}
