using System;
using KDictionaries.Models.Initialization;
using Prism.Commands;
using Prism.Mvvm;

namespace BridaZa.ElementySystemu.Database.Initialization
{
    /// <summary>
    /// The first-run dictionaries wizard (DatabaseInitializeWindow): the question which initial package to
    /// load; the choice is loaded through the model, then the window is asked to close.
    /// </summary>
    public class DatabaseInitializeWindowVM : BindableBase
    {
        public DatabaseInitializeModel Model { get; set; }

        /// <summary>Raised once the chosen package is loaded; the window closes with DialogResult true.</summary>
        public event EventHandler CloseWindowRequest;

        /// <summary>The parameter is the InitialPackageKind chosen (None: only the common rows).</summary>
        public DelegateCommand<InitialPackageKind?> InitializeCommand { get; }

        public DatabaseInitializeWindowVM()
        {
            InitializeCommand = new DelegateCommand<InitialPackageKind?>(Initialize);
        }

        private void Initialize(InitialPackageKind? packageKind)
        {
            Model.InitializeDictionaries(packageKind ?? InitialPackageKind.None);
            CloseWindowRequest?.Invoke(this, EventArgs.Empty);
        }
    }
}
