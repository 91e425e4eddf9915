/*
 * Provides a placeholder view model that gains change notification from BindableBase. Its three
 * IControlCommand methods have empty bodies, so any initialize or refresh call made through that
 * interface does nothing.
 */
using DalbeBex.Content.Documents;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication.Principal;
using BridaZa.Documents.Controlers;
using BridaZa.Documents.General.Interface;
using BridaZa.Documents.Resource.Language;
using BridaZa.Documents.ViewModels;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Services;
using Prism.Mvvm;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Principal;
using System.Windows.Controls;

namespace BridaZa.Documents.Features.Documents.ModelViews
{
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
