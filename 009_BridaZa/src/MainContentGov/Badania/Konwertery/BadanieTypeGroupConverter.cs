/*
 * Turns a DocumentTypeGroup value into a localized group title for WPF bindings and builds the
 * list of group choices for a filter. Convert looks up a dictionary key built from the group's
 * code for the Badanie and Orzeczenia groups, and a shared key for every other group.
 * ListOfTypeGroupForDocument reuses Convert for each enabled group. Changing the language
 * dictionary raises PropertyChanged for that list, so bound controls rebuild it in the new
 * language.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using BridaZa.Stuff;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services;

namespace BridaZa.MainContentGov.Badania.Konwertery
{

#pragma warning disable CS0612 // Typ lub składowa jest przestarzała
    internal class BadanieTypeGroupConverter : System.Windows.Data.IValueConverter, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Sustawa językowy właściwy dla bieżącego kontekstu
        /// </summary>
        private DalbeBex.Language.ILanguageDict languageDict;


        #region INotifyPropertyChanged
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// Dostęp do <see cref="DalbeBex.Language.ILanguageDict"/>
        /// </summary>
        private DalbeBex.Language.ILanguageDict LanguageDict
        {
            get
            {
                return this.languageDict;
            }
            set
            {
                // Skipping an equal value avoids raising change notifications that would make
                // bindings rebuild the list for nothing.
                if (object.Equals(this.languageDict, value))
                {
                    return;
                }
                this.languageDict = value;
                // The list text comes from this dictionary, so bindings to
                // ListOfTypeGroupForDocument are told to read it again.
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(this.ListOfTypeGroupForDocument)));
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(this.LanguageDict)));
            }
        }

        public BadanieTypeGroupConverter()
        {
            // Goes through the setter, so change events are raised, although nothing can have
            // subscribed yet.
            LanguageDict = DalbeBex.Resources.Lang.TextDict.LanguageDict.Instance;
        }

        /// <summary>
        /// Zwraca nazwę grupy dokumentu
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Expects value to be a DocumentTypeGroup. For Badanie the key is
            // "txtBadanieGroupTitle" followed by whatever GetCode returns for Badanie. Any group
            // other than the two named ones gets the same "Inne" title.
            if ((DocumentTypeGroup)value == DocumentTypeGroup.Badanie || (DocumentTypeGroup)value == DocumentTypeGroup.Orzeczenia)
            {
                return LanguageDict.GetText("txtBadanieGroupTitle" + DocumentTypeGroup.GetCode((DocumentTypeGroup)value));
            }
            else
                return LanguageDict.GetText("txtBadanieGroupTitleInne");
        }

        /// <summary>
        /// Always returns true, whatever the input, so a two-way binding never gets a
        /// DocumentTypeGroup back from this converter.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return true;
        }

        public List<KeyValuePair<string, string>> ListOfTypeGroupForDocument
        {
            get
            {
                // The first entry has an empty key and the "txtAny" text, meaning no filter on the
                // group. The list is rebuilt on every read.
                List<KeyValuePair<string, string>> ret = new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>("", LanguageDict.GetText("txtAny")) };
                if (DocumentTypeGroup.IsEnabled(DocumentTypeGroup.Badanie))
                {
                    // Convert ignores targetType, parameter and culture, so passing null for them
                    // is harmless here.
                    ret.Add(new KeyValuePair<string, string>(DocumentTypeGroup.Badanie.ToString(), (Convert(DocumentTypeGroup.Badanie, null, null, null).ToString())));
                }
                if (DocumentTypeGroup.IsEnabled(DocumentTypeGroup.Orzeczenia))
                {
                    ret.Add(new KeyValuePair<string, string>(DocumentTypeGroup.Orzeczenia.ToString(), (Convert(DocumentTypeGroup.Orzeczenia, null, null, null).ToString())));
                }
                // The final entry's text is a fixed literal and is not taken from the language
                // dictionary.
                ret.Add(new KeyValuePair<string, string>("others", "Inne"));
                return ret;
            }
        }


        protected virtual void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
        {
            this.PropertyChanged?.Invoke(this, args);
        }
    }
#pragma warning restore CS0612 // Typ lub składowa jest przestarzała
}
