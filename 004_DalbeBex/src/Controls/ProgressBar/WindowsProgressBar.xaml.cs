/*
 * Displays a progress window bound to a ProgressBarModelView, with its icon loaded from the given
 * URI. The window refuses to close until CanClose is set to true.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;

namespace DalbeBex.Controls.ProgressBar
{
    public partial class WindowsProgressBar : Window
    {
        public WindowsProgressBar(WPBOptions options)
        {
            InitializeComponent();

            this.DataContext = options.ViewModel;

            // UriKind.Absolute makes a relative icon path throw UriFormatException here.
            Uri iconUri = new Uri(options.WindowIconUri, UriKind.Absolute);
            
            this.Icon = new BitmapImage(iconUri);
        }

        public class WPBOptions
        {
            public ProgressBarModelView ViewModel { get; }
            public string WindowIconUri { get; }
            public WPBOptions(ProgressBarModelView viewModel, string windowIconUri)
            {
                ViewModel = viewModel;
                WindowIconUri = windowIconUri;
            }
        }

        /// <summary>
        /// Defaults to false, so every close attempt is cancelled until the caller sets it to true.
        /// </summary>
        public bool CanClose { get; set; }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!CanClose) e.Cancel = true;
        }
    }
}
