using System;
using System.Diagnostics;

namespace Nordaza.Clients.CommonLibrary
{
	/// <summary>
	/// Memory figures as text for the trace.
	/// </summary>
	public static class MemoryInfo
	{
		#region Fields

		private const long MB = 1024 * 1024;

		#endregion

		#region Methods

		/// <summary>
		/// The process's working set and private memory.
		/// </summary>
		public static string GetInfo()
		{
			Process process = Process.GetCurrentProcess();
			return String.Format("Process: working set {0} MB, private {1} MB",
				process.WorkingSet64 / MB, process.PrivateMemorySize64 / MB);
		}

		/// <summary>
		/// The memory the garbage collector holds.
		/// </summary>
		public static string GetManagedInfo()
		{
			return String.Format("Managed memory: {0} MB", GC.GetTotalMemory(false) / MB);
		}

		#endregion
	}
}
