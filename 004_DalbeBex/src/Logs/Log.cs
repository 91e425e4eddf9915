/*
 * Keeps one shared log object holding two WPF dependency-property texts: a short status line
 * (ActionInfo) and a growing history (MainActionInfo), plus a flag read through DontShowMessageBox
 * that sends messages to the history instead of a message box. When an Application exists, the
 * getters and setters run on its dispatcher, and the status setters then wait for a
 * Render-priority pass so the new text can be drawn before the caller continues. MakeActionInfo
 * and MakeMainActionInfo turn a message key into text through LanguageDict, and they do nothing
 * until LanguageDict is set. ShowMessage and Exception choose between a message box and the
 * history, and Exception also reports to the diagnostic log file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Threading;

namespace DalbeBex.Logs
{
    public partial class Log : DependencyObject, INotifyPropertyChanged
    {
        Language.ILanguageDict _LanguageDict;
        public Language.ILanguageDict LanguageDict
        {
            get { return _LanguageDict; }
            set
            {
                // Raises PropertyChanged only on a real change, so assigning the same dictionary
                // again stays silent.
                if (Object.Equals(_LanguageDict, value)) return;
                _LanguageDict = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Defaults to true, so each history entry gets a date and time prefix unless this is
        /// switched off.
        /// </summary>
        bool _AddDateTimeToLogs = true;
        public bool AddDateTimeToLogs
        {
            get { return _AddDateTimeToLogs; }
            set
            {
                if (_AddDateTimeToLogs == value) return;
                _AddDateTimeToLogs = value;
                NotifyPropertyChanged();
            }
        }
        

        /// <summary>
        /// Registered under the name "ShowMessageBox" with default false, and read and written only
        /// through DontShowMessageBox.
        /// </summary>
        public static readonly DependencyProperty ShowMessageBoxProperty =
            DependencyProperty.Register("ShowMessageBox", typeof(bool?), typeof(Log), new PropertyMetadata(false));
        public bool? DontShowMessageBox
        {
            get
            {
                if (Application.Current == null)
                {

                    return (bool?)GetValue(ShowMessageBoxProperty);
                }
                else
                {
                    // Invoke is synchronous, so a worker thread blocks here until the UI thread
                    // returns the value.
                    return Application.Current.Dispatcher.Invoke(() =>
                    {

                        return (bool?)GetValue(ShowMessageBoxProperty);
                    });
                }
            }
            set
            {
                // The comparison reads through the getter, so it also goes through the dispatcher.
                if (Nullable.Equals(DontShowMessageBox, value)) return;
                if (Application.Current == null)
                {
                    SetValue(ShowMessageBoxProperty, value);
                }
                else
                {
                    // BeginInvoke only queues the write, so PropertyChanged below can fire before
                    // the stored value has changed.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {

                        SetValue(ShowMessageBoxProperty, value);
                    }));
                }
                NotifyPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private static readonly object m_lock = new object();
        /// <summary>
        /// Created lazily under m_lock with a second null check, so concurrent first callers still
        /// get one object; as a DependencyObject it belongs to the thread that first read Instance.
        /// </summary>
        static Log instance = null;
        Log()
        {


        }
        public static Log Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (m_lock)
                    {
                        if (instance == null)
                        {
                            instance = new Log();
                        }
                    }
                }
                return instance;
            }
        }
        
        public static readonly DependencyProperty ActionInfoProperty =
        DependencyProperty.Register("ActionInfo", typeof(string), typeof(Log), new PropertyMetadata(""));
        public string ActionInfo
        {
            get 
            {
                if(Application.Current == null)
                {
                    return (string)GetValue(ActionInfoProperty);
                }
                else
                {
                    return Application.Current.Dispatcher.Invoke(() =>
                    {
                        return (string)GetValue(ActionInfoProperty);
                    });
                }
            }
            set
            {
                // An ordinal match skips both the write and the repaint wait.
                if (String.Equals(ActionInfo, value, StringComparison.Ordinal)) return;
                if (Application.Current == null)
                {
                    SetValue(ActionInfoProperty, value);
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        SetValue(ActionInfoProperty, value);
                    });
                    // Waiting on an empty action queued at Render priority lets the work queued at
                    // higher priority run first, so the new text can appear while the caller keeps
                    // running.
                    this.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() => { }));
                }
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Passes replace straight to GetText.
        /// </summary>
        public void MakeActionInfo(string msgKey, string[] replace = null)
        {
            if (LanguageDict != null)
            {
                ActionInfo = LanguageDict.GetText(msgKey, replace);
            }
        }

        public static readonly DependencyProperty MainActionInfoProperty =
           DependencyProperty.Register("MainActionInfo", typeof(string), typeof(Log), new PropertyMetadata(""));
        public string MainActionInfo
        {
            get
            {
                if (Application.Current == null)
                {
                    return (string)GetValue(MainActionInfoProperty);
                }
                else
                {
                    return Application.Current.Dispatcher.Invoke(() =>
                    {
                        return (string)GetValue(MainActionInfoProperty);
                    });
                }
            }
            set
            {
                // The new message is compared against the whole history, so the setter only
                // returns early when the message equals everything accumulated so far.
                if (String.Equals(MainActionInfo, value, StringComparison.Ordinal)) return;
                // Appends instead of replacing: with history "A" and value "B", the result is "A",
                // a newline, then "<short date> <long time> | B". An empty history still gets the
                // leading newline.
                StringBuilder info = new StringBuilder();
                info.Append(MainActionInfo).Append(Environment.NewLine);
                if (AddDateTimeToLogs)
                {
                    info.Append(DateTime.Now.ToShortDateString()).Append(" ").Append(DateTime.Now.ToLongTimeString()).Append(" | ");
                }
                info.Append(value);
                if (Application.Current == null)
                {
                    SetValue(MainActionInfoProperty, info.ToString());
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        SetValue(MainActionInfoProperty, info.ToString());
                    });
                    this.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() => { }));
                }
                
                NotifyPropertyChanged();
            }
        }
        public void MakeMainActionInfo(string msgKey, string[] replace = null)
        {
            if (LanguageDict != null)
            {
                MainActionInfo = LanguageDict.GetText(msgKey, replace);
            }
        }
        /// <summary>
        /// If DontShowMessageBox is true and addToMainActionInfo is false, msg goes into the
        /// history here. If addToMainActionInfo is true, it is added only once, further down. A
        /// null or false flag shows a modal message box.
        /// </summary>
        public void ShowMessage(string msg, bool addToActionInfo = false, bool addToMainActionInfo = false)
        {
            if (DontShowMessageBox == true)
            {
                if (!addToMainActionInfo)
                {
                    MainActionInfo = msg;

                }
            }
            else
            {
                MessageBox.Show(msg);
            }
            if (addToActionInfo)
            {
                ActionInfo = msg;
            }
            if (addToMainActionInfo)
            {
                MainActionInfo = msg;
            }
        }
        /// <summary>
        /// Always ends with a message box, whatever DontShowMessageBox holds. Only the outer
        /// message goes to ActionInfo, and only one level of InnerException is read.
        /// </summary>
        public void Exception(Exception e, bool addToActionInfo = false, bool addToMainActionInfo = false)
        {
            Diagnostic.LogFile.Report(TraceEventType.Error, e);
            List<string> mainActionInfo = new List<string>();
            List<string> messageBoxText = new List<string>();
            Exception exception = e;
            if (exception is System.Runtime.InteropServices.COMException ex)
            {
                var (errorCode, message, source) = GetCOMExceptionMessage(ex);
                // For example, error code -1, message "X" and source "Y" give "-1 | X | Y", which
                // becomes the first line of both texts.
                string msg = $"{errorCode.ToString()} | {message} | {source}";
                mainActionInfo.Add(msg);
                messageBoxText.Add(msg);
            }

            if (e.InnerException == null)
            {
                messageBoxText.Add(e.Message);
                mainActionInfo.Add(e.Message);
            }
            else
            {
                messageBoxText.Add(e.Message);
                // Only the message box text gets the "Inner exception: " label; the history
                // receives the inner message unlabeled.
                messageBoxText.Add("Inner exception: " + e.InnerException.Message);
                mainActionInfo.Add(e.Message);
                mainActionInfo.Add(e.InnerException.Message);
            }
            if (addToMainActionInfo)
            {
                MainActionInfo = String.Join(Environment.NewLine, mainActionInfo.ToArray());
            }
            if (addToActionInfo)
            {
                ActionInfo = e.Message;
            }
            MessageBox.Show(String.Join(Environment.NewLine, messageBoxText.ToArray()));
        }

        public void DebugWriteLine(string value)
        {
        }
    }

}
