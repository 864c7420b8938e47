namespace Nordaza.Clients.CommonLibrary
{
	/// <summary>
	/// Trace categories by severity, in the "n.LOGSEV" form the traces use (lower is more severe).
	/// </summary>
	public static class LOGSEV
	{
		/// <summary>
		/// An operation failed.
		/// </summary>
		public const string Error = "2.LOGSEV";

		/// <summary>
		/// Something unexpected that the program goes on from.
		/// </summary>
		public const string Warning = "3.LOGSEV";

		/// <summary>
		/// Details for finding faults.
		/// </summary>
		public const string Debug = "7.LOGSEV";
	}
}
