using System.Resources;

namespace Nordaza.Clients.CommonLibrary
{
	/// <summary>
	/// Texts shared by the clients, looked up by id in the embedded StringTable resource.
	/// </summary>
	public static class StringTable
	{
		#region Fields

		private static readonly ResourceManager m_resources =
			new ResourceManager(typeof(StringTable).FullName, typeof(StringTable).Assembly);

		#endregion

		#region Methods

		/// <summary>
		/// The text of the id in the current UI culture; null for an unknown id.
		/// </summary>
		public static string GetString(string id)
		{
			return m_resources.GetString(id);
		}

		#endregion
	}
}
