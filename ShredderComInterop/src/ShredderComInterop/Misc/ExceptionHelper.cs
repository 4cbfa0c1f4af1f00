using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using log4net;
using ShredderCOM.net;
using ShredderComInterop.Properties;

namespace ShredderComInterop.Misc {
    public static class ExceptionHelper {

        private static readonly ILog _log = LogManager.GetLogger(typeof(ExceptionHelper));

        /// <summary>
        /// Turns a result other than Ok from the engine into an exception.
        /// </summary>
        public static void HandleErrorResult(ShredderResult result) {
            if (result != ShredderResult.Ok)
                throw new InvalidOperationException("The wipe engine refused the call: " + result);
        }

        /// <summary>
        /// Logs the error and, on Windows, shows it in a box; elsewhere (tests under Mono) it is
        /// only logged.
        /// </summary>
        public static void Show(Exception ex) {
            _log.Error(ex);
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                ShowBox(ex);
        }

        // Kept apart so that Show never loads Windows Forms where no box is shown.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ShowBox(Exception ex) {
            MessageBox.Show(ex.Message, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

    }

}
