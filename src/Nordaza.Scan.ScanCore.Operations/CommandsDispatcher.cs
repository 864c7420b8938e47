/*
 * Gives the whole program one shared instance through which any code raises or subscribes to four
 * parameterless notifications. Each public method hands its event's current delegate to Raise,
 * which invokes it synchronously on the calling thread.
 */
using System;

namespace Nordaza.Scan.ScanCore.Operations
{
    /// <summary>
    /// Application-wide notifications: activation, shutdown request, scale lock change and undo
    /// menu update.
    /// </summary>
    public class CommandsDispatcher
    {
        #region Fields
        private static readonly CommandsDispatcher s_instance = new CommandsDispatcher();
        #endregion

        #region Construction
        /// <summary>
        /// Private, so Instance returns the only dispatcher, which is created once with the type.
        /// </summary>
        private CommandsDispatcher()
        {
        }

        /// <summary>
        /// The one dispatcher of the program.
        /// </summary>
        public static CommandsDispatcher Instance
        {
            get { return s_instance; }
        }
        #endregion

        #region Events
        public event Action AppActivatedEvent;
        public event Action AppShutdownRequestedEvent;
        public event Action ScaleLockUpdatedEvent;
        public event Action UnDoMenuUpdateEvent;
        #endregion

        #region Methods
        public void RaiseAppActivated()
        {
            Raise(AppActivatedEvent);
        }

        public void RaiseAppShutdownRequested()
        {
            Raise(AppShutdownRequestedEvent);
        }

        public void RaiseScaleLockUpdated()
        {
            Raise(ScaleLockUpdatedEvent);
        }

        /// <summary>
        /// Raises UnDoMenuUpdateEvent (the undo steps changed).
        /// </summary>
        public void UpdateUndoMenu()
        {
            Raise(UnDoMenuUpdateEvent);
        }

        /// <summary>
        /// The event's delegate arrives as a parameter, so the null check and the call see the same
        /// value. With no subscribers nothing happens. An exception from one handler stops the
        /// later handlers and reaches the raiser.
        /// </summary>
        private static void Raise(Action handler)
        {
            if (handler != null)
            {
                handler();
            }
        }
        #endregion
    }
}
