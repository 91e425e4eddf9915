/*
 * Shows a modal window bound to a MiniProgressBarVM and closes it when the view model's Complete
 * becomes true. ShowModal sets the view model as DataContext, whose change handler subscribes
 * weakly to PropertyChanged, and clears it after the dialog ends. Closing is cancelled while
 * Complete is false.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace DalbeBex.Controls.ProgressBar
{
    public partial class MiniProgressBarWindow : Window
    {
        MiniProgressBarVM ViewModel { get => (MiniProgressBarVM)DataContext; set => DataContext = value; }

        public MiniProgressBarWindow()
        {
            // Subscribed before InitializeComponent, so a DataContext assigned during
            // initialization is also handled.
            DataContextChanged += MiniProgressBarWindow_DataContextChanged;
            InitializeComponent();
        }

        private void MiniProgressBarWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is MiniProgressBarVM oldVM)
                System.Windows.WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.RemoveHandler(oldVM, "PropertyChanged", MiniProgressBarVM_PropertyChanged);

            if (e.NewValue is MiniProgressBarVM newVM)
            {
                if (newVM.Complete) Close();
                System.Windows.WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.AddHandler(newVM, "PropertyChanged", MiniProgressBarVM_PropertyChanged);
            } else if (e.NewValue != null)
                throw new Exception("DataContext musi być typu MiniProgressBarVM");

        }

        private void MiniProgressBarVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "Complete") return;
            if(((MiniProgressBarVM)sender).Complete)
            {
                // Complete may be set from another thread, so the close is sent to the window's
                // dispatcher when needed.
                if (CheckAccess()) Close();
                else Dispatcher.BeginInvoke(new System.Action(() => Close()));
            }
        }

        public void ShowModal(MiniProgressBarVM vm)
        {
            // Returns without showing anything when the work is already complete.
            if (vm.Complete) return;

            ViewModel = vm;
            ShowDialog();
            ViewModel = null;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!ViewModel.Complete) e.Cancel = true;
        }
    }
}
