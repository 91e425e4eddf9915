/*
 * Holds the consent checkboxes and policy links for a license order, and validates and records the
 * user's choices. The links start from configured addresses and can be replaced by the "terms"
 * object of the price-list response, either fetched here or passed in by a caller.
 * ValidateAcceptances requires acceptance of both the terms and the privacy policy, and it can ask
 * the attached view to focus the failing control. UpdateAgreements copies the three choices into a
 * LicenseOrderData, with acceptance timestamps taken from database UTC time. A parameterless
 * subclass fills in fixed sample state.
 */
using BridaZa.ElementySystemu.License.Order;
using BridaZa.Properties.Config;
using BridaZa.Stuff.Providers.Database;
using BridaZa.Stuff.Providers.Users;
using Prism.Mvvm;
using System;
using Newtonsoft.Json.Linq;
using BridaZa.WebserviceManager.Workers;
using DalbeBex.Resources.Lang;
using DalbeBex.Diagnostic;
using DalbeBex.Webservice;

namespace BridaZa.MainContentGov.Ustawienia.Licenses.Newer.ViewModel
{
    public class OrderConsentsVM : BindableBase
    {
        /// <summary>
        /// This is used by SetDefaultURLs, LoadTermsURLFromServer and UpdateAgreements; it may be
        /// null, in which case the constructor skips SetDefaultURLs.
        /// </summary>
        IBridaZaConfig KKConfig;
        IUserIdentity UserIdentity;

        private bool _termsAccepted;
        private bool _privacyPolicyAccepted;
        private bool _marketingAccepted;
        private string _termsURLCaption;
        private Uri _termsURL;
        private string _privacyPolicyURLCaption;
        private Uri _privacyPolicyURL;
        //control
        private bool _serverConnectionFailInfo;
        private bool _termsAcceptanceError;
        private bool _privacyPolicyAcceptanceError;

        /// <summary>
        /// Set from outside and used only to move focus in ValidateAcceptances, which tolerates a
        /// null value.
        /// </summary>
        private IOrderConsentsPartView _view;
        public IOrderConsentsPartView View
        {
            get => _view;
            set
            {
                if (object.Equals(_view, value))
                    return;
                _view = value;
                RaisePropertyChanged(nameof(View));
            }
        }

        public bool TermsAccepted
        {
            get => _termsAccepted;
            set
            {
                if (_termsAccepted == value)
                    return;
                _termsAccepted = value;
                RaisePropertyChanged(nameof(TermsAccepted));
            }
        }
        public bool PrivacyPolicyAccepted
        {
            get => _privacyPolicyAccepted;
            set
            {
                if (_privacyPolicyAccepted == value)
                    return;
                _privacyPolicyAccepted = value;
                RaisePropertyChanged(nameof(PrivacyPolicyAccepted));
            }
        }
        public bool MarketingAccepted
        {
            get => _marketingAccepted;
            set
            {
                if (_marketingAccepted == value)
                    return;
                _marketingAccepted = value;
                RaisePropertyChanged(nameof(MarketingAccepted));
            }
        }

        public string TermsURLCaption
        {
            get => _termsURLCaption;
            set
            {
                if (string.Equals(_termsURLCaption, value, StringComparison.Ordinal))
                    return;
                _termsURLCaption = value;
                RaisePropertyChanged(nameof(TermsURLCaption));
            }
        }
        public Uri TermsURL
        {
            get => _termsURL;
            set
            {
                if (_termsURL == value)
                    return;
                _termsURL = value;
                RaisePropertyChanged(nameof(TermsURL));
            }
        }

        public string PrivacyPolicyURLCaption
        {
            get => _privacyPolicyURLCaption;
            set
            {
                if (string.Equals(_privacyPolicyURLCaption, value, StringComparison.Ordinal))
                    return;
                _privacyPolicyURLCaption = value;
                RaisePropertyChanged(nameof(PrivacyPolicyURLCaption));
            }
        }
        public Uri PrivacyPolicyURL
        {
            get => _privacyPolicyURL;
            set
            {
                if (_privacyPolicyURL == value)
                    return;
                _privacyPolicyURL = value;
                RaisePropertyChanged(nameof(PrivacyPolicyURL));
            }
        }

        public bool ServerConnectionFailInfo
        {
            get => _serverConnectionFailInfo;
            set
            {
                if (_serverConnectionFailInfo == value)
                    return;
                _serverConnectionFailInfo = value;
                RaisePropertyChanged(nameof(ServerConnectionFailInfo));
            }
        }

        public bool TermsAcceptanceError
        {
            get => _termsAcceptanceError;
            set
            {
                if (_termsAcceptanceError == value)
                    return;
                _termsAcceptanceError = value;
                RaisePropertyChanged(nameof(TermsAcceptanceError));
            }
        }
        public bool PrivacyPolicyAcceptanceError
        {
            get => _privacyPolicyAcceptanceError;
            set
            {
                if (_privacyPolicyAcceptanceError == value)
                    return;
                _privacyPolicyAcceptanceError = value;
                RaisePropertyChanged(nameof(PrivacyPolicyAcceptanceError));
            }
        }

        public OrderConsentsVM(IBridaZaConfig kkConfig, IUserIdentity userIdentity)
        {
            KKConfig = kkConfig;
            UserIdentity = userIdentity;

            // Default links are loaded only when a config is given, which lets the subclass below
            // pass null.
            if (kkConfig != null)
                SetDefaultURLs();
        }

        public OrderConsentsVM(IBridaZaConfig kkConfig, IUserIdentity userIdentity, LicenseOrderData orderData)
            : this(kkConfig, userIdentity)
        {
            // Restores the choices already saved in the order, and the property setters raise
            // notifications so bound checkboxes follow.
            TermsAccepted = orderData.agreementTerms;
            PrivacyPolicyAccepted = orderData.agreementPolicyPrivacy;
            MarketingAccepted = orderData.agreementMarketing;
        }

        public void SetDefaultURLs()
        {
            // The caption shows the configured address text itself, and the Uri constructor throws
            // if that value is not a valid absolute URI.
            TermsURL = new Uri(KKConfig.WebPageBridaZaWsTerms);
            TermsURLCaption = KKConfig.WebPageBridaZaWsTerms;
            PrivacyPolicyURL = new Uri(KKConfig.WebPageBridaZaWsPrivacyPolicy);
            PrivacyPolicyURLCaption = KKConfig.WebPageBridaZaWsPrivacyPolicy;
            // Applying the defaults also clears the server-failure indicator.
            ServerConnectionFailInfo = false;
        }
        public bool ValidateAcceptances(bool focusControlWithAcceptanceError)
        {
            // Both flags are recomputed on every call, so an error shown earlier clears once its
            // box is ticked; marketing consent is optional and never checked.
            TermsAcceptanceError = !TermsAccepted;
            PrivacyPolicyAcceptanceError = !PrivacyPolicyAccepted;

            if (TermsAcceptanceError || PrivacyPolicyAcceptanceError)
            {
                // Example: terms accepted but privacy not gives PrivacyPolicyAcceptanceError true
                // and a result of false, and focus moves only when requested and a View is
                // attached.
                if(focusControlWithAcceptanceError)
                    View?.FocusControlWithAcceptanceError();

                return false;
            }

            return true;
        }


        public void LoadTermsURLFromServer()
        {
            bool securedWebServiceEncryption = UserIdentity.Settings.GetValue<bool>("SystemOnlySecureHttpConnect");

            // The flag is set before sending and cleared only by the success callback; no error
            // callback is passed, so on failure the flag stays true and the current links remain.
            ServerConnectionFailInfo = true;
            var kkwebservice = new BridazaWebservice(KKConfig, LogFile.Instance, DalbeBex.Resources.Lang.TextDict.LanguageDict.Instance, false);

            // The terms links are read from the response of the price-list endpoint.
            kkwebservice.AsyncSend(KKConfig.WebPageBridaZaWsPriceList, null, securedWebServiceEncryption, LoadPriceList_Success, null);
        }
        private void LoadPriceList_Success(AsyncSendTask ast)
        {
            LoadTermsURLFromPriceList(ast.Received);
            ServerConnectionFailInfo = false;
        }
        public void LoadTermsURLFromPriceList(JObject webReceive)
        {
            // A missing "terms" object, or any missing one of its four keys, leaves all current
            // links unchanged, so links are replaced only as a complete set.
            JToken jo_terms = webReceive["terms"];
            if (jo_terms  != null)
            {
                JToken caption = jo_terms["caption"];
                JToken url = jo_terms["url"];
                JToken pcaption = jo_terms["privacy_caption"];
                JToken purl = jo_terms["privacy_url"];

                if(caption != null && url != null && pcaption != null && purl != null)
                {
                    //TermsURLCaption is source, TermsURL is link
                    TermsURLCaption = caption.ToString();
                    TermsURL = new Uri(url.ToString());
                    //PrivacyPolicyURLCaption is source, PrivacyPolicyURL is link
                    PrivacyPolicyURLCaption = pcaption.ToString();
                    PrivacyPolicyURL = new Uri(purl.ToString());
                }
            }
        }


        public void UpdateAgreements(LicenseOrderData orderData)
        {
            // A single timestamp is read and used for all three dates, so every accepted consent
            // gets the same time.
            DateTime curTime = KKConfig.DatabaseFacade.GetUTCDateTime();

            orderData.agreementTerms = this.TermsAccepted;
            orderData.agreementPolicyPrivacy = this.PrivacyPolicyAccepted;
            orderData.agreementMarketing = this.MarketingAccepted;

            // Example: terms and privacy accepted but marketing not gives two dates equal to
            // curTime and a null agreementDateMarketing. Dates are overwritten on each call rather
            // than kept from an earlier acceptance.
            orderData.agreementDateTerms = this.TermsAccepted ? curTime : null;
            orderData.agreementDatePolicyPrivacy = this.PrivacyPolicyAccepted ? curTime : null;
            orderData.agreementDateMarketing = this.MarketingAccepted ? curTime : null;
        }

    }

    /// <summary>
    /// Passes a null config and identity, so the base constructor skips SetDefaultURLs; this
    /// constructor then sets both captions and every state flag so that all error and info states
    /// show at once.
    /// </summary>
    public class DesignInstance_OrderConsentsVM : OrderConsentsVM
    {
        public DesignInstance_OrderConsentsVM()
            : base(null, null)
        {
            TermsURLCaption = "https://portal.example/regulamin";
            PrivacyPolicyURLCaption = "https://portal.example/polityka-prywatnosci";
            PrivacyPolicyAccepted = true;
            MarketingAccepted = true;
            ServerConnectionFailInfo = true;
            TermsAcceptanceError = true;
            PrivacyPolicyAcceptanceError = true;
        }
    }
}
