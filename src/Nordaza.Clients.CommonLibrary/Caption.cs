namespace Nordaza.Clients.CommonLibrary
{
	/// <summary>
	/// Captions of the message boxes.
	/// </summary>
	public static class Caption
	{
		/// <summary>
		/// The product name shown as message box caption.
		/// </summary>
		public const string EnterpriseScan = "Nordaza Scan";
	}
}
