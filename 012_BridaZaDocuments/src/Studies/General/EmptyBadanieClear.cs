/*
 * Builds the WPF radio buttons for a study's two-level menu and tracks which of them the user
 * clicked. CreateRadioButton adds a top-level button to _list and registers it as a key in
 * _listGroup. CreateSubRadioButton attaches child buttons to such a key. Every button gets the
 * same click handler, which records the clicked button, remembers the top-level one, and raises a
 * notification telling listeners whether to show a sub-group or treat it as a final choice.
 * Derived classes can override PreparePrintPage, and can read the signing name and certificate
 * from the current thread's identity.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Prism.Mvvm;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.General.Documents;
using BridaZa.Documents.General;
using BridaZa.Documents.General.Extensions;
using BridaZa.Stuff.Providers.Users;

namespace BridaZa.Documents.Studies.General
{
    /// <summary>
    /// Klasa bazowa dla badań. Tworzy wskaźniki ogólne oraz niezbedne procedury do ich obsługi i tworzenia dokuenmtów z badań.
    /// </summary>
    public class EmptyBadanieClear : BindableBase
    {
        #region Stałe
        public const string EVENT_UNDER_GROUP = "GetUnderGroup";
        public const string EVENT_BUTTON_CLICK = "Click";
        public const string PRINT = "Drukowanie";
        public const string CLEAR_CARD_USER_NOT_LOGGED = "Nie można wydrukować dokumentu ponieważ nie jesteś zalogowany.";
        public const string CLEAR_CARD_USER_NOT_LOGGED_CERT = "Nie można wydrukować dokumentu ponieważ nie jesteś zalogowany lub nie masz przypisanego certyfikatu.";
        public const string CLEAR_CARD_CARD_NOT_CREATED = "Dokument nie został poprawnie utworzony.\n\nKod błędu: %1.";
        #endregion

        /// <summary>
        /// Every top-level button is a key here, and its value stays null until its first
        /// sub-button is added, so readers must treat null as "no sub-buttons".
        /// </summary>
        protected Dictionary<RadioButton, List<RadioButton>> _listGroup;
        protected List<RadioButton> _list;
        /// <summary>
        /// Read by createButton at the moment each button is made, so it has to be assigned before
        /// any Create call; reassigning it later does not restyle buttons already created.
        /// </summary>
        protected Style _style;
        protected IBridaZaWindow BridaZaWindow { get; private set; }

        public RadioButton CurrentMainButton { get; private set; }
        public RadioButton CurrentButtonClick { get; private set; }

        //Wysokości guzików
        private double heightButton = 50;
        private double heightSubButton = 40;

        public EmptyBadanieClear(IBridaZaWindow bridaZaWindow)
        {
            _list = new List<RadioButton>();
            _listGroup = new Dictionary<RadioButton, List<RadioButton>>();

            BridaZaWindow = bridaZaWindow;
        }

        /// <summary>
        /// Returns the sub-buttons of the last clicked top-level button, or null before any
        /// top-level click or when that button has none. Its name equals EVENT_UNDER_GROUP, so the
        /// notification raised in radio_Click refreshes bindings to this property.
        /// </summary>
        public List<RadioButton> GetUnderGroup
        {
            get
            {
                if (CurrentMainButton != null && _listGroup.ContainsKey(CurrentMainButton))
                {
                    return _listGroup[CurrentMainButton];
                }
                else
                {
                    return null;
                }
            }
        }

        public List<RadioButton> GetButtons
        {
            get { return _list; }
        }

        protected RadioButton CreateRadioButton(string name, string toolTip = null)
        {
            RadioButton rb = createButton(name, heightButton, toolTip);
            _list.Add(rb);
            // Registering the key with a null list is what lets CreateSubRadioButton look up this
            // parent; without it the indexer there would throw KeyNotFoundException.
            _listGroup[rb] = null;
            return rb;
        }

        protected RadioButton CreateSubRadioButton(RadioButton parent, string name, string toolTip = null, bool insertAsFirst = false)
        {
            RadioButton rb = createButton(name, heightSubButton, toolTip);

            // The parent must come from CreateRadioButton or this indexer throws. Sub-buttons are
            // neither put in _list nor used as keys, so clicking one never moves CurrentMainButton
            // and always ends in the Click notification.
            if (_listGroup[parent] == null)
            {
                _listGroup[parent] = new List<RadioButton>();
            }

            if (insertAsFirst)
            {
                _listGroup[parent].Insert(0, rb);
            }
            else
            {
                _listGroup[parent].Add(rb);
            }
            return rb;
        }

        private RadioButton createButton(string name, double height, string toolTip)
        {
            RadioButton rb = new RadioButton();

            rb.Content = name;
            rb.Style = _style;
            // Width keeps a fixed ratio to height: 50 gives 115.57 for a main button, and 40 gives
            // 92.456 for a sub-button.
            rb.Width = 2.3114 * height;
            rb.Height = height;
            rb.ToolTip = toolTip;

            rb.Click += new RoutedEventHandler(radio_Click);

            // name must not be null. An empty name hides the button, but with Hidden it still
            // takes up its place in the layout.
            if (name.Length == 0)
            {
                rb.Visibility = Visibility.Hidden;
            }
            return rb;
        }

        private void radio_Click(Object sender, RoutedEventArgs e)
        {
            CurrentButtonClick = (RadioButton)sender;

            // Only top-level buttons are in _list, so CurrentMainButton changes only on those;
            // after a sub-button click it still points at the parent.
            if (_list.IndexOf(CurrentButtonClick) >= 0)
            {
                CurrentMainButton = CurrentButtonClick;
            }

            if (CurrentButtonClick == null) { return; }

            // A top-level button with at least one sub-button raises GetUnderGroup so the
            // sub-group can be shown. A button without sub-buttons, or any sub-button, raises
            // Click instead.
            if (_listGroup.ContainsKey( CurrentButtonClick ) && _listGroup[CurrentButtonClick] != null && _listGroup[CurrentButtonClick].Count > 0)
            {
                RaisePropertyChanged(EVENT_UNDER_GROUP);
            }
            else
            {
                RaisePropertyChanged(EVENT_BUTTON_CLICK);
            }
        }

        /// <summary>
        /// Funkcja generująca dokument z wyniszonego klasą badania
        /// </summary>
        public virtual KDokument PreparePrintPage()
        {
            // The base class produces no document and returns null; study classes can override it
            // to build their printable document.
            return null;
        }

        /// <summary>
        /// Pobiera nazwę użytkownika i zwraca łańcuch do podpisywania kart gabinetowych w opisie 3.
        /// </summary>
        public string GetUserNameForSigniungCards()
        {
            // The identity is cast directly, so an identity of another type throws
            // InvalidCastException. Only a missing identity gives the empty string.
            var userPrincipal = (IUserIdentity)Thread.CurrentPrincipal.Identity;
            if (userPrincipal == null) { return ""; }

            return userPrincipal.NameForSigningCards;
        }

        /// <summary>
        /// Pobiera nazwę certyfikatu
        /// </summary>
        /// <param name="typ">Typ zaleany do karty gabinetowej</param>
        /// <returns>NAzwa certyfikatu, w przypadku braku pusty łańcuch</returns>
        public string GetUserCertyfikatForSigniungCards(DocumentType typ)
        {
            // Same identity handling as GetUserNameForSigniungCards: no identity gives an empty
            // string, otherwise the certificate lookup for the given type is passed to the
            // identity.
            var userPrincipal = (IUserIdentity)Thread.CurrentPrincipal.Identity;
            if (userPrincipal == null) { return ""; }

            return userPrincipal.GetUserCertyfikat(typ);
        }
    }
}
