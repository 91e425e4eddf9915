using DalbeBex.Content.DocumentHandle;
using DalbeBex.Content.Documents;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Content.ObjectBinary;
using DalbeBex.Core.Resources.Dictionary;
using DalbeBex.Core.Resources.Style;
using DalbeBex.Core.Resources.Template;
using DalbeBex.Core.Resources.TextBox;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication.Principal;
using BridaZa.Database.Stock.Model.Document.Documents;
using BridaZa.Database.Stock.Model.Document.Documents.Intertion;
using BridaZa.Database.Stock.Model.Inspection;
using BridaZa.Database.Stock.Model.Structure.User;
using BridaZa.Database.Stock.StoreProc.Document.Get;
using BridaZa.Database.Stock.StoreProc.Document.New;
using BridaZa.Database.Stock.StoreProc.Inspection;
using BridaZa.Database.Stock.StoreProc.Inspection.Get;
using BridaZa.Documents.Controlers;
using BridaZa.Documents.Events;
using BridaZa.Documents.Features.IKTK.Stock.ViewModel;
using BridaZa.Documents.General.Interface;
using BridaZa.Documents.Resource.Language;
using BridaZa.Documents.ViewModels;
using BridaZa.Documents.ViewModels.DocumentHandle;
using BridaZa.Documents.Views.ListOfDocument.DocumentsHandle;
using BridaZa.Stuff.Events;
using BridaZa.Stuff.Events.Helper;
using BridaZa.Stuff.Helpers.Collection;
using BridaZa.Stuff.Helpers.Convert;
using BridaZa.Stuff.Helpers.Define;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Invoker;
using Prism.Mvvm;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Principal;
using System.Windows.Controls;

namespace BridaZa.Documents.Features.Documents.ModelViews
{
    /// <summary>
    /// Document-creation view model. All three IControlCommand members are empty, so calling them
    /// has no effect.
    /// </summary>
    public class DocumentCreateModelView : BindableBase, IControlCommand
    {
        public void Initialize()
        {
        }

        public void RefreshContent()
        {
        }

        public void RefreshData()
        {
        }
    }
}
