/*
 * Builds the child's therapy profile card: a page whose chart crosses age levels with therapy
 * spheres and marks which schema probes are used in the program's detailed goals. BeforeShowEvent
 * assembles the document layout once and then refills the chart on every show through
 * FillSekcjaZWykresem, which rebuilds RowProfil rows of ColumnSphere cells holding Probe entries.
 * Each filled Probe carries a command that opens the matching entry of the therapy progress card.
 * A free-text comment is kept in extension data, which is serialized with DataContractSerializer
 * and tracks its own changes.
 */
using DalbeBex.Common.Bindings;
using DalbeBex.Content.Documents;
using BridaZa.DataGov.General.Study.TherapyProgramAC;
using BridaZa.DataGov.General.Study.TherapyProgramAC.KSekcje;
using BridaZa.DataGov.KORP.Version.Elementy;
using BridaZa.DataGov.TherapyProgram.KartaTerapiiPostep;
using BridaZa.DataGov.TherapyProgram.KartaTerapiiProfiles;
using BridaZa.DataGov.TherapyProgram.KartaTerapiiProfiles.View;
using BridaZa.DataGov.TherapyProgram.Models;
using BridaZa.Documents.General;
using BridaZa.Documents.General.Interface;
using BridaZa.Documents.Views.Cards;
using BridaZa.Documents.Views.Cards.Elements;
using BridaZa.Stuff.Services.Documents;
using DalbeBex.Common.Xml;
using Prism.Commands;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace BridaZa.DataGov.TherapyProgram
{
    public class KartaTerapiiProfil : KartaBadania, IKartaExtensionData
    {
        #region Fields

        /// <summary>
        /// Holds the comment data. The comment box binds to the instance present when the document
        /// is first built, and a later replacement is not rebound here.
        /// </summary>
        private IExtensionCardData _extensionCardData;
        public IExtensionCardData ExtensionCardData { private set { if (Equals(_extensionCardData, value)) return; _extensionCardData = value; RaisePropertyChanged(nameof(ExtensionCardData)); } get => _extensionCardData; }

        /// <summary>
        /// Chart container created once with the document and emptied and refilled by
        /// FillSekcjaZWykresem on each show.
        /// </summary>
        private KSekcja _sekcjaZWykresem;

        private List<RowProfil> _rowsProfil;
        /// <summary>
        /// Rebuilt on every fill, so the rows always reflect the current schema and goals.
        /// </summary>
        internal List<RowProfil> RowsProfil { set { if (Equals(_rowsProfil, value)) return; _rowsProfil = value; RaisePropertyChanged(nameof(RowsProfil)); } get => _rowsProfil; }

        #endregion Fields

        #region Constructors

        public KartaTerapiiProfil(TherapyProgramMain therapyProgramMain) : base(therapyProgramMain, therapyProgramMain.TypBadaniaString + "-P", "Profil terapii", 0)
        {
        }

        #endregion Constructors

        #region BeforeShowEvent

        public override IBadanieContentModelView BeforeShowEvent()
        {
            // Runs on every show, before the layout check, so the data is refreshed even when the
            // document already exists.
            CreateDBData();

            // The static layout is built only on the first show; later shows reuse it and refresh
            // just the chart.
            if (Dokument == null)
            {
                Dokument = new KDokumentWithAutoDataContext(this);
                {
                    PageHeader headerCreator = new PageHeader(this) { PageCode = Badanie.TypBadaniaString + "-P" };
                    Dokument.AddSekcje(headerCreator.GetKSekcja());
                }

                CardDocumentId cardDocumentId = new CardDocumentId() { DataContext = this };
                Dokument.AddSekcje(cardDocumentId.GetListOfSekcje());

                CardHeader cardHeader = new CardHeader() { Title = "PROFIL TERAPII DZIECKA" };
                Dokument.AddSekcje(cardHeader.GetKSekcja());

                _sekcjaZWykresem = new();
                Dokument.AddSekcje(_sekcjaZWykresem);

                CardComments cardComments = new CardComments() { Orientation = Orientation.Horizontal };
                // Two-way binding, so typing in the comment updates the extension data's Comment
                // and marks it changed.
                cardComments.SferaUwagi.CreateBinding(ExtensionCardData, nameof(KartaTerapiiProfileExtensionData.Comment), TextBox.TextProperty, BindingMode.TwoWay);
                Dokument.AddSekcje(cardComments.GetSekcja(false));

                // OptionsConnectPrev attaches the legend to the comments section before it.
                Dokument.AddSekcje(new KSekcja(new TherapyProgressLegend() { }) { OptionsConnectPrev = true });

                Dokument.FooterCreator = FooterCreator;
            }

            //Wypełnia wykres
            FillSekcjaZWykresem();

            return Dokument;
        }

        /// <summary>
        /// Maps sphere type to full title for the chart header. It is filled only while empty, so
        /// it keeps the spheres found on the first fill.
        /// </summary>
        private readonly Dictionary<string, string> SferyDefinicja = new();

        private void FillSekcjaZWykresem()
        {
            // Clears the previous header and age rows so repeated shows do not stack duplicates.
            _sekcjaZWykresem.Children_Clear();
            TherapyProgramMain tp = (TherapyProgramMain)Badanie;

            RowsProfil = new();
            if (SferyDefinicja.Count == 0)
            {
                // Only spheres flagged UseInTherapy get a column, and the same filter is used for
                // the cells below so they line up with the header.
                foreach (var sphere in tp.DocumentSchemaManager.Spheres.Where(x => x.UseInTherapy))
                {
                    SferyDefinicja[sphere.Type] = sphere.FullTitle;
                }
            }
            ProfilHeader sekcjaNaglowek = new() { DataContext = SferyDefinicja };
            _sekcjaZWykresem.Children_Add(new KSekcja(sekcjaNaglowek));

            #region Podstawowe dane

            // Builds one row per age, with one cell per therapy sphere holding that age level's
            // schema tests as unfilled probes.
            foreach (var age in tp.DocumentSchemaManager.AgeCollection.Ages)
            {
                RowProfil rowProfil = new() { AgeName = age.AgeName, AgeCode = age.AgeCodeName };
                foreach (var sphere in tp.DocumentSchemaManager.Spheres.Where(x => x.UseInTherapy))
                {
                    ColumnSphere columnSphere = new() { SphereType = sphere.Type };
                    // An age with no level in a sphere gets an empty cell, which keeps the column
                    // count equal in every row.
                    var level = sphere.Levels.FirstOrDefault(x => x.Age == age.AgeCodeName);
                    if (level is not null)
                    {
                        foreach (var item in level.Tests)
                        {
                            columnSphere._probes.Add(new Probe() { Name = item.Attempt });
                        }
                    }
                    rowProfil.columnSpheres.Add(columnSphere);
                }
                // Inserting at the front reverses the order: ages A, B, C give rows C, B, A, with
                // the last age on top.
                RowsProfil.Insert(0, rowProfil);
            }

            #endregion

            #region Wypełnianie

            // Marks probes used by the program: each detailed goal is matched to a row by its age
            // code and to a cell by its parent goal's sphere type.
            foreach (var cel in tp.DocumentSchemaManager.Therapy.CeleOgolne)
            {
                foreach (var target in cel.CeleSzczegolowe)
                {
                    var row = RowsProfil.FirstOrDefault(x => x.AgeCode == target.IdAge);
                    var col = row?.ColumnSpheres.FirstOrDefault(x => x.SphereType == cel.SphereType);
                    if (col is not null)
                    {
                        foreach (var proba in target.Proba)
                        {
                            // An attempt such as "3/4" names two probes, "3" and "4", and both are
                            // marked. Empty parts from doubled or trailing slashes are dropped.
                            var attempts = proba.Attempt.Split('/', System.StringSplitOptions.RemoveEmptyEntries);
                            for (int i = 0; i < attempts.Length; i++)
                            {
                                var attempt = attempts[i];
                                // Attempt names with no schema probe in that cell are skipped.
                                var probState = col.Probes.FirstOrDefault(x => x.Name == attempt);
                                if (probState is not null)
                                {
                                    // Takes the first therapy card whose used probes include this
                                    // proba. If none does, Card stays null because the probes are
                                    // new on each fill.
                                    foreach (var card in tp.KartyBadania.Where(x => x is TherapyCardBase).Cast<TherapyCardBase>())
                                    {
                                        if (card.GetUsedProba().Any(x => x == proba))
                                        {
                                            probState.Card = card.CardSpecyfication;
                                            break;
                                        }
                                    }
                                    // If several goals name the same probe, the last one processed
                                    // wins.
                                    probState.Proba = proba;
                                    probState.OpenProbaCommand = new DelegateCommand<Probe>(OpenProbaExecute);
                                }
                            }
                        }
                    }
                }
            }


            // Only rows with at least one probe tied to a goal are drawn, so ages with no chosen
            // probes disappear from the chart.
            foreach (var rowP in RowsProfil)
            {
                if (rowP.ColumnSpheres.Any(x => x.Probes.Count > 0 && x.Probes.Any(x => x.Proba is not null)))//Jeżeli nie ma to nie wyświetlaj
                {
                    AgeShpere ageShpere = new() { DataContext = rowP };
                    _sekcjaZWykresem.Children_Add(new KSekcja(ageShpere));
                }
            }
            #endregion
        }

        /// <summary>
        /// Does nothing on a null probe, on a program that is not TherapyProgramForAC, when it has
        /// no progress card, or when no progress entry holds the same proba. Otherwise it runs that
        /// entry's ShowTherapyCommand.
        /// </summary>
        private void OpenProbaExecute(Probe proba)
        {
            if (proba is not null)
            {
                if (Badanie is TherapyProgramForAC tpAC && tpAC.KartaTerapiiPostepTerapii is not null)
                {
                    if (tpAC.KartaTerapiiPostepTerapii.DataProgress.FirstOrDefault(x => x is TherapyProgressTherapyProbeVM proc && proc.Proba == proba.Proba) is TherapyProgressTherapyProbeVM progressCel)
                    {
                        progressCel.ShowTherapyCommand.Execute(progressCel);
                    }
                }
            }
        }

        #endregion

        #region ExtensionData

        public void CreateExtensionData()
        {
            ExtensionCardData = new KartaTerapiiProfileExtensionData();
        }

        /// <summary>
        /// Blank or whitespace input starts a fresh, empty extension object instead of
        /// deserializing.
        /// </summary>
        public void SetExtensionData(string data)
        {
            if (string.IsNullOrWhiteSpace(data))
            {
                CreateExtensionData();
                return;
            }
            ExtensionCardData = MultiDataContractSerializer.Deserialize<KartaTerapiiProfileExtensionData>(data, MultiDataContractSerializerType.DataContractSerializer);
        }

        /// <summary>
        /// Returns null when no extension data exists. AcceptChanges runs before serializing, so
        /// ExtensionDataIsChanged reports false until the next edit.
        /// </summary>
        public string GetExtensionData()
        {
            if (ExtensionCardData is not null)
            {
                ExtensionCardData.AcceptChanges();
                return MultiDataContractSerializer.Serialize(ExtensionCardData, MultiDataContractSerializerType.DataContractSerializer);
            }
            return null;
        }

        public bool ExtensionDataIsChanged()
        {
            return ExtensionCardData is not null && ExtensionCardData.IsChanged;
        }

        #endregion

        #region poo

        /// <summary>
        /// One chart cell: a sphere's probes for one age.
        /// </summary>
        internal class ColumnSphere : Prism.Mvvm.BindableBase
        {
            private string _sphereType;
            /// <summary>
            /// The setter replaces the backing collection, but Probes keeps wrapping the collection
            /// held at construction.
            /// </summary>
            internal ObservableCollection<Probe> _probes
            {
                set
                {
                    if (Equals(_probesO, value))
                        return;

                    _probesO = value;
                    RaisePropertyChanged(nameof(_probes));
                }
                get => _probesO;
            }
            public string SphereType { get => _sphereType; internal set => SetProperty(ref _sphereType, value); }

            /// <summary>
            /// Read-only view for binding. Code in this class adds probes through _probes.
            /// </summary>
            public ReadOnlyObservableCollection<Probe> Probes { get; }

            /// <summary>
            /// The field initializer runs before the constructor body, so the wrapper is created
            /// over an existing collection.
            /// </summary>
            ObservableCollection<Probe> _probesO = new();

            public ColumnSphere()
            {
                Probes = new ReadOnlyObservableCollection<Probe>(_probes);
            }
        }

        /// <summary>
        /// One probe in a cell. Name comes from the schema test, while Proba, Card and the command
        /// are set only when a goal uses the probe.
        /// </summary>
        internal class Probe : Prism.Mvvm.BindableBase
        {
            private string _name;
            private KDocuments.BridaZa.Schema.DocumentTherapy.TherapyProgramProba _proba;
            private TherapyCardSpecyfication _card;

            public string Name { get => _name; internal set => SetProperty(ref _name, value); }
            public KDocuments.BridaZa.Schema.DocumentTherapy.TherapyProgramProba Proba { get => _proba; internal set => SetProperty(ref _proba, value); }
            public TherapyCardSpecyfication Card { get => _card; internal set => SetProperty(ref _card, value); }

            public DelegateCommand<Probe> OpenProbaCommand { internal set => SetProperty(ref _openProbaCommand, value); get => _openProbaCommand; }

            private DelegateCommand<Probe> _openProbaCommand;
        }

        /// <summary>
        /// One chart row for an age level. AgeCode is the key that detailed goals are matched on.
        /// </summary>
        internal class RowProfil : Prism.Mvvm.BindableBase
        {
            private string _ageName;
            private string _ageCode;
            public string AgeName { get => _ageName; set => SetProperty(ref _ageName, value); }
            public string AgeCode { get => _ageCode; set => SetProperty(ref _ageCode, value); }

            public ReadOnlyObservableCollection<ColumnSphere> ColumnSpheres { get; }

            /// <summary>
            /// Writable list that the fill adds cells to. ColumnSpheres exposes the same collection
            /// read-only.
            /// </summary>
            internal ObservableCollection<ColumnSphere> columnSpheres { get; } = new();

            public RowProfil()
            {
                ColumnSpheres = new ReadOnlyObservableCollection<ColumnSphere>(columnSpheres);
            }
        }

        #endregion
    }
}
