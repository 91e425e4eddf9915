/*
 * Keeps a password in a SecureString while the text box shows mask characters, the plain password
 * or nothing. Keyboard, text-input and paste events are intercepted. Each handler copies the
 * current Password, edits the copy and the displayed Text together through AddToSecureString and
 * RemoveFromSecureString, then assigns the copy back. The _isUpdate flag is held for the whole
 * edit, so property callbacks, which all lead to RefreshdDisplayText, do not redraw Text in the
 * middle of it. Focus changes and display-related property changes redraw the text, and a
 * one-second timer re-masks a character that was briefly shown.
 */
using DalbeBex.Common;
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace DalbeBex.Controls
{
    public sealed class KPasswordBox : Primitive.KTextBoxBase
    {
        /// <summary>
        /// Re-entrancy guard set by the editing handlers. While it is true, further input handlers
        /// return at once and RefreshdDisplayText skips redrawing, so a Password assignment made
        /// inside an edit does not replace the Text being edited.
        /// </summary>
        private bool _isUpdate = false;
        /// <summary>
        /// Read-only flag that RefreshdDisplayText raises when the box is unfocused,
        /// HasPasswordSave is true and the password is empty. It is cleared when focus arrives or
        /// when a non-empty password is displayed.
        /// </summary>
        private static readonly DependencyPropertyKey IsPasswordSaveHintPropertyKey = DependencyProperty.RegisterReadOnly("IsPasswordSaveHint",
            typeof(bool),
            typeof(KPasswordBox),
            new PropertyMetadata(false));

        private static DependencyPropertyKey HasPasswordEnteredPropertyKey = DependencyProperty.RegisterReadOnly("HasPasswordEntered",
            typeof(bool),
            typeof(KPasswordBox),
            new PropertyMetadata(false));

        /// <summary>
        /// Defaults to '●' when the OS major version is above 4 and to '*' otherwise. Changing it
        /// redraws the mask.
        /// </summary>
        public static readonly DependencyProperty PasswordCharProperty = DependencyProperty.Register("PasswordChar",
             typeof(char),
             typeof(KPasswordBox),
             new FrameworkPropertyMetadata(Environment.OSVersion.Version.Major > 4 ? '●' : '*', new PropertyChangedCallback(RefreshDisplayTextCallback)));

        /// <summary>
        /// Two-way by default. The default instance comes from the metadata; the edit handlers work
        /// on a Copy(), so the stored instance is replaced rather than changed in place.
        /// </summary>
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register("Password",
            typeof(SecureString),
            typeof(KPasswordBox),
            new FrameworkPropertyMetadata(new SecureString(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(PasswordChangedCallback)));

        /// <summary>
        /// Hint text for a saved password: a symbol when the OS major version is above 4, a plain
        /// word otherwise.
        /// </summary>
        public static readonly DependencyProperty PasswordSaveInfoProperty = DependencyProperty.Register("PasswordSaveInfo",
            typeof(string),
            typeof(KPasswordBox),
            new PropertyMetadata(Environment.OSVersion.Version.Major > 4 ? "💾" : "ZAPISANE", new PropertyChangedCallback(RefreshDisplayTextCallback)));

        /// <summary>
        /// Plain display needs both CanShowPassword and ShowPassword to be true; either one alone
        /// keeps the mask.
        /// </summary>
        public static readonly DependencyProperty CanShowPasswordProperty = DependencyProperty.Register("CanShowPassword",
            typeof(bool),
            typeof(KPasswordBox),
            new PropertyMetadata(false, new PropertyChangedCallback(RefreshDisplayTextCallback)));

        public static readonly DependencyProperty HasPasswordSaveProperty = DependencyProperty.Register("HasPasswordSave",
            typeof(bool),
            typeof(KPasswordBox),
            new PropertyMetadata(false, new PropertyChangedCallback(RefreshDisplayTextCallback)));

        public static readonly DependencyProperty ShowPasswordProperty = DependencyProperty.Register("ShowPassword",
            typeof(bool),
            typeof(KPasswordBox),
            new PropertyMetadata(false, new PropertyChangedCallback(ShowPasswordPropertyChangedCallback)));

        /// <summary>
        /// When true, a newly typed character stays visible until the mask timer fires or the next
        /// character is typed. It has no callback, so a change takes effect on the next input.
        /// </summary>
        public static readonly DependencyProperty ShowLastCharProperty = DependencyProperty.Register("ShowLastChar",
            typeof(bool),
            typeof(KPasswordBox),
            new PropertyMetadata(false));

        public static readonly DependencyProperty IsPasswordSaveHintProperty = IsPasswordSaveHintPropertyKey.DependencyProperty;

        public static readonly DependencyProperty HasPasswordEnteredProperty = HasPasswordEnteredPropertyKey.DependencyProperty;

        /// <summary>
        /// Every mask pass stops this timer. It is restarted for each typed character only when
        /// ShowLastChar is set.
        /// </summary>
        private readonly DispatcherTimer _maskTimer;

        /// <summary>
        /// Points the default style lookup at this type, so a theme style keyed to KPasswordBox
        /// applies.
        /// </summary>
        static KPasswordBox()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(KPasswordBox), new FrameworkPropertyMetadata(typeof(KPasswordBox)));

        }

        public KPasswordBox()
        {
            _maskTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 1) };
            // The tick masks from the committed Password property, not from an edit copy.
            _maskTimer.Tick += (sender, args) => MaskAllDisplayText(Password);
            PreviewTextInput += OnPreviewTextInput;
            PreviewKeyDown += OnPreviewKeyDown;
            // A preview command handler lets Copy, Cut and Paste be intercepted before the base
            // text box runs them.
            CommandManager.AddPreviewExecutedHandler(this, PreviewExecutedHandler);
            IsKeyboardFocusedChanged += OnIsKeyboardFocusedChanged;
        }

        public SecureString Password
        {
            get
            {
                return (SecureString)GetValue(PasswordProperty);
            }
            set
            {
                SetValue(PasswordProperty, value);
            }
        }

        public char PasswordChar
        {
            get { return (char)GetValue(PasswordCharProperty); }
            set { SetValue(PasswordCharProperty, value); }
        }

        public bool CanShowPassword
        {
            get { return (bool)GetValue(CanShowPasswordProperty); }
            set { SetValue(CanShowPasswordProperty, value); }
        }

        public bool ShowPassword
        {
            get { return (bool)GetValue(ShowPasswordProperty); }
            set { SetValue(ShowPasswordProperty, value); }
        }

        public string PasswordSaveInfo
        {
            get { return (string)GetValue(PasswordSaveInfoProperty); }
            set { SetValue(PasswordSaveInfoProperty, value); }
        }

        public bool HasPasswordSave
        {
            get { return (bool)GetValue(HasPasswordSaveProperty); }
            set { SetValue(HasPasswordSaveProperty, value); }
        }

        public bool IsPasswordSaveHint
        {
            get { return (bool)GetValue(IsPasswordSaveHintProperty); }
            private set { SetValue(IsPasswordSaveHintPropertyKey, value); }
        }

        public bool HasPasswordEntered
        {
            get { return (bool)GetValue(HasPasswordEnteredProperty); }
            private set { SetValue(HasPasswordEnteredProperty, value); }
        }

        public bool ShowLastChar
        {
            get { return (bool)GetValue(ShowLastCharProperty); }
            set { SetValue(ShowLastCharProperty, value); }
        }

        public event PasswordChangedEventHandler PasswordChanged;

        private void OnPasswordChanged()
        {
            PasswordChanged?.Invoke(this, new PasswordChangedEventArgs(Password));
        }

        private static void ShowPasswordPropertyChangedCallback(object sender, DependencyPropertyChangedEventArgs eventArgs)
        {
            if (sender is KPasswordBox kpasswordBox)
            {
                kpasswordBox.RefreshdDisplayText();
            }
        }

        /// <summary>
        /// Copy and Cut are marked handled, so they never run and the displayed text does not reach
        /// the clipboard through them. Paste reads the clipboard text, inserts it at the caret into
        /// a copy of the password (replacing any selection), masks the box and commits the copy.
        /// </summary>
        private static void PreviewExecutedHandler(object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
        {
            var passwBox = sender as KPasswordBox;

            if (passwBox == null || executedRoutedEventArgs.Command == ApplicationCommands.Copy || executedRoutedEventArgs.Command == ApplicationCommands.Cut)
            {
                executedRoutedEventArgs.Handled = true;
            }

            if (executedRoutedEventArgs.Command == ApplicationCommands.Paste)
            {
                if (passwBox._isUpdate) return;
                passwBox._isUpdate = true;
                var password = passwBox.Password?.Copy() ?? new SecureString();

                // Newlines are dropped, so a pasted multi-line value stays one run of
                // characters; carriage returns are handled by AddToSecureString.
                passwBox.AddToSecureString(password, Clipboard.GetText().Replace("\n", string.Empty));
                // AddToSecureString may leave the last character visible when ShowLastChar is set;
                // this pass masks the whole pasted run immediately.
                passwBox.MaskAllDisplayText(password);
                passwBox.Password = password;
                passwBox._isUpdate = false;
                executedRoutedEventArgs.Handled = true;
            }
        }

        /// <summary>
        /// Runs on every Password assignment. RefreshdDisplayText does nothing while _isUpdate is
        /// set, but PasswordChanged is raised either way.
        /// </summary>
        private static void PasswordChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is KPasswordBox kpasswordBox)
            {
                kpasswordBox.RefreshdDisplayText();
                kpasswordBox.PasswordChanged?.Invoke(kpasswordBox, new PasswordChangedEventArgs(kpasswordBox.Password));
            }
        }

        /// <summary>
        /// Marking the event handled stops the base text box from inserting the characters itself;
        /// AddToSecureString has already put them into Text at the caret.
        /// </summary>
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs textCompositionEventArgs)
        {
            if (_isUpdate) return;
            _isUpdate = true;

            var password = Password?.Copy() ?? new SecureString();
            AddToSecureString(password, textCompositionEventArgs.Text);
            textCompositionEventArgs.Handled = true;
            Password = password;
            _isUpdate = false;
        }

        /// <summary>
        /// Only Space, Back and Delete are edited here. Other keys, Enter and Escape included,
        /// leave Handled false, so the base box processes them and the copy is discarded without a
        /// commit.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            if (_isUpdate) return;
            _isUpdate = true;

            var password = Password?.Copy() ?? new SecureString();

            // When Alt is held, WPF reports Key.System and puts the actual key in SystemKey.
            var key = keyEventArgs.Key == Key.System ? keyEventArgs.SystemKey : keyEventArgs.Key;

            switch (key)
            {
                case Key.Space:
                    AddToSecureString(password, " ");
                    keyEventArgs.Handled = true;
                    break;
                case Key.Back:
                case Key.Delete:
                    // Either key removes a selection as a whole. For example, SelectionStart 1 and
                    // length 2 on five characters leaves three.
                    if (SelectionLength > 0)
                    {
                        RemoveFromSecureString(password, SelectionStart, SelectionLength);
                    }
                    else if (key == Key.Delete && CaretIndex < Text.Length)
                    {
                        RemoveFromSecureString(password, CaretIndex, 1);
                    }
                    else if (key == Key.Back && CaretIndex > 0)
                    {
                        // Example: five characters with the caret at 3; index 2 is removed and the
                        // caret is set to 2. With the caret at the end (5), the stored caret value
                        // is not decremented here.
                        var caretIndex = CaretIndex;
                        if (CaretIndex > 0
                         && CaretIndex < Text.Length) caretIndex--;
                        RemoveFromSecureString(password, CaretIndex - 1, 1);
                        CaretIndex = caretIndex;
                    }
                    keyEventArgs.Handled = true;
                    break;
                case Key.Enter:
                    break;
                case Key.Escape:
                    break;
            }

            // A handled key means the copy was edited, so it is committed to Password.
            if (keyEventArgs.Handled == true)
            {
                Password = password;
                OnPasswordChanged();
            }
            _isUpdate = false;
        }

        /// <summary>
        /// Inserts text at the caret, one character at a time, into both the given SecureString and
        /// Text, after removing any selection. If AcceptsReturn is true, a '\r' goes into the
        /// password but not into Text, and the caret does not advance. Example with ShowLastChar
        /// on: Text "●●", caret 2, typing 'c' masks to "●●", inserts 'c' at index 2, shows "●●c"
        /// with the caret at 3 and restarts the timer, which turns it into "●●●" one second later.
        /// </summary>
        private void AddToSecureString(SecureString password, string text)
        {
            if (!AcceptsReturn)
            {
                text = text.Replace("\r", string.Empty);
            }

            if (text.Length == 0) return;

            if (SelectionLength > 0)
            {
                RemoveFromSecureString(password, SelectionStart, SelectionLength);
            }

            // Ensures the Copy() below has an instance to copy.
            if (Password == null) Password = new SecureString();

            for (var i = 0; i < text.Length; i++)
            {
                var letter = text[i];
                var caretIndex = CaretIndex;

                // Masks any character still shown from the previous keystroke, so when masking
                // applies at most one plain character is visible.
                MaskAllDisplayText(password);

                if (AcceptsReturn || letter != '\r')
                {
                    password.InsertAt(caretIndex, letter);
                    // Assigning a fresh copy of the stored value raises the Password change
                    // callback. RefreshdDisplayText returns early because the calling handler has
                    // set _isUpdate.
                    Password = Password.Copy();
                    if (letter != '\r')
                    {
                        Text = Text.Insert(caretIndex++, letter.ToString());
                    }
                    CaretIndex = caretIndex;
                    _maskTimer.Stop();
                    if (ShowLastChar)
                    {
                        _maskTimer.Start();
                    }
                    else
                    {
                        MaskAllDisplayText(password);
                    }
                }
            }
        }

        /// <summary>
        /// Removes trimLength characters at startIndex from the SecureString, skipping any removal
        /// past its end, and removes the same span from Text. It then restores the caret captured
        /// before the change. A null password instead empties Text and moves the caret to 0.
        /// </summary>
        private void RemoveFromSecureString(SecureString password, int startIndex, int trimLength)
        {
            var caretIndex = CaretIndex;

            if (password == null)
            {
                Text = string.Empty;
                CaretIndex = 0;
                return;
            }
            
            for (var i = 0; i < trimLength; i++)
            {
                if (startIndex < password.Length)
                {
                    password.RemoveAt(startIndex);
                }
            }

            Text = Text.Remove(startIndex, trimLength);
            CaretIndex = caretIndex;
        }

        /// <summary>
        /// Unless plain display is enabled, replaces Text with one PasswordChar per password
        /// character; a six-character password gives six mask characters. Caret and selection are
        /// put back where they were. Null empties Text.
        /// </summary>
        private void MaskAllDisplayText(SecureString password)
        {
            if (password == null)
            {
                Text = string.Empty;
                return;
            }
            _maskTimer.Stop();
            var selectionStart = SelectionStart;
            var selectionLength = SelectionLength;
            if (!ShowPassword || !CanShowPassword)
            {
                var caretIndex = CaretIndex;
                Text = new string(PasswordChar, password.Length);
                CaretIndex = caretIndex;
            }
            SelectionStart = selectionStart;
            SelectionLength = selectionLength;
        }

        /// <summary>
        /// Chooses what Text shows from focus and the show and save properties. When focused, a
        /// pending save hint is dropped and Text emptied, then the plain password or the mask is
        /// shown. When unfocused, HasPasswordSave with an empty password only raises the hint flag
        /// and leaves Text as it is; otherwise it shows plain text or the mask and clears any hint.
        /// </summary>
        private void RefreshdDisplayText()
        {
            if (_isUpdate) return;

            if (Password == null)
            {
                Text = string.Empty;
                return;
            }
            if (IsKeyboardFocused)
            {
                if (IsPasswordSaveHint)
                {
                    IsPasswordSaveHint = false;
                    Text = string.Empty;
                }
                if (ShowPassword && CanShowPassword)
                {
                    IsPasswordSaveHint = false;
                    var caretIndex = CaretIndex;
                    Text = GetPlainPassword();
                    CaretIndex = caretIndex; ;
                }
                else
                {
                    MaskAllDisplayText(Password);
                }
            }
            else
            {
                if (HasPasswordSave && Password != null && Password.Length == 0)
                {
                    IsPasswordSaveHint = true;
                }
                else
                {
                    if (ShowPassword && CanShowPassword)
                    {
                        var caretIndex = CaretIndex;
                        Text = GetPlainPassword();
                        CaretIndex = caretIndex; ;
                    }
                    else
                    {
                        if (IsPasswordSaveHint)
                        {
                            IsPasswordSaveHint = false;
                        }

                        MaskAllDisplayText(Password);
                    }
                }
            }
        }

        /// <summary>
        /// Gaining or losing keyboard focus switches between the hint display and the password
        /// display.
        /// </summary>
        private void OnIsKeyboardFocusedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is KPasswordBox kpasswordBox)
            {
                kpasswordBox.RefreshdDisplayText();
            }
        }

        private static void RefreshDisplayTextCallback(object sender, DependencyPropertyChangedEventArgs eventArgs)
        {
            if (sender is KPasswordBox kpasswordBox)
            {
                kpasswordBox.RefreshdDisplayText();
            }
        }

        public string GetPlainPassword()
        {
            return SecureStringToString(Password);
        }

        /// <summary>
        /// Copies the secret into an unmanaged Unicode buffer and builds a managed string from it.
        /// The finally block zeroes and frees the buffer, but the returned string is an ordinary
        /// managed string. Null gives null.
        /// </summary>
        private string SecureStringToString(SecureString value)
        {
            if (value == null)
            {
                return null;
            }
            var valuePtr = IntPtr.Zero;
            try
            {
                valuePtr = Marshal.SecureStringToGlobalAllocUnicode(value);
                return Marshal.PtrToStringUni(valuePtr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
            }
        }

        /// <summary>
        /// Password is set to null before base.Clear, so the refresh takes the null branch and
        /// leaves Text empty.
        /// </summary>
        public void Clear()
        {
            Password = null;
            base.Clear();
            RefreshdDisplayText();
        }

        /// <summary>
        /// Builds a new SecureString from the plain text, assigns it, and then calls
        /// RefreshdDisplayText directly as well.
        /// </summary>
        public void SetPassword(string value)
        {
            var password = new SecureString();
            foreach (char letter in value) password.AppendChar(letter);
            Password = password;
            RefreshdDisplayText();
        }
    }
}
