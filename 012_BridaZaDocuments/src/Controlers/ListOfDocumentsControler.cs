/*
 * Hosts the document list inside a dock window. The constructor stores the window, connection
 * provider and session, sets a localized title and maps the list view model to its view. After
 * that, Response routes string messages either to an inner message box or to the list view model.
 * An empty or whitespace message builds that view model once from the current thread principal and
 * reuses it afterwards.
 */
using DalbeBex.Content.DockWindows;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Authentication.Principal;
using BridaZa.Documents.Resource.Language;
using BridaZa.Documents.ViewModels;
using BridaZa.Documents.Views.ListOfDocument;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Services;
using System.Threading;

namespace BridaZa.Documents.Controlers
{               
    public class ListOfDocumentsControler : DockWindowController
    {
        public const string ADD_NEW_DOCUMENT = "BridaZa.Patients.AddNewDocument";

        public const string ADD_NEW_STUDY = "BridaZa.Patients.AddNewStudy";

        public const string LIST_STUDY = "BridaZa.Documents.ShowListStudy";

        IConnectionProvider provider;

        ISessionService session;

        IBridaZaWindow bridaZaWindow;

        internal const string DONT_HAVE_PERMISSION = "donthavepermission";

        public const string SHOW_INNER_WINDOW = "ShwInnerWindow";

        /// <summary>
        /// Cached list view model: it stays null until the first blank-type Response and is then
        /// kept for the controller's lifetime.
        /// </summary>
        ListOfDocumentViewModel lodvm;


        public ListOfDocumentsControler(IBridaZaWindow bridaZaWindow, IConnectionProvider provider, ISessionService session)
        {
            this.bridaZaWindow = bridaZaWindow;
            this.provider = provider;
            this.session = session;
            Title = LanguageDict.GetTextPath(Dic.LANGUAGE_PREFIX_LIST_DOC, "Title");
            AddDataTemplate(typeof(ListOfDocumentViewModel), typeof(ListOfDocumentsView));    
        }

        /// <summary>
        /// The known constants are matched first. Any other non-blank type string is shown word for
        /// word as the message body, under the localized list title.
        /// </summary>
        public override void Response(string type, params object[] value)
        {
            switch (type)
            {
                case DONT_HAVE_PERMISSION:
                    {
                        InnerWindow = new MessageBoxModelView("Nie masz uprawnień do wyświetlenia tej zawartości.", "Lista Badań");
                        break;
                    }

                case SHOW_INNER_WINDOW:
                    {
                        // A null argument array closes the inner window. Otherwise the first
                        // argument is shown, and the as-cast turns a first argument that is not
                        // IControlContent into null, which also closes it.
                        if (value == null)
                            InnerWindow = null;
                        else
                            InnerWindow = value[0] as IControlContent;
                        break;
                    }

                default:
                    {
                        if (string.IsNullOrWhiteSpace(type))
                        {
                            // The direct cast requires the current thread principal to be a
                            // UserPrincipal, so no other principal type is accepted here.
                            UserPrincipal user = (UserPrincipal)Thread.CurrentPrincipal;
                            // The view model is created and initialized only on the first request,
                            // so later blank messages show the same instance with its existing
                            // state.
                            if (lodvm == null)
                            {
                                lodvm = new ListOfDocumentViewModel(bridaZaWindow, this, provider, session, user);
                                lodvm.Initialize();
                            }
                            CurrentViewModel = lodvm;
                        }
                        else
                        {
                            InnerWindow = new MessageBoxModelView(type, LanguageDict.GetTextPath(Dic.LANGUAGE_PREFIX_LIST_DOC, "Title"));
                        }
                        break;
                    }
            }
        }
    }
}
