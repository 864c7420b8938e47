using System.Reflection;

namespace Nordaza.Scan.Sysinfo
{
	/// <summary>
	/// Facts about the installed program.
	/// </summary>
	public static class Query
	{
		/// <summary>
		/// The revision of the program: the version of its assembly, which holds every component
		/// (so the answer is the same whether or not all components are asked for).
		/// </summary>
		public static string GetComponentRevisions(bool allComponents)
		{
			return Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}
	}
}
