namespace Nordaza.Scan.Security
{
	/// <summary>
	/// The rights of the UserRights configuration node; each is stored as a bool value of the
	/// enum member's name.
	/// </summary>
	public enum UserRight
	{
		/// <summary>
		/// Configure the scanner (File > Configure Scanner).
		/// </summary>
		URC_MN4_ConfigureScanner
	}
}
