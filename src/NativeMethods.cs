/*
 * Declares the Win32 MessageBox function from user32 together with enums for its option flags and
 * its return codes. Callers combine the options, cast them to int and compare the result with a
 * MessageBoxResult value.
 */
using System;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.App {
    internal class NativeMethods {

        /// <summary>
        /// Buttons, icons, default button and modality each use their own hex digit, so one value
        /// from each group can be ORed together, e.g. YesNo | IconQuestion | SystemModal = 0x1024.
        /// Values within one group are not single bits: YesNoCancel equals OkCancel |
        /// AbortRetryIgnore.
        /// </summary>
        [Flags]
        public enum MessageBoxOptions : uint {
            OkOnly                      = 0x00000000,
            OkCancel                    = 0x00000001,
            AbortRetryIgnore            = 0x00000002,
            YesNoCancel                 = 0x00000003,
            YesNo                       = 0x00000004,
            RetryCancel                 = 0x00000005,
            CancelTryContinue           = 0x00000006,
            IconHand                    = 0x00000010,
            IconQuestion                = 0x00000020,
            IconExclamation             = 0x00000030,
            IconAsterisk                = 0x00000040,
            UserIcon                    = 0x00000080,
            /// <summary>
            /// These names are aliases that share the values above.
            /// </summary>
            IconWarning                 = IconExclamation,
            IconError                   = IconHand,
            IconInformation             = IconAsterisk,
            IconStop                    = IconHand,
            DefButton1                  = 0x00000000,
            DefButton2                  = 0x00000100,
            DefButton3                  = 0x00000200,
            DefButton4                  = 0x00000300,
            ApplicationModal            = 0x00000000,
            SystemModal                 = 0x00001000,
            TaskModal                   = 0x00002000,
            Help                        = 0x00004000,
            NoFocus                     = 0x00008000,
            SetForeground               = 0x00010000,
            DefaultDesktopOnly          = 0x00020000,
            Topmost                     = 0x00040000,
            Right                       = 0x00080000,
            RTLReading                  = 0x00100000
        }
        /// <summary>
        /// GetWarningAccepted treats only Yes as acceptance.
        /// </summary>
        public enum MessageBoxResult : uint {
            Ok                          = 1,
            Cancel                      = 2,
            Abort                       = 3,
            Retry                       = 4,
            Ignore                      = 5,
            Yes                         = 6,
            No                          = 7,
            Close                       = 8,
            Help                        = 9,
            TryAgain                    = 10,
            Continue                    = 11,
            Timeout                     = 32000
        }

        /// <summary>
        /// CharSet.Auto picks the ANSI or Unicode form of MessageBox from the platform. An hWnd of
        /// zero shows the box with no owner window.
        /// </summary>
        [ DllImport( "user32.dll", EntryPoint = "MessageBox", CharSet = CharSet.Auto ) ]
        public static extern MessageBoxResult MessageBox( IntPtr hWnd, string text, string caption, int options );
    }
}
