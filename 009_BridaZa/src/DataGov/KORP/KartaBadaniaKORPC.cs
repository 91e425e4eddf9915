/*
 * Drives one numbered KORP-C card, whose spheres and their per-sphere age levels live in
 * ListaSfer. A new card gets that map from SetListaSfer before CreateDBData creates its AC row and
 * binds one ability per listed sphere. A stored card must be loaded through LoadCard_C_FromBase
 * with its main-row id; that call finds the AC row and rebuilds ListaSfer and Abilities from the
 * stored ages, because the inherited LoadCardFromBase throws. PrepareDocument then lays out
 * header, document id, the listed spheres that are set, one comments box bound to comments2, and a
 * footer.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using CSharpClasses.Common;
using System.Windows.Data;
using BridaZa.MainContentGov.Badania;
using BridaZa.DataGov.KORP.Sekcje;
using BridaZa.DataGov.KORP.Elementy;
using BridaZa.Documents.General.Interface;
using BridaZa.Documents.Views.Cards;
using BridaZa.Documents.Views.Cards.Elements;
using BridaZa.DataGov.KORP.Structure;
using BridaZa.DataGov.KORP.Interface;
using BridaZa.Documents;
using BridaZa.Documents.General;
using BridaZa.Documents.Helpers;
using BridaZa.Stuff.Services.Documents;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.DataGov.KORP
{
    using BadanieKORP = BridaZa.DataGov.KORP.Version.BadanieKORP;
    class KartaBadaniaKORPC : KartaBadania, IKartaGeneral, IKorpAC
    {
        /// <summary>
        /// AC fragment row whose id_karty is this card's main row id; PrepareDocument builds
        /// nothing while it is null.
        /// </summary>
        private DataRowView _rowViewAC = null;
        
        private CardDocumentId _documentId = null;
        private List<KSekcja_Sfera> _listSphere = new List<KSekcja_Sfera>();

        /// <summary>
        /// Maps sphere letter to age level string; must be set before CreateDBData or
        /// PrepareDocument, which read it without a null check.
        /// </summary>
        private Dictionary<Char, String> _listaSfer;
        public Dictionary<Char, String> ListaSfer
        {
            get
            {
                return _listaSfer;
            }
            set
            {
                if (Object.Equals(_listaSfer, value)) return;
                _listaSfer = value;
                OnPropertyChanged(@"ListaSfer");
            }
        }

        /// <summary>
        /// The title carries the ordinal, e.g. 2 gives "KORP-C/2", and is reused as the page code.
        /// </summary>
        public KartaBadaniaKORPC(BadanieKORP badanie, int ordinalNumber) :
            base(badanie, "KP-C", "KORP-C/" + ordinalNumber, ordinalNumber)
        {
        }

        protected BadanieKORP _badanieKORP
        {
            get { return (BadanieKORP)Badanie; }
        }

        ///////////////////////////////////////////////////////////////////////////
        ///////////////////////////////////////////////////////////////////////////
        ///////////////////////////////////////////////////////////////////////////
        public override IBadanieContentModelView BeforeShowEvent()
        {
            // Built once and cached; unlike KORP-A there is no path or age-range check before
            // showing.
            if (Dokument == null)
                PrepareDocument();
            BadanieContent = Dokument;

            return BadanieContent;
        }

        ///////////////////////////////////////////////////////////////////////////
        ///////////////////////////////////////////////////////////////////////////
        ///////////////////////////////////////////////////////////////////////////
        public override void PrepareDocument()
        {
            base.PrepareDocument();
            // Without an AC row this returns before any document is built.
            if (_rowViewAC == null)
                return;

            var pageHeader = new PageHeader()
            {
                PageCode = Title, //Zwraca tytuł karty KORP-C
                PageTitle = "Umiejętności osiągane przez dziecko"
            };
            pageHeader.docId.Text = _badanieKORP.CurrentBadanieRow.ordinal_study_number;

            _documentId = new CardDocumentId()
            {
                KartaBadaniaRef = this,
            };

            Dokument = new KDokument();
            Dokument.AddSekcje(pageHeader.GetKSekcja());
            Dokument.AddSekcje(_documentId.GetListOfSekcje());

            RefreshDataContent();

            bool IsFootNoteToAdd = false, isAnySetToShow = false;
            int numberOfSpheresToShow = 0;
            _listSphere.Clear();
            for (int i = 0; i < 7; i++)
            {
                // 65 + i gives the letters 'A' to 'G'.
                char _sfera = (char)(65 + i);
                if (ListaSfer.ContainsKey(_sfera))
                {
                    // The age comes from ListaSfer rather than the study's current range, so each
                    // sphere can use its own level.
                    KorpAbility ability = _badanieKORP.GetAbility(_sfera, ListaSfer[_sfera], dbKartaMainRow.CardVersion);
                    if (ability == null)
                        continue;
                    var sekcjaSphere = new KSekcja_Sfera(ability);
                    // Every sphere with an ability is kept in the list, set or not; only set ones
                    // get document sections.
                    _listSphere.Add(sekcjaSphere);
                    IsFootNoteToAdd |= sekcjaSphere.HasStars;
                    if (sekcjaSphere.isSet)
                    {
                        Dokument.AddSekcje(sekcjaSphere.GetListOfSekcje());
                        numberOfSpheresToShow++;
                        isAnySetToShow = true;
                    }
                }
                // After the last sphere, and only if some sphere was set, the footnote and a
                // single comments box are added.
                if ((isAnySetToShow) && (i == 6))
                {
                    if (IsFootNoteToAdd)
                    {
                        var sekcjaStarNote = (new FootNote(new FootNoteParagraph(FootNoteParagraph.FOOTNOTE_INFOZWYWIADU))).GetKSekcja();
                        Dokument.AddSekcje(sekcjaStarNote);
                        IsFootNoteToAdd = false;
                    }
                    var tmp1 = new CardComments()
                    {
                        DataContext = _rowViewAC
                    };
                    var binding = new Binding() { Source = _rowViewAC };
                    binding.Path = new PropertyPath("comments2");
                    // Exposes the comments control through Comment2.
                    Comment2 = tmp1;
                    tmp1.SferaUwagi.SetBinding(TextBox.TextProperty, binding);
                    var sekcja1 = tmp1.GetSekcja(false);//komentarz KORP-C
                    // Four or more shown spheres join the comments section to the next section;
                    // with three or fewer it stays separate.
                    if (numberOfSpheresToShow > 3)
                        sekcja1.OptionsConnectNext = true;
                    Dokument.AddSekcje(sekcja1);
                    isAnySetToShow = false;
                }
            }

            var tmp2 = new PageFooter();
            tmp2.PageCode = pageHeader.PageCode;
            var sekcja2 = tmp2.GetKSekcja(true, true);
            Dokument.AddSekcje(sekcja2);
            Dokument.CreatePages(false);
        }
        
        public override bool CreateDBData()
        {
            bool utworzona = base.CreateDBData();
            if (_rowViewAC == null)
            {
                // The card's ordinal is stored in the main row's "numer" column.
                dbKartaMainRow["numer"] = KartaIndex;
                _rowViewAC = _badanieKORP.tableFragmentKartaKorpAC.DefaultView.AddNew();
                _rowViewAC["id_karty"] = dbKartaMainRow.id;
                // The row is committed before abilities bind to it; spheres whose ability is not
                // found are skipped silently.
                _rowViewAC.EndEdit();
                foreach (KeyValuePair<Char, String> sphereAge in ListaSfer)
                {
                    KorpAbility ability = _badanieKORP.GetAbility(sphereAge.Key, sphereAge.Value, dbKartaMainRow.CardVersion);
                    if (ability != null)
                    {
                        ability.SetData(_rowViewAC, sphereAge.Key);
                        Abilities.Add(ability);
                    }
                }
            }
            return utworzona;
        }

        public override void CreateHelp()
        {
            base.CreateHelp();
            // The results help entry is added only when the card state has none of the preview or
            // not-in-progress bits.
            if ((_badanieKORP.GetKartaBadaniaState(this) & DocumentOpenStatus.PreviewOrNotWToku) == 0)
            {
                PomocDoKarty.Add(new KartaElementPomocy(KartaElementPomocyTyp.Normal, "txtKORPUzyskaneWyniki",
                    new String[] { "KORP-C" }, KartaElementPomocyMode.ModeOnlyEdit, KartaPomocyEnumsPriority.normal));
            }
        }

        public void RefreshDataContent()
        {
            if (_documentId == null) return;
            _documentId.MinDateStudy = ((BadanieKORP)Badanie).MinimalnaDataDlaGrupyWiekowej();
            _documentId.MaxDateStudy = ((BadanieKORP)Badanie).MaksymalnaDataDlaGrupyWiekowej();
        }

        /// <summary>
        /// Copies the entries into a fresh dictionary so that later changes to the caller's map do
        /// not reach the card.
        /// </summary>
        internal void SetListaSfer(Dictionary<Char, String> sferyForNewKorpC)
        {
            ListaSfer = new Dictionary<Char, String>();
            foreach (KeyValuePair<Char, String> sphereAge in sferyForNewKorpC)
            {
                ListaSfer.Add(sphereAge.Key, sphereAge.Value);
            }
        }
        
        /// <summary>
        /// Rebuilds ListaSfer from the A_age to G_age columns. A sphere is skipped when its age is
        /// empty (DBNull also reads as empty) or no ability exists for it; otherwise it is bound to
        /// the row and added to Abilities.
        /// </summary>
        private void LoadDataForKORP_C(DataRowView rowViewAC)
        {
            badanieDataSet.karta_korp_acRow row = (badanieDataSet.karta_korp_acRow)rowViewAC.Row;
            ListaSfer = new Dictionary<Char, String>();
            for (int i = 0; i < 7; i++)
            {
                Char sfera = (Char)(65 + i);
                String age = row[sfera.ToString() + "_age"].ToString();
                var ability = _badanieKORP.GetAbility(sfera, age, dbKartaMainRow.CardVersion);
                if ((age != "") && (ability != null ))
                {
                    ListaSfer.Add(sfera, age);
                    ability.SetData(rowViewAC, sfera);
                    Abilities.Add(ability);
                }
            }
        }

        public override void LoadCardFromBase()
        {
            // The inherited entry point is blocked; stored cards load only through
            // LoadCard_C_FromBase.
            throw new Exception(@"Tym nie ładujemy, tylko LoadCard_C_FromBase!");
        }

        public void LoadCard_C_FromBase(int kartaMainId)
        {
            Abilities.Clear();
            // Loads the main row whose id matches kartaMainId, together with its study dates.
            LoadCardFromBaseWhere(Badanie.DatabaseProvider, this, "id='" + kartaMainId + "'", out var kartaMainRowView, out var datyBadan);
            KartaMainRowView = kartaMainRowView;
            DatyBadan = datyBadan;
            if (KartaMainRowView != null)
            {
                _rowViewAC = FindRowView(_badanieKORP.tableFragmentKartaKorpAC.DefaultView, "id_karty", dbKartaMainRow.id);
                // An AC row with this card's id must exist, since LoadDataForKORP_C reads its Row
                // directly.
                LoadDataForKORP_C(_rowViewAC);
            }
        }

        /// <summary>
        /// Drops the document id and sphere list and deletes the AC row before the base deletion.
        /// </summary>
        public override void Delete()
        {
            _documentId = null;
            _listSphere.Clear();

            if (_rowViewAC != null)
            {
                _rowViewAC.Delete();
                _rowViewAC = null;
            }

            base.Delete();
        }

        public override void SaveCardToBase()
        {
            base.SaveCardToBase();
        }

        public Boolean CanChangeBirdDate()
        {
            return true;
        }

        public List<KSekcja_Sfera> Spheres
        {
            get { return _listSphere; }
        }

        #region KorpAC Data
        private CardComments _comment1 = null;
        public CardComments Comment1
        {
            get
            {
                return _comment1;
            }
            private set
            {
                if (Object.Equals(_comment1, value)) return;
                _comment1 = value;
                OnPropertyChanged(@"Comment1");
            }
        }

        private CardComments _comment2 = null;
        public CardComments Comment2
        {
            get
            {
                return _comment2;
            }
            private set
            {
                if (Object.Equals(_comment2, value)) return;
                _comment2 = value;
                OnPropertyChanged(@"Comment2");
            }
        }
        public badanieDataSet.karta_korp_acRow ACRow
        {
            get { return (badanieDataSet.karta_korp_acRow)_rowViewAC.Row; }
        }
        
        private List<KorpAbility> _abilities = new List<KorpAbility>();
        public List<KorpAbility> Abilities
        {
            get
            {
                return _abilities;
            }
            private set
            {
                if (Object.Equals(_abilities, value)) return;
                _abilities = value;
                OnPropertyChanged(@"Abilities");
            }
        }

        #endregion
    }
}
