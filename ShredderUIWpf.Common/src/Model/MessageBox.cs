/*
 * Static entry points for showing MessageBoxDialog windows. ShowModal blocks in ShowDialog and
 * returns the dialog's Result. Show opens a modeless dialog and returns at once. The boolean
 * passed to the constructor is true for the modal calls and false for Show. UniqueShowModal keeps
 * a per-key registry in a shared dictionary: before opening, it closes any dialog still registered
 * under the same key with a default result.
 */
using System.Collections.Generic;
using System.Windows;
using ShredderUIWpf.Common.Controls;
using System;
using System.Windows.Threading;

namespace ShredderUIWpf.Common.Model
{
    public static class MessageBox
    {

        public static MessageBoxResult ShowModal(MessageBoxType messageBoxType, MessageButtons messageButtons, string title, string message, string helpUrl = null)
        {
            // The helpUrl value is also passed as the last constructor argument when no separate
            // link text is given.
            MessageBoxDialog messageBox = new MessageBoxDialog(messageBoxType, messageButtons, title, message, true, helpUrl, null, null, helpUrl);
                messageBox.ShowDialog();
            return messageBox.Result;
        }
        public static MessageBoxResult ShowModal(MessageBoxType messageBoxType, MessageButtons messageButtons, string title, string message, string helpUrl, string heading, string note, string urlMessage)
        {
            MessageBoxDialog messageBox = new MessageBoxDialog(messageBoxType, messageButtons, title, message, true, helpUrl, heading, note, urlMessage);
            messageBox.ShowDialog();
            return messageBox.Result;
        }

        /// <summary>
        /// Guards the check and removal of registry entries, which can happen on different calls at
        /// the same time.
        /// </summary>
        private static object _lockMe = new object();
        private static Dictionary<string, MessageBoxDialog> uniquemodal = new Dictionary<string, MessageBoxDialog>();
        /// <summary>
        /// A second call with a key already showing closes the first dialog through
        /// CloseWithDefault(defResult) before its own dialog opens.
        /// </summary>
        public static MessageBoxResult UniqueShowModal(string key, MessageBoxResult defResult, MessageBoxType messageBoxType, MessageButtons messageButtons, string title, string message, string helpUrl = null)
        {
            lock ( _lockMe )
            {
                if ( uniquemodal.ContainsKey(key) )
                {
                    MessageBoxDialog messageDialog = uniquemodal[key];
                    messageDialog.CloseWithDefault(defResult);
                    
                    // Removing the key here is required before the Add below, because
                    // Dictionary.Add throws on a key that is already present.
                    uniquemodal.Remove(key);
                }
            }
            MessageBoxDialog messageBox = null;
            try
            {
                messageBox = new MessageBoxDialog(messageBoxType, messageButtons, title, message, true, helpUrl, null, null, helpUrl);
                messageBox.Activate();
                // Topmost brings the dialog in front of other windows. The queued reset at
                // ContextIdle runs inside ShowDialog's nested message loop once the window has
                // shown, so the dialog does not stay always-on-top.
                messageBox.Topmost = true;
                messageBox.Focus();
                Application.Current.Dispatcher.BeginInvoke((Action)(() => messageBox.Topmost = false), DispatcherPriority.ContextIdle, null);
                uniquemodal.Add(key, messageBox);

                messageBox.ShowDialog();
            }
            finally
            {
                // Runs whether ShowDialog returns or throws, so a closed dialog is never left
                // registered for a later call to close.
                lock ( _lockMe )
                {
                    if ( uniquemodal.ContainsKey(key) )
                        uniquemodal.Remove(key);
                }
            }
            return messageBox.Result;
        }

        public static MessageBoxResult UniqueShowModal(string key, MessageBoxResult defResult, MessageBoxType messageBoxType, MessageButtons messageButtons, string title, string message, string helpUrl, string heading, string note, string urlMessage)
        {
               // Any helpUrl containing "register" is replaced by a fixed address before the
               // dialog is built.
               if ( helpUrl != null && helpUrl.Contains("register") )
                helpUrl = "http://www.product.example/register";
            
            
            lock ( _lockMe )
            {
                if ( uniquemodal.ContainsKey(key) )
                {
                    MessageBoxDialog messageDialog = uniquemodal[key];
                    messageDialog.CloseWithDefault(defResult);

                    uniquemodal.Remove(key);
                }
            }
            MessageBoxDialog messageBox = null;
            try
            {
                messageBox = new MessageBoxDialog(messageBoxType, messageButtons, title, message, true, helpUrl, heading, note, urlMessage);

                messageBox.Activate();
                messageBox.Topmost = true;
                messageBox.Focus();
                Application.Current.Dispatcher.BeginInvoke((Action)(() => messageBox.Topmost = false), DispatcherPriority.ContextIdle, null);
                uniquemodal.Add(key, messageBox);

                messageBox.ShowDialog();
            }
            finally
            {
                lock ( _lockMe )
                {
                    if ( uniquemodal.ContainsKey(key) )
                        uniquemodal.Remove(key);
                }
            }
            return messageBox.Result;
        }

        /// <summary>
        /// Modeless: the caller gets no result and continues while the dialog stays open.
        /// </summary>
        public static void Show(MessageBoxType messageBoxType, MessageButtons messageButtons, string title, string message, string helpUrl = null)
        {
            MessageBoxDialog messageBox = new MessageBoxDialog(messageBoxType, messageButtons, title, message, false, helpUrl, null, null, helpUrl);
            messageBox.Show();
        }
        public static void Show(MessageBoxType messageBoxType, MessageButtons messageButtons, string title, string message, string helpUrl, string heading, string note, string urlMessage)
        {
            MessageBoxDialog messageBox = new MessageBoxDialog(messageBoxType, messageButtons, title, message, false, helpUrl, heading, note, urlMessage);
            messageBox.Show();
        }

    }

}
