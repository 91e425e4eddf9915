/*
 * Plan section showing an exercise result picker with three options keyed by a character, plus
 * bindable IsFirst, ExpandPomocText and KartaPomocy properties. Each property raises
 * PropertyChanged only when its value really changes. GetKSekcja wraps the control in a KSekcja
 * for document layout, with borders of 2 and a position handler attached.
 */
using DalbeBex.Controls.Visual.TreeHelper;
using DalbeBex.Content.Documents;
using BridaZa.Documents.Helpers;
using BridaZa.MainContentGov;
using BridaZa.MainContentGov.Badania;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Input;

namespace BridaZa.DataGov.PlanTerapii.Sekcje
{
    /// <summary>
    /// Interaction logic for KSekcja_FormaCwiczenia.xaml
    /// </summary>
    public partial class KSekcja_FormaCwiczenia : UserControl, INotifyPropertyChanged
    {
        public KSekcja_FormaCwiczenia()
        {
            InitializeComponent();
            // SelectedValue yields the character key while the text is displayed; for example,
            // choosing "Zaliczona" gives 'Z'.
            cmb.SelectedValuePath = "Key";
            cmb.DisplayMemberPath = "Value";
            cmb.Items.Add(new KeyValuePair<char, string>('N', "Niezaliczona"));
            cmb.Items.Add(new KeyValuePair<char, string>('Z', "Zaliczona"));
            cmb.Items.Add(new KeyValuePair<char, string>('W', "Niewykonana"));
        }

        /// <summary>
        /// Holds the last section created by GetKSekcja; each call replaces it with a new one.
        /// </summary>
        KSekcja sek;
        public bool IsFirst
        {
            set
            {
                // Setting the same value raises no notification.
                if (_isFirst != value)
                {
                    _isFirst = value;
                    OnPropertyChanged("IsFirst");
                }
            }
            get
            {
                return _isFirst;
            }
        }
        bool _isFirst;
        public KSekcja GetKSekcja()
        {
            sek = new KSekcja(this);
            // The attached handler is empty, so position changes have no visible effect.
            sek.PagePositionChangedEvent += new Action<KSekcja, KSekcjaPositionInfo>(VisibleBorderShortTop);
            sek.OptionsAutoTopBorder = 2;
            sek.OptionsAutoBottomBorder = 2;
            return sek;
        }
        public void VisibleBorderShortTop(KSekcja ksekcja, KSekcjaPositionInfo positionInfo)
        {
        }
        public ICommand ExpandPomocText
        {
            set
            {
                // object.Equals also handles null on either side, so clearing a null command again
                // raises nothing.
                if (!object.Equals(_expandPomocText, value))
                {
                    _expandPomocText = value;
                    OnPropertyChanged("ExpandPomocText");
                }
            }
            get
            {
                return _expandPomocText;
            }
        }
        ICommand _expandPomocText;

        public KartaElementPomocy KartaPomocy
        {
            set
            {
                if (!object.Equals(_kartaPomocy, value))
                {
                    _kartaPomocy = value;
                    OnPropertyChanged("KartaPomocy");
                }
            }
            get
            {
                return _kartaPomocy;
            }
        }
        KartaElementPomocy _kartaPomocy;






        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Virtual so that derived controls can extend notification; nothing is raised when no
        /// handler is subscribed.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
