using System.Windows.Forms;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// Base of every screen (state) the state manager hosts on its state stack.
	/// </summary>
	public class StateGUI : UserControl
	{
		#region Fields

		/// <summary>
		/// The application globals.
		/// </summary>
		protected AppGlobals m_globals;

		/// <summary>
		/// The state manager hosting this state.
		/// </summary>
		protected IStateManager m_stateManager;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor for the designer.
		/// </summary>
		public StateGUI()
		{
		}

		/// <summary>
		/// Constructor; keeps the globals and the state manager.
		/// </summary>
		public StateGUI(AppGlobals globals, IStateManager stateManager)
		{
			m_globals = globals;
			m_stateManager = stateManager;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Whether the application may exit while this state is on top.
		/// </summary>
		public virtual bool CanExit
		{
			get { return true; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Saves the state's settings (called before exit).
		/// </summary>
		public virtual void Save()
		{
		}

		/// <summary>
		/// Called when another state is pushed on top of this one.
		/// </summary>
		public virtual void Suspend()
		{
		}

		/// <summary>
		/// Called when this state is on top again.
		/// </summary>
		public virtual void Resume()
		{
		}

		#endregion
	}
}
