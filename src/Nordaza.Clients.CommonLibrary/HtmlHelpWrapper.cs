using System.Windows.Forms;

namespace Nordaza.Clients.CommonLibrary
{
	/// <summary>
	/// Opens the help file at a topic.
	/// </summary>
	public static class HtmlHelpWrapper
	{
		#region Properties

		/// <summary>
		/// Path of the help file; set by the program at start.
		/// </summary>
		public static string HelpFile { get; set; }

		#endregion

		#region Methods

		/// <summary>
		/// Shows the topic with the id in the help file, owned by the control.
		/// </summary>
		public static void Help(Control owner, uint topicId)
		{
			// Mono's topic id call does nothing; its keyword call starts the help viewer
			// (MONO_HELP_VIEWER) at "file::/topic", or says that there is none.
			if (System.Type.GetType("Mono.Runtime") != null)
				System.Windows.Forms.Help.ShowHelp(owner, HelpFile, topicId.ToString());
			else
				System.Windows.Forms.Help.ShowHelp(owner, HelpFile, HelpNavigator.TopicId, topicId.ToString());
		}

		#endregion
	}
}
