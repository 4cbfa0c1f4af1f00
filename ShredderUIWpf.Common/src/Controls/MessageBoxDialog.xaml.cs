/*
 * Shows a message window with a chosen set of buttons and reports which one the user picked. The
 * constructor copies its arguments into properties that raise PropertyChanged, then shows exactly
 * one of three grids based on the message and title text. Every button click, the close button and
 * the Return and Escape keys end in CloseWithResult. In dialog mode that method stores Result and
 * sets DialogResult, which closes a window opened with ShowDialog; otherwise it just closes the
 * window and Result keeps its default. _isDialog is assigned last in the constructor, so an
 * exception earlier in it leaves the window in non-dialog mode.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using ShredderUIWpf.Common.Helpers;
using ShredderUIWpf.Common.Model;
using log4net;
using MessageBoxResult = ShredderUIWpf.Common.Model.MessageBoxResult;
#pragma warning disable 1591

namespace ShredderUIWpf.Common.Controls
{
    /// <summary>
    /// Interaction logic for MessageBoxDialog.xaml
    /// </summary>
    public partial class MessageBoxDialog : INotifyPropertyChanged
    {
        /// <summary>
        /// Decides whether closing reports a result; read-only, so it can only be set in the
        /// constructor.
        /// </summary>
        private readonly bool _isDialog;

        private string _message;
        private MessageBoxType _messageBoxType;
        private MessageButtons _messageButtons;
        private readonly ILog _log = LogManager.GetLogger(typeof (MessageBoxDialog));
        private string _title;
        private string _helpUrl;
        private string _heading;
        private string _urlMessage;
        private string _note;
        private string _noteBold;

        public MessageBoxDialog(MessageBoxType messageBoxType, MessageButtons messageButtons, string title, string message, bool isDialog, string helpUrl,string heading,string note, string urlMessage)
        {
            try
            {
                MessageBoxType = messageBoxType;
                MessageButtons = messageButtons;
                DialogTitle = title;
                Message = message;
                HelpUrl = helpUrl;
                Heading = heading;
                Note = note;
                UrlMessage = urlMessage;
                try
                {
                    // Kept in its own try so that failing to take the main window as owner is only
                    // logged and construction carries on.
                    Owner = Application.Current.MainWindow;
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }

                // A modal dialog stays out of the taskbar, while a modeless one gets its own
                // taskbar entry.
                ShowInTaskbar = !isDialog;
                // Must run before the grid and text fields below are used, because it creates
                // those named elements.
                InitializeComponent();
                // True only when both markers appear in the message; the notification branch
                // relies on this to find two counts.
                bool result = !string.IsNullOrEmpty(message) && (message.Contains("Deleted files Found:") && message.Contains("Vulnerabilities Found:"));
                // Needs an exact match of both strings; any other wording falls through to the
                // default grid.
                if (message == "License is activated." && title == "License")
                {
                    GridDefault.Visibility = Visibility.Hidden;
                    GridActive.Visibility = Visibility.Visible;
                    GridDeletedScan.Visibility = Visibility.Hidden;
                }
                else if (result && title == "Notification" && messageBoxType == MessageBoxType.Notification)
                {
                    DialogTitle = "Deleted File Scan is Now Completed!";
                    // Only the local copy is rewritten; the Message property keeps the original
                    // text. Example: "Deleted files Found: 3 Vulnerabilities Found: 5" becomes " 3
                    // Vulnerabilities Found: 5" and then " 3 , 5".
                    message = message.Replace("Deleted files Found:", string.Empty);
                    message = message.Replace("Vulnerabilities Found:", ",");
                    // Because the second marker was replaced by a comma, at least two parts exist;
                    // in the example they are " 3 " and " 5", spaces kept.
                    string[] rowsCountDetail = message.Split(',');
                    txtFirstRowCount.Text = rowsCountDetail[0];
                    txtSecondRowCount.Text = rowsCountDetail[1];
                    GridDefault.Visibility = Visibility.Hidden;
                    GridActive.Visibility = Visibility.Hidden;
                    GridDeletedScan.Visibility = Visibility.Visible;
                }
                else
                {
                    GridDefault.Visibility = Visibility.Visible;
                    GridActive.Visibility = Visibility.Hidden;
                    GridDeletedScan.Visibility = Visibility.Hidden;
                }

                // Set only after every step above has succeeded.
                _isDialog = isDialog;
            }
            catch (Exception ex)
            {
                // Any failure is logged and the partly built window is still returned to the
                // caller.
                _log.Error(ex);
            }

        }
        public string NoteBold
        {
            get { return _noteBold; }
            set
            {
                _noteBold = value;
                onPropertyChanged("NoteBold");
            }
        }
        public MessageBoxType MessageBoxType
        {
            get { return _messageBoxType; }
            set
            {
                _messageBoxType = value;
                onPropertyChanged("MessageBoxType");
            }
        }
        public MessageButtons MessageButtons
        {
            get { return _messageButtons; }
            set
            {
                _messageButtons = value;
                onPropertyChanged("MessageButtons");
            }
        }
        public string DialogTitle
        {
            get { return _title; }
            set
            {
                _title = value;
                onPropertyChanged("DialogTitle");
            }
        }
        public string Heading
        {
            get { return _heading; }
            set
            {
                _heading = value;
                onPropertyChanged("Heading");
            }
        }
        public string UrlMessage
        {
            get { return _urlMessage; }
            set
            {
                _urlMessage = value;
                onPropertyChanged("UrlMessage");
            }
        }
        public string Note
        {
            get { return _note; }
            set
            {
                _note = value;
                onPropertyChanged("Note");
            }
        }
        public string HelpUrl
        {
            get { return _helpUrl; }
            set
            {
                _helpUrl = value;
                onPropertyChanged("HelpUrl");
            }
        }
        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                onPropertyChanged("Message");
            }
        }

        /// <summary>
        /// Meaningful only in dialog mode; a modeless window never assigns it.
        /// </summary>
        public MessageBoxResult Result { get; set; }
        public new event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Closes the window when the event it handles completes.
        /// </summary>
        private void FormFadeOut_Completed(object sender, EventArgs e)
        {
            Close();
        }


        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so the check prevents that for other
            // buttons.
            if(e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        private void onPropertyChanged(string fieldName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(fieldName));
        }

        private void Yes_Click(object sender, RoutedEventArgs e)
        {
            CloseWithResult(MessageBoxResult.Yes);
        }

        private void No_Click(object sender, RoutedEventArgs e)
        {
            CloseWithResult(MessageBoxResult.No);
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            CloseWithResult(MessageBoxResult.Ok);
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            CloseWithResult(MessageBoxResult.Cancel);
        }

        /// <summary>
        /// In dialog mode, setting DialogResult is what closes the modal window and lets ShowDialog
        /// return; Result must be set first so the caller can read it.
        /// </summary>
        private void CloseWithResult(MessageBoxResult result)
        {
            if (_isDialog)
            {
                Result = result;
                DialogResult = true;
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Title-bar close counts as No for YesNo and as Cancel for every other button set,
        /// including Ok.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            if (_isDialog)
            {
                if (MessageButtons == MessageButtons.YesNo)
                    Result = MessageBoxResult.No;
                else
                    Result = MessageBoxResult.Cancel;

                DialogResult = true;
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Does nothing for modeless windows, so a caller can only force a result on a modal
        /// dialog.
        /// </summary>
        public void CloseWithDefault(MessageBoxResult result)
        {
            if (!_isDialog)
                return;

            CloseWithResult(result);
        }

        /// <summary>
        /// Return picks the affirmative button (Yes or Ok) and Escape the negative one (No or
        /// Cancel); with Ok alone both keys give Ok. Other keys are ignored, and a MessageButtons
        /// value not listed throws.
        /// </summary>
        private void MessageBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                switch (MessageButtons)
                {
                    case MessageButtons.YesNo:
                        CloseWithResult(MessageBoxResult.Yes);
                        break;
                    case MessageButtons.YesNoCancel:
                        CloseWithResult(MessageBoxResult.Yes);
                        break;
                    case MessageButtons.OkCancel:
                        CloseWithResult(MessageBoxResult.Ok);
                        break;
                    case MessageButtons.Ok:
                        CloseWithResult(MessageBoxResult.Ok);
                        break;
                    case MessageButtons.CancelActivateShredNow:
                        CloseWithResult(MessageBoxResult.Yes);
                        break;
                    case MessageButtons.CancelShredNow:
                        CloseWithResult(MessageBoxResult.Ok);
                        break;
                    case MessageButtons.CancelRegister:
                        CloseWithResult(MessageBoxResult.Yes);
                        break;
                    case MessageButtons.CancelActivate:
                        CloseWithResult(MessageBoxResult.Yes);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            else if (e.Key == Key.Escape)
            {
                switch (MessageButtons)
                {
                    case MessageButtons.YesNo:
                        CloseWithResult(MessageBoxResult.No);
                        break;
                    case MessageButtons.YesNoCancel:
                        CloseWithResult(MessageBoxResult.Cancel);
                        break;
                    case MessageButtons.OkCancel:
                        CloseWithResult(MessageBoxResult.Cancel);
                        break;
                    case MessageButtons.Ok:
                        CloseWithResult(MessageBoxResult.Ok);
                        break;
                    case MessageButtons.CancelActivateShredNow:
                        CloseWithResult(MessageBoxResult.Cancel);
                        break;
                    case MessageButtons.CancelShredNow:
                        CloseWithResult(MessageBoxResult.Cancel);
                        break;
                    case MessageButtons.CancelRegister:
                        CloseWithResult(MessageBoxResult.Cancel);
                        break;
                    case MessageButtons.CancelActivate:
                        CloseWithResult(MessageBoxResult.Cancel);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
        
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Hands the link's full URI to Process.Start to open; marking the event handled stops
            // the window from navigating itself.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }
}
