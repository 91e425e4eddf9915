/*
 * A Windows Forms window for counting syllables and speech disfluencies during a session and
 * reporting the totals. Every button handler forwards one step to the current Analyzer instance,
 * which holds all the counts, the timed episodes and the dates. The labels and text boxes show the
 * Analyzer's properties through data bindings, so the handlers never write display text
 * themselves. InitilizeAnalyzer runs after InitializeComponent and again on each counter reset: it
 * unbinds every control, creates a fresh Analyzer and binds the controls to it again. Reports come
 * from a ReportProvider built over the same instance and go either to the clipboard or to a text
 * file.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalviDor.DisfluencyAnalyzer {
    public class DisfluencyAnalyzerForm : Form {

        /// <summary>
        /// Holds all session state. It is replaced as a whole on reset, so no other reference to it
        /// should be kept beyond a single handler call.
        /// </summary>
        private Analyzer _analyzer;
        /// <summary>
        /// Shared between btnDisfluency_MouseDown and btnDisfluency_MouseUp. The press stores the
        /// start time here and the release measures elapsed time from it.
        /// </summary>
        private DateTime _disfluencyStartTime;

        /// <summary>
        /// Designer container released in Dispose. InitializeComponent never assigns it, so it can
        /// stay null.
        /// </summary>
        private IContainer components = null;
        private TabControl tabControl1;
        private TabPage tpSyllableCount;
        private Label label1;
        private Button btnAddSyllable;
        private TabPage tpAnalysis;
        private TabPage tpDisfluencyCount;
        private TabPage tpDisfluencyTimes;
        private Button btnResetCounters;
        private Button btnAddProlongation;
        private Button btnAddBlock;
        private Button btnAddRepetition;
        private Label lblTotalSyllables;
        private Label label2;
        private Button btnCorrectProlongations;
        private Button btnCorrectBlocks;
        private Button btnCorrectRepetitions;
        private Label label5;
        private Label label4;
        private Label label3;
        private Label lblTotalRepetitions;
        private Label lblTotalProlongations;
        private Label lblTotalBlocks;
        private Label label8;
        private Label label7;
        private Label label6;
        private Label lblTotalDisfluences;
        private Label lblTotalCorrectSyllables;
        private Label label10;
        private Label label9;
        private Label lblDisfluenciesPct;
        private Label lblCorrectSyllablesPct;
        private Label lblRepetitionsPct;
        private Label lblProlongationPct;
        private Label lblBlockPct;
        private Button btnCorrectSyllables;
        private Button btnDisfluency;
        private Label lblDisfluencyTime3;
        private Label lblDisfluencyTime2;
        private Label lblDisfluencyTime1;
        private Label label13;
        private Label label12;
        private Label label11;
        private Label lblDisfluencyDuration3;
        private Label lblDisfluencyDuration2;
        private Label lblDisfluencyDuration1;
        private Label label16;
        private Label label15;
        private Label label14;
        private Button btnCorrectDisfluences;
        private Label label17;
        private Button btnAbout;
        private CheckBox cbxAlwaysOnTop;
        private Button btnSaveRaportToFile;
        private Button btnSaveRaportToClipboard;
        private Label lblAvgDisfluencyDuration;
        private Label label19;
        private TextBox tbxSyllableCounter;
        private TextBox tbxBlocks;
        private TextBox tbxProlongations;
        private TextBox tbxRepetitions;
        private Label lblDisfluences;
        private TabPage tpNormalDisfluences;
        private Button btnAddEmbolofrazje;
        private Button btnAddCorrections;
        private Button btnAddRepetitionsInMultiSyllableWords;
        private TextBox tbxCorrections;
        private Label label18;
        private TextBox tbxEmbolofrazje;
        private TextBox tbxRepetitionsInMultiSyllableWords;
        private Button btnCorrectCorrections;
        private Button btnCorrectEmbolofrazje;
        private Button btnCorrectRepetitionsInMultiSyllableWords;
        private Label label20;
        private Label label22;
        private Label label23;
        private Label lblTotalRepetitionsInMultiSyllable;
        private Label label29;
        private Label lblTotalEmbolofrazje;
        private Label lblTotalCorrections;
        private Label label34;
        private Label label35;
        private Label label26;
        private Label label25;
        private Label label24;
        private DateTimePicker dtpDOB;
        private Label lblAge;
        private DateTimePicker dtpDOD;

        /// <summary>
        /// InitializeComponent must run first, because InitilizeAnalyzer reads the picker values
        /// and binds controls that it creates.
        /// </summary>
        public DisfluencyAnalyzerForm() {
            InitializeComponent();
            InitilizeAnalyzer();
        }

        #region Disbind methods for safe Analyzer instance change

        /// <summary>
        /// Clearing every binding first lets this method run again on reset. A second "Text"
        /// binding on the same control throws in Windows Forms, and an old binding left in place
        /// would keep showing the discarded instance. Any control added to the bind list below must
        /// also be added to this clear list.
        /// </summary>
        private void InitilizeAnalyzer() {

            lblTotalSyllables.DataBindings.Clear();
            lblTotalBlocks.DataBindings.Clear();
            lblTotalProlongations.DataBindings.Clear();
            lblTotalRepetitions.DataBindings.Clear();
            lblTotalDisfluences.DataBindings.Clear();
            lblTotalCorrectSyllables.DataBindings.Clear();
            lblTotalRepetitionsInMultiSyllable.DataBindings.Clear();
            lblTotalCorrections.DataBindings.Clear();
            lblTotalEmbolofrazje.DataBindings.Clear();
            lblCorrectSyllablesPct.DataBindings.Clear();
            lblDisfluenciesPct.DataBindings.Clear();
            lblBlockPct.DataBindings.Clear();
            lblProlongationPct.DataBindings.Clear();
            lblRepetitionsPct.DataBindings.Clear();
            tbxSyllableCounter.DataBindings.Clear();
            lblDisfluences.DataBindings.Clear();
            tbxBlocks.DataBindings.Clear();
            tbxProlongations.DataBindings.Clear();
            tbxRepetitions.DataBindings.Clear();
            tbxEmbolofrazje.DataBindings.Clear();
            tbxCorrections.DataBindings.Clear();
            tbxRepetitionsInMultiSyllableWords.DataBindings.Clear();
            lblDisfluencyDuration1.DataBindings.Clear();
            lblDisfluencyDuration2.DataBindings.Clear();
            lblDisfluencyDuration3.DataBindings.Clear();
            lblAvgDisfluencyDuration.DataBindings.Clear();
            lblDisfluencyTime1.DataBindings.Clear();
            lblDisfluencyTime2.DataBindings.Clear();
            lblDisfluencyTime3.DataBindings.Clear();
            dtpDOD.DataBindings.Clear();
            dtpDOB.DataBindings.Clear();
            lblAge.DataBindings.Clear();

            _analyzer = new Analyzer();
            // Both dates are copied from the pickers before UpdateAge, which writes the age parts
            // onto this new instance. Without them the reset analyzer would keep default dates
            // until a picker changed.
            _analyzer.DOB = dtpDOB.Value;
            _analyzer.DOD = dtpDOD.Value;
            UpdateAge();

            lblTotalSyllables.DataBindings.Add("Text", _analyzer, "TotalSyllables");
            lblTotalBlocks.DataBindings.Add("Text", _analyzer, "TotalBlocks");
            lblTotalProlongations.DataBindings.Add("Text", _analyzer, "TotalProlongations");
            lblTotalRepetitions.DataBindings.Add("Text", _analyzer, "TotalRepetitions");
            lblTotalDisfluences.DataBindings.Add("Text", _analyzer, "TotalDisfluences");
            lblTotalCorrectSyllables.DataBindings.Add("Text", _analyzer, "TotalCorrectSyllables");
            lblTotalCorrections.DataBindings.Add("Text", _analyzer, "TotalCorrections");
            lblTotalRepetitionsInMultiSyllable.DataBindings.Add("Text", _analyzer, "TotalRepetitionsInMultiSyllable");
            lblTotalEmbolofrazje.DataBindings.Add("Text", _analyzer, "TotalEmbolofrazje");
            // The percentage labels enable formatting with the "P" specifier, which multiplies by
            // 100. For example 0.125 shows as 12.50% under an English culture. Never stops label
            // text flowing back, and a null value shows as an empty string.
            lblCorrectSyllablesPct.DataBindings.Add("Text", _analyzer, "CorrectSyllablesPercentage", true, DataSourceUpdateMode.Never, "", "P");
            lblDisfluenciesPct.DataBindings.Add("Text", _analyzer, "DisfluencesPercentage", true, DataSourceUpdateMode.Never, "", "P");
            lblBlockPct.DataBindings.Add("Text", _analyzer, "BlocksPercentage", true, DataSourceUpdateMode.Never, "", "P");
            lblProlongationPct.DataBindings.Add("Text", _analyzer, "ProlongationsPercentage", true, DataSourceUpdateMode.Never, "", "P");
            lblRepetitionsPct.DataBindings.Add("Text", _analyzer, "RepetitionsPercentage", true, DataSourceUpdateMode.Never, "", "P");

            // These controls repeat the totals on the counting tabs. The text boxes use the
            // default update mode, so a value typed there is pushed to the named property on
            // validation, if that property accepts it.
            tbxSyllableCounter.DataBindings.Add("Text", _analyzer, "TotalSyllables");
            lblDisfluences.DataBindings.Add("Text", _analyzer, "TotalDisfluences");
            tbxBlocks.DataBindings.Add("Text", _analyzer, "TotalBlocks");
            tbxProlongations.DataBindings.Add("Text", _analyzer, "TotalProlongations");
            tbxRepetitions.DataBindings.Add("Text", _analyzer, "TotalRepetitions");
            tbxCorrections.DataBindings.Add("Text", _analyzer, "TotalCorrections");
            tbxEmbolofrazje.DataBindings.Add("Text", _analyzer, "TotalEmbolofrazje");
            tbxRepetitionsInMultiSyllableWords.DataBindings.Add("Text", _analyzer, "TotalRepetitionsInMultiSyllable");
            lblDisfluencyDuration1.DataBindings.Add("Text", _analyzer, "DisfluencyTime1Text");
            lblDisfluencyDuration2.DataBindings.Add("Text", _analyzer, "DisfluencyTime2Text");
            lblDisfluencyDuration3.DataBindings.Add("Text", _analyzer, "DisfluencyTime3Text");
            lblAvgDisfluencyDuration.DataBindings.Add("Text", _analyzer, "AvgDisfluencyDurationText");
            // The same three time properties are bound a second time here, for the labels on the
            // timing tab.
            lblDisfluencyTime1.DataBindings.Add("Text", _analyzer, "DisfluencyTime1Text");
            lblDisfluencyTime2.DataBindings.Add("Text", _analyzer, "DisfluencyTime2Text");
            lblDisfluencyTime3.DataBindings.Add("Text", _analyzer, "DisfluencyTime3Text");
            lblAge.DataBindings.Add("Text", _analyzer, "Age");

            // Keeps the examination date from being set later than about now. The one-minute
            // margin stays above the picker's value, which was taken as the current time when the
            // picker was created.
            dtpDOD.MaxDate = DateTime.Now.AddMinutes(1);
        }

        #endregion

        #region Events
        private void btnAddSyllable_Click(object sender, EventArgs e) {
            _analyzer.AddSyllable();
        }

        private void btnResetCounters_Click(object sender, EventArgs e) {
            // A reset replaces the whole Analyzer, not just its counters. The picker dates are
            // then re-read, so they survive the reset.
            InitilizeAnalyzer();
        }

        private void btnAddRepetition_Click(object sender, EventArgs e) {
            _analyzer.AddDisfluency(DisfluencyTypes.Repetition);
        }

        private void btnAddBlock_Click(object sender, EventArgs e) {
            _analyzer.AddDisfluency(DisfluencyTypes.Block);
        }

        private void btnAddProlongation_Click(object sender, EventArgs e) {
            _analyzer.AddDisfluency(DisfluencyTypes.Prolongation);
        }

        private void btnAddRepetitionBlock_Click(object sender, EventArgs e) {
            _analyzer.AddDisfluency(DisfluencyTypes.Repetition | DisfluencyTypes.Block);
        }

        private void btnRepetitionProlongation_Click(object sender, EventArgs e) {
            _analyzer.AddDisfluency(DisfluencyTypes.Repetition | DisfluencyTypes.Prolongation);
        }

        private void btnAddBlockProlongation_Click(object sender, EventArgs e) {
            _analyzer.AddDisfluency(DisfluencyTypes.Block | DisfluencyTypes.Prolongation);
        }

        private void btnAddRepetitionBlockProlongation_Click(object sender, EventArgs e) {
            _analyzer.AddDisfluency(DisfluencyTypes.Repetition | DisfluencyTypes.Block | DisfluencyTypes.Prolongation);
        }

        private void btnCorrectRepetitions_Click(object sender, EventArgs e) {
            _analyzer.SubstractDisfluency(DisfluencyTypes.Repetition);
        }

        private void btnCorrectBlocks_Click(object sender, EventArgs e) {
            _analyzer.SubstractDisfluency(DisfluencyTypes.Block);
        }

        private void btnCorrectProlongations_Click(object sender, EventArgs e) {
            _analyzer.SubstractDisfluency(DisfluencyTypes.Prolongation);
        }

        private void btnCorrectSyllables_Click(object sender, EventArgs e) {
            _analyzer.SubstractSyllable();
        }

        /// <summary>
        /// Any mouse button starts the timer, not only the left one.
        /// </summary>
        private void btnDisfluency_MouseDown(object sender, MouseEventArgs e) {
            _disfluencyStartTime = DateTime.Now;
        }

        /// <summary>
        /// The recorded duration is wall-clock time between press and release. For example, a press
        /// at 10.0 s and a release at 12.4 s records 2.4 s.
        /// </summary>
        private void btnDisfluency_MouseUp(object sender, MouseEventArgs e) {
            _analyzer.AddDisfluencyTime(DateTime.Now - _disfluencyStartTime);
        }

        private void btnCorrectDisfluences_Click(object sender, EventArgs e) {
            // Passes no type, unlike the per-type corrections. It is wired to the "-1" button
            // beside the overall sum.
            _analyzer.SubstractDisfluency();
        }

        private void btnAbout_Click(object sender, EventArgs e) {
            AboutForm form = new AboutForm();
            form.ShowDialog();
        }


        private void cbxAlwaysOnTop_CheckedChanged(object sender, EventArgs e) {
            // The check box state directly sets the form's TopMost property, keeping the window
            // above others while checked.
            TopMost = (sender as CheckBox).Checked;
        }

        private void DisfluencyAnalyzerForm_FormClosing(object sender, FormClosingEventArgs e) {
            // Asks the user to confirm closing. Answering No cancels the close, so the window and
            // its unsaved counts stay open.
            e.Cancel = MessageBox.Show("Czy masz pewność, że chcesz zamknąć aplikację?", "Licznik niepłynności", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                == DialogResult.No;
        }

        private void btnSaveRaportToClipboard_Click(object sender, EventArgs e) {
            ReportProvider provider = new ReportProvider(_analyzer);
            var data = new DataObject();
            provider.GenerateTextReport();
            data.SetText(provider.GenerateTextReport(), TextDataFormat.UnicodeText);
            // With copy set to true, the text stays on the clipboard after the application exits.
            Clipboard.SetDataObject(data, copy: true);
        }

        private void btnSaveRaportToFile_Click(object sender, EventArgs e) {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            dialog.Filter = "Pliki tekstowe (*.txt) |*.txt|Wszystkie pliki (*.*)|*.*";
            // Filter indexes start at 1, so 2 preselects the all-files pattern rather than *.txt.
            dialog.FilterIndex = 2;
            dialog.RestoreDirectory = true;

            // The folder saved after the last successful save takes precedence. The Personal
            // folder is used only while no folder has been stored yet.
            if(string.IsNullOrEmpty(Properties.Settings.Default.DefaultSavePath))
                dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            else
                dialog.InitialDirectory = Properties.Settings.Default.DefaultSavePath;


            if (dialog.ShowDialog() == DialogResult.OK) {
                // FileMode.Create overwrites an existing file at the chosen path. The nested using
                // blocks flush and close the writer before the stream is closed.
                using (var stream = System.IO.File.Open(dialog.FileName, System.IO.FileMode.Create)) {
                    using( var writer = new System.IO.StreamWriter(stream)) {
                        ReportProvider provider = new ReportProvider(_analyzer);
                        writer.Write(provider.GenerateTextReport());
                    }
                }
                // The settings are stored only after the report is written, so a cancelled dialog
                // or a failed write leaves the remembered folder unchanged. Save persists the
                // setting for later runs.
                Properties.Settings.Default.DefaultSavePath = System.IO.Path.GetDirectoryName(dialog.FileName);
                Properties.Settings.Default.Save();
            }
        }

        private void tbxRepetitions_Leave(object sender, EventArgs e) {

        }

        private void btnCorrectRepetitionsInMultiSyllableWords_Click(object sender, EventArgs e) {
            _analyzer.SubstractDisfluency(DisfluencyTypes.RepetitionInMultiSyllable);
        }

        private void btnCorrectInclusions_Click(object sender, EventArgs e) {
            _analyzer.SubstractDisfluency(DisfluencyTypes.Inclusion);
        }


        private void btnCorrectEmbolofrazje_Click(object sender, EventArgs e) {
            _analyzer.SubstractDisfluency(DisfluencyTypes.Embolofrazja);
        }

        private void btnCorrectCorrections_Click(object sender, EventArgs e) {
            _analyzer.SubstractDisfluency(DisfluencyTypes.Correction);
        }


        private void btnAddRepetitionsInMultiSyllableWords_Click(object sender, EventArgs e) {
            _analyzer.AddDisfluency(DisfluencyTypes.RepetitionInMultiSyllable);
        }

        private void btnAddInclusions_Click(object sender, EventArgs e) {
            _analyzer.AddDisfluency(DisfluencyTypes.Inclusion);
        }

        private void btnAddEmbolofrazje_Click(object sender, EventArgs e) {
            _analyzer.AddDisfluency(DisfluencyTypes.Embolofrazja);
        }


        private void btnAddCorrections_Click(object sender, EventArgs e) {
            _analyzer.AddDisfluency(DisfluencyTypes.Correction);
        }


        /// <summary>
        /// Each date change recomputes the age at once, so the bound age label follows the pickers.
        /// </summary>
        private void dtpDOD_ValueChanged(object sender, EventArgs e) {
            _analyzer.DOD = dtpDOD.Value;
            UpdateAge();
        }

        /// <summary>
        /// Computes age as whole years, then whole months past the last birthday, by stepping
        /// forward while DOB plus the next step does not pass DOD. Example: born on the 15th,
        /// examined on the 20th five years and two months later. The year loop stops at 5 and the
        /// month loop stops at 2, giving 5 years 2 months. If DOB is not before DOD, both results
        /// stay 0. Both picker values include a time
        /// of day, which can tip a comparison on the boundary day.
        /// </summary>
        private void UpdateAge() {
            
                int yr = 0;
                while (dtpDOB.Value.AddYears(yr + 1) <= dtpDOD.Value) { yr++; }
                DateTime dttest = dtpDOB.Value.AddYears(yr);
                int mo = 0;
                while (dttest.AddMonths(mo + 1) <= dtpDOD.Value) { mo++; }

                // lblAge shows the analyzer's Age property, bound in InitilizeAnalyzer, and these
                // two parts are written for it.
                _analyzer.AgeYears = yr;
                _analyzer.AgeMonths = mo;
        }

        private void dtpDOB_ValueChanged(object sender, EventArgs e) {
            _analyzer.DOB = dtpDOB.Value;
            UpdateAge();
        }
        #endregion

        /// <summary>
        /// The base call runs even when disposing is false, while the container is disposed only on
        /// the disposing path.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the five tab pages (report, syllables, stuttering episodes, normal disfluencies,
        /// durations) and attaches the event handlers. Each button reaches the Analyzer only
        /// through a handler hooked up here. Layout is suspended while children are added and
        /// resumed at the end, so positions are computed once.
        /// </summary>
        private void InitializeComponent() {
            this.tabControl1 = new TabControl();
            this.tpAnalysis = new TabPage();
            this.lblAge = new Label();
            this.dtpDOD = new DateTimePicker();
            this.dtpDOB = new DateTimePicker();
            this.label26 = new Label();
            this.label25 = new Label();
            this.label24 = new Label();
            this.lblTotalRepetitionsInMultiSyllable = new Label();
            this.label29 = new Label();
            this.lblTotalEmbolofrazje = new Label();
            this.lblTotalCorrections = new Label();
            this.label34 = new Label();
            this.label35 = new Label();
            this.lblAvgDisfluencyDuration = new Label();
            this.label19 = new Label();
            this.btnSaveRaportToFile = new Button();
            this.btnSaveRaportToClipboard = new Button();
            this.cbxAlwaysOnTop = new CheckBox();
            this.btnAbout = new Button();
            this.lblDisfluencyDuration3 = new Label();
            this.lblDisfluencyDuration2 = new Label();
            this.lblDisfluencyDuration1 = new Label();
            this.label16 = new Label();
            this.label15 = new Label();
            this.label14 = new Label();
            this.lblRepetitionsPct = new Label();
            this.lblProlongationPct = new Label();
            this.lblBlockPct = new Label();
            this.lblDisfluenciesPct = new Label();
            this.lblCorrectSyllablesPct = new Label();
            this.lblTotalDisfluences = new Label();
            this.lblTotalCorrectSyllables = new Label();
            this.label10 = new Label();
            this.label9 = new Label();
            this.lblTotalRepetitions = new Label();
            this.lblTotalProlongations = new Label();
            this.lblTotalBlocks = new Label();
            this.label8 = new Label();
            this.label7 = new Label();
            this.label6 = new Label();
            this.lblTotalSyllables = new Label();
            this.label2 = new Label();
            this.btnResetCounters = new Button();
            this.tpSyllableCount = new TabPage();
            this.tbxSyllableCounter = new TextBox();
            this.btnCorrectSyllables = new Button();
            this.label1 = new Label();
            this.btnAddSyllable = new Button();
            this.tpDisfluencyCount = new TabPage();
            this.lblDisfluences = new Label();
            this.tbxBlocks = new TextBox();
            this.tbxProlongations = new TextBox();
            this.tbxRepetitions = new TextBox();
            this.btnCorrectDisfluences = new Button();
            this.btnCorrectProlongations = new Button();
            this.btnCorrectBlocks = new Button();
            this.btnCorrectRepetitions = new Button();
            this.label17 = new Label();
            this.label5 = new Label();
            this.label4 = new Label();
            this.label3 = new Label();
            this.btnAddProlongation = new Button();
            this.btnAddBlock = new Button();
            this.btnAddRepetition = new Button();
            this.tpNormalDisfluences = new TabPage();
            this.btnAddEmbolofrazje = new Button();
            this.btnAddRepetitionsInMultiSyllableWords = new Button();
            this.tbxCorrections = new TextBox();
            this.label18 = new Label();
            this.tbxEmbolofrazje = new TextBox();
            this.tbxRepetitionsInMultiSyllableWords = new TextBox();
            this.btnCorrectCorrections = new Button();
            this.btnCorrectEmbolofrazje = new Button();
            this.btnCorrectRepetitionsInMultiSyllableWords = new Button();
            this.label20 = new Label();
            this.label22 = new Label();
            this.label23 = new Label();
            this.btnAddCorrections = new Button();
            this.tpDisfluencyTimes = new TabPage();
            this.btnDisfluency = new Button();
            this.lblDisfluencyTime3 = new Label();
            this.lblDisfluencyTime2 = new Label();
            this.lblDisfluencyTime1 = new Label();
            this.label13 = new Label();
            this.label12 = new Label();
            this.label11 = new Label();
            this.tabControl1.SuspendLayout();
            this.tpAnalysis.SuspendLayout();
            this.tpSyllableCount.SuspendLayout();
            this.tpDisfluencyCount.SuspendLayout();
            this.tpNormalDisfluences.SuspendLayout();
            this.tpDisfluencyTimes.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tpAnalysis);
            this.tabControl1.Controls.Add(this.tpSyllableCount);
            this.tabControl1.Controls.Add(this.tpDisfluencyCount);
            this.tabControl1.Controls.Add(this.tpNormalDisfluences);
            this.tabControl1.Controls.Add(this.tpDisfluencyTimes);
            this.tabControl1.Location = new Point(13, 13);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(466, 413);
            this.tabControl1.TabIndex = 0;
            // 
            // tpAnalysis
            // 
            this.tpAnalysis.Controls.Add(this.lblAge);
            this.tpAnalysis.Controls.Add(this.dtpDOD);
            this.tpAnalysis.Controls.Add(this.dtpDOB);
            this.tpAnalysis.Controls.Add(this.label26);
            this.tpAnalysis.Controls.Add(this.label25);
            this.tpAnalysis.Controls.Add(this.label24);
            this.tpAnalysis.Controls.Add(this.lblTotalRepetitionsInMultiSyllable);
            this.tpAnalysis.Controls.Add(this.label29);
            this.tpAnalysis.Controls.Add(this.lblTotalEmbolofrazje);
            this.tpAnalysis.Controls.Add(this.lblTotalCorrections);
            this.tpAnalysis.Controls.Add(this.label34);
            this.tpAnalysis.Controls.Add(this.label35);
            this.tpAnalysis.Controls.Add(this.lblAvgDisfluencyDuration);
            this.tpAnalysis.Controls.Add(this.label19);
            this.tpAnalysis.Controls.Add(this.btnSaveRaportToFile);
            this.tpAnalysis.Controls.Add(this.btnSaveRaportToClipboard);
            this.tpAnalysis.Controls.Add(this.cbxAlwaysOnTop);
            this.tpAnalysis.Controls.Add(this.btnAbout);
            this.tpAnalysis.Controls.Add(this.lblDisfluencyDuration3);
            this.tpAnalysis.Controls.Add(this.lblDisfluencyDuration2);
            this.tpAnalysis.Controls.Add(this.lblDisfluencyDuration1);
            this.tpAnalysis.Controls.Add(this.label16);
            this.tpAnalysis.Controls.Add(this.label15);
            this.tpAnalysis.Controls.Add(this.label14);
            this.tpAnalysis.Controls.Add(this.lblRepetitionsPct);
            this.tpAnalysis.Controls.Add(this.lblProlongationPct);
            this.tpAnalysis.Controls.Add(this.lblBlockPct);
            this.tpAnalysis.Controls.Add(this.lblDisfluenciesPct);
            this.tpAnalysis.Controls.Add(this.lblCorrectSyllablesPct);
            this.tpAnalysis.Controls.Add(this.lblTotalDisfluences);
            this.tpAnalysis.Controls.Add(this.lblTotalCorrectSyllables);
            this.tpAnalysis.Controls.Add(this.label10);
            this.tpAnalysis.Controls.Add(this.label9);
            this.tpAnalysis.Controls.Add(this.lblTotalRepetitions);
            this.tpAnalysis.Controls.Add(this.lblTotalProlongations);
            this.tpAnalysis.Controls.Add(this.lblTotalBlocks);
            this.tpAnalysis.Controls.Add(this.label8);
            this.tpAnalysis.Controls.Add(this.label7);
            this.tpAnalysis.Controls.Add(this.label6);
            this.tpAnalysis.Controls.Add(this.lblTotalSyllables);
            this.tpAnalysis.Controls.Add(this.label2);
            this.tpAnalysis.Controls.Add(this.btnResetCounters);
            this.tpAnalysis.Location = new Point(4, 22);
            this.tpAnalysis.Name = "tpAnalysis";
            this.tpAnalysis.Padding = new Padding(3);
            this.tpAnalysis.Size = new Size(458, 387);
            this.tpAnalysis.TabIndex = 1;
            this.tpAnalysis.Text = "Raport";
            this.tpAnalysis.UseVisualStyleBackColor = true;
            // 
            // lblAge
            // 
            this.lblAge.AutoSize = true;
            this.lblAge.Location = new Point(369, 217);
            this.lblAge.Name = "lblAge";
            this.lblAge.Size = new Size(41, 13);
            this.lblAge.TabIndex = 41;
            this.lblAge.Text = "label27";
            // 
            // dtpDOD
            // 
            this.dtpDOD.Location = new Point(251, 193);
            this.dtpDOD.Name = "dtpDOD";
            this.dtpDOD.Size = new Size(156, 20);
            this.dtpDOD.TabIndex = 40;
            this.dtpDOD.ValueChanged += new EventHandler(this.dtpDOD_ValueChanged);
            // 
            // dtpDOB
            // 
            this.dtpDOB.Location = new Point(251, 154);
            this.dtpDOB.Name = "dtpDOB";
            this.dtpDOB.Size = new Size(156, 20);
            this.dtpDOB.TabIndex = 39;
            this.dtpDOB.ValueChanged += new EventHandler(this.dtpDOB_ValueChanged);
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new Point(248, 217);
            this.label26.Name = "label26";
            this.label26.Size = new Size(35, 13);
            this.label26.TabIndex = 38;
            this.label26.Text = "Wiek:";
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new Point(248, 177);
            this.label25.Name = "label25";
            this.label25.Size = new Size(74, 13);
            this.label25.TabIndex = 37;
            this.label25.Text = "Data badania:";
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new Point(248, 137);
            this.label24.Name = "label24";
            this.label24.Size = new Size(82, 13);
            this.label24.TabIndex = 36;
            this.label24.Text = "Data urodzenia:";
            // 
            // lblTotalRepetitionsInMultiSyllable
            // 
            this.lblTotalRepetitionsInMultiSyllable.AutoSize = true;
            this.lblTotalRepetitionsInMultiSyllable.Location = new Point(366, 45);
            this.lblTotalRepetitionsInMultiSyllable.Name = "lblTotalRepetitionsInMultiSyllable";
            this.lblTotalRepetitionsInMultiSyllable.Size = new Size(41, 13);
            this.lblTotalRepetitionsInMultiSyllable.TabIndex = 35;
            this.lblTotalRepetitionsInMultiSyllable.Text = "label11";
            // 
            // label29
            // 
            this.label29.Location = new Point(248, 45);
            this.label29.Name = "label29";
            this.label29.Size = new Size(128, 30);
            this.label29.TabIndex = 34;
            this.label29.Text = "Powtórzeń w wyrazach wielosylabowych/fraz:";
            // 
            // lblTotalEmbolofrazje
            // 
            this.lblTotalEmbolofrazje.AutoSize = true;
            this.lblTotalEmbolofrazje.Location = new Point(366, 76);
            this.lblTotalEmbolofrazje.Name = "lblTotalEmbolofrazje";
            this.lblTotalEmbolofrazje.Size = new Size(35, 13);
            this.lblTotalEmbolofrazje.TabIndex = 32;
            this.lblTotalEmbolofrazje.Text = "label9";
            // 
            // lblTotalCorrections
            // 
            this.lblTotalCorrections.AutoSize = true;
            this.lblTotalCorrections.Location = new Point(366, 93);
            this.lblTotalCorrections.Name = "lblTotalCorrections";
            this.lblTotalCorrections.Size = new Size(35, 13);
            this.lblTotalCorrections.TabIndex = 31;
            this.lblTotalCorrections.Text = "label9";
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.Location = new Point(248, 76);
            this.label34.Name = "label34";
            this.label34.Size = new Size(72, 13);
            this.label34.TabIndex = 29;
            this.label34.Text = "Wypełniaczy:";
            // 
            // label35
            // 
            this.label35.AutoSize = true;
            this.label35.Location = new Point(248, 93);
            this.label35.Name = "label35";
            this.label35.Size = new Size(58, 13);
            this.label35.TabIndex = 28;
            this.label35.Text = "Poprawek:";
            // 
            // lblAvgDisfluencyDuration
            // 
            this.lblAvgDisfluencyDuration.AutoSize = true;
            this.lblAvgDisfluencyDuration.Location = new Point(173, 217);
            this.lblAvgDisfluencyDuration.Name = "lblAvgDisfluencyDuration";
            this.lblAvgDisfluencyDuration.Size = new Size(41, 13);
            this.lblAvgDisfluencyDuration.TabIndex = 27;
            this.lblAvgDisfluencyDuration.Text = "label17";
            // 
            // label19
            // 
            this.label19.Location = new Point(7, 204);
            this.label19.Name = "label19";
            this.label19.Size = new Size(172, 37);
            this.label19.TabIndex = 26;
            this.label19.Text = "Średni czas trwania trzech najdłuższych epizodów jąkania [s]:";
            // 
            // btnSaveRaportToFile
            // 
            this.btnSaveRaportToFile.Location = new Point(10, 329);
            this.btnSaveRaportToFile.Name = "btnSaveRaportToFile";
            this.btnSaveRaportToFile.Size = new Size(226, 23);
            this.btnSaveRaportToFile.TabIndex = 25;
            this.btnSaveRaportToFile.Text = "Zapisz raport do pliku";
            this.btnSaveRaportToFile.UseVisualStyleBackColor = true;
            this.btnSaveRaportToFile.Click += new EventHandler(this.btnSaveRaportToFile_Click);
            // 
            // btnSaveRaportToClipboard
            // 
            this.btnSaveRaportToClipboard.Location = new Point(10, 300);
            this.btnSaveRaportToClipboard.Name = "btnSaveRaportToClipboard";
            this.btnSaveRaportToClipboard.Size = new Size(226, 23);
            this.btnSaveRaportToClipboard.TabIndex = 24;
            this.btnSaveRaportToClipboard.Text = "Kopiuj dane";
            this.btnSaveRaportToClipboard.UseVisualStyleBackColor = true;
            this.btnSaveRaportToClipboard.Click += new EventHandler(this.btnSaveRaportToClipboard_Click);
            // 
            // cbxAlwaysOnTop
            // 
            this.cbxAlwaysOnTop.AutoSize = true;
            this.cbxAlwaysOnTop.Location = new Point(12, 280);
            this.cbxAlwaysOnTop.Name = "cbxAlwaysOnTop";
            this.cbxAlwaysOnTop.Size = new Size(123, 17);
            this.cbxAlwaysOnTop.TabIndex = 23;
            this.cbxAlwaysOnTop.Text = "Zawsze na wierzchu";
            this.cbxAlwaysOnTop.UseVisualStyleBackColor = true;
            this.cbxAlwaysOnTop.CheckedChanged += new EventHandler(this.cbxAlwaysOnTop_CheckedChanged);
            // 
            // btnAbout
            // 
            this.btnAbout.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnAbout.Location = new Point(377, 358);
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.Size = new Size(75, 23);
            this.btnAbout.TabIndex = 22;
            this.btnAbout.Text = "O programie";
            this.btnAbout.UseVisualStyleBackColor = true;
            this.btnAbout.Click += new EventHandler(this.btnAbout_Click);
            // 
            // lblDisfluencyDuration3
            // 
            this.lblDisfluencyDuration3.AutoSize = true;
            this.lblDisfluencyDuration3.Location = new Point(172, 172);
            this.lblDisfluencyDuration3.Name = "lblDisfluencyDuration3";
            this.lblDisfluencyDuration3.Size = new Size(41, 13);
            this.lblDisfluencyDuration3.TabIndex = 21;
            this.lblDisfluencyDuration3.Text = "label17";
            // 
            // lblDisfluencyDuration2
            // 
            this.lblDisfluencyDuration2.AutoSize = true;
            this.lblDisfluencyDuration2.Location = new Point(172, 154);
            this.lblDisfluencyDuration2.Name = "lblDisfluencyDuration2";
            this.lblDisfluencyDuration2.Size = new Size(41, 13);
            this.lblDisfluencyDuration2.TabIndex = 21;
            this.lblDisfluencyDuration2.Text = "label17";
            // 
            // lblDisfluencyDuration1
            // 
            this.lblDisfluencyDuration1.AutoSize = true;
            this.lblDisfluencyDuration1.Location = new Point(172, 135);
            this.lblDisfluencyDuration1.Name = "lblDisfluencyDuration1";
            this.lblDisfluencyDuration1.Size = new Size(41, 13);
            this.lblDisfluencyDuration1.TabIndex = 21;
            this.lblDisfluencyDuration1.Text = "label17";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new Point(7, 154);
            this.label16.Name = "label16";
            this.label16.Size = new Size(167, 13);
            this.label16.TabIndex = 20;
            this.label16.Text = "Czas trwania epizodu jąkania2 [s]:";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new Point(7, 172);
            this.label15.Name = "label15";
            this.label15.Size = new Size(167, 13);
            this.label15.TabIndex = 19;
            this.label15.Text = "Czas trwania epizodu jąkania3 [s]:";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new Point(7, 136);
            this.label14.Name = "label14";
            this.label14.Size = new Size(167, 13);
            this.label14.TabIndex = 18;
            this.label14.Text = "Czas trwania epizodu jąkania1 [s]:";
            // 
            // lblRepetitionsPct
            // 
            this.lblRepetitionsPct.AutoSize = true;
            this.lblRepetitionsPct.Location = new Point(180, 75);
            this.lblRepetitionsPct.Name = "lblRepetitionsPct";
            this.lblRepetitionsPct.Size = new Size(41, 13);
            this.lblRepetitionsPct.TabIndex = 17;
            this.lblRepetitionsPct.Text = "label13";
            // 
            // lblProlongationPct
            // 
            this.lblProlongationPct.AutoSize = true;
            this.lblProlongationPct.Location = new Point(180, 92);
            this.lblProlongationPct.Name = "lblProlongationPct";
            this.lblProlongationPct.Size = new Size(41, 13);
            this.lblProlongationPct.TabIndex = 16;
            this.lblProlongationPct.Text = "label12";
            // 
            // lblBlockPct
            // 
            this.lblBlockPct.AutoSize = true;
            this.lblBlockPct.Location = new Point(180, 109);
            this.lblBlockPct.Name = "lblBlockPct";
            this.lblBlockPct.Size = new Size(41, 13);
            this.lblBlockPct.TabIndex = 15;
            this.lblBlockPct.Text = "label11";
            // 
            // lblDisfluenciesPct
            // 
            this.lblDisfluenciesPct.AutoSize = true;
            this.lblDisfluenciesPct.Location = new Point(180, 50);
            this.lblDisfluenciesPct.Name = "lblDisfluenciesPct";
            this.lblDisfluenciesPct.Size = new Size(41, 13);
            this.lblDisfluenciesPct.TabIndex = 14;
            this.lblDisfluenciesPct.Text = "label11";
            // 
            // lblCorrectSyllablesPct
            // 
            this.lblCorrectSyllablesPct.AutoSize = true;
            this.lblCorrectSyllablesPct.Location = new Point(180, 33);
            this.lblCorrectSyllablesPct.Name = "lblCorrectSyllablesPct";
            this.lblCorrectSyllablesPct.Size = new Size(41, 13);
            this.lblCorrectSyllablesPct.TabIndex = 13;
            this.lblCorrectSyllablesPct.Text = "label11";
            // 
            // lblTotalDisfluences
            // 
            this.lblTotalDisfluences.AutoSize = true;
            this.lblTotalDisfluences.Location = new Point(125, 50);
            this.lblTotalDisfluences.Name = "lblTotalDisfluences";
            this.lblTotalDisfluences.Size = new Size(41, 13);
            this.lblTotalDisfluences.TabIndex = 12;
            this.lblTotalDisfluences.Text = "label11";
            // 
            // lblTotalCorrectSyllables
            // 
            this.lblTotalCorrectSyllables.AutoSize = true;
            this.lblTotalCorrectSyllables.Location = new Point(125, 33);
            this.lblTotalCorrectSyllables.Name = "lblTotalCorrectSyllables";
            this.lblTotalCorrectSyllables.Size = new Size(41, 13);
            this.lblTotalCorrectSyllables.TabIndex = 11;
            this.lblTotalCorrectSyllables.Text = "label11";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new Point(7, 50);
            this.label10.Name = "label10";
            this.label10.Size = new Size(84, 13);
            this.label10.TabIndex = 10;
            this.label10.Text = "Epizody jąkania:";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new Point(7, 33);
            this.label9.Name = "label9";
            this.label9.Size = new Size(69, 13);
            this.label9.TabIndex = 9;
            this.label9.Text = "Poprawnych:";
            // 
            // lblTotalRepetitions
            // 
            this.lblTotalRepetitions.AutoSize = true;
            this.lblTotalRepetitions.Location = new Point(125, 75);
            this.lblTotalRepetitions.Name = "lblTotalRepetitions";
            this.lblTotalRepetitions.Size = new Size(35, 13);
            this.lblTotalRepetitions.TabIndex = 8;
            this.lblTotalRepetitions.Text = "label9";
            // 
            // lblTotalProlongations
            // 
            this.lblTotalProlongations.AutoSize = true;
            this.lblTotalProlongations.Location = new Point(125, 92);
            this.lblTotalProlongations.Name = "lblTotalProlongations";
            this.lblTotalProlongations.Size = new Size(35, 13);
            this.lblTotalProlongations.TabIndex = 7;
            this.lblTotalProlongations.Text = "label9";
            // 
            // lblTotalBlocks
            // 
            this.lblTotalBlocks.AutoSize = true;
            this.lblTotalBlocks.Location = new Point(125, 109);
            this.lblTotalBlocks.Name = "lblTotalBlocks";
            this.lblTotalBlocks.Size = new Size(35, 13);
            this.lblTotalBlocks.TabIndex = 6;
            this.lblTotalBlocks.Text = "label9";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(7, 75);
            this.label8.Name = "label8";
            this.label8.Size = new Size(68, 13);
            this.label8.TabIndex = 5;
            this.label8.Text = "Powtórzenia:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(7, 92);
            this.label7.Name = "label7";
            this.label7.Size = new Size(66, 13);
            this.label7.TabIndex = 4;
            this.label7.Text = "Prolongacje:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(7, 109);
            this.label6.Name = "label6";
            this.label6.Size = new Size(48, 13);
            this.label6.TabIndex = 3;
            this.label6.Text = "Blokady:";
            // 
            // lblTotalSyllables
            // 
            this.lblTotalSyllables.AutoSize = true;
            this.lblTotalSyllables.Location = new Point(125, 11);
            this.lblTotalSyllables.Name = "lblTotalSyllables";
            this.lblTotalSyllables.Size = new Size(35, 13);
            this.lblTotalSyllables.TabIndex = 2;
            this.lblTotalSyllables.Text = "label3";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(7, 11);
            this.label2.Name = "label2";
            this.label2.Size = new Size(91, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Wszystkich sylab:";
            // 
            // btnResetCounters
            // 
            this.btnResetCounters.Location = new Point(10, 358);
            this.btnResetCounters.Name = "btnResetCounters";
            this.btnResetCounters.Size = new Size(226, 23);
            this.btnResetCounters.TabIndex = 0;
            this.btnResetCounters.Text = "Zerowanie liczników";
            this.btnResetCounters.UseVisualStyleBackColor = true;
            this.btnResetCounters.Click += new EventHandler(this.btnResetCounters_Click);
            // 
            // tpSyllableCount
            // 
            this.tpSyllableCount.Controls.Add(this.tbxSyllableCounter);
            this.tpSyllableCount.Controls.Add(this.btnCorrectSyllables);
            this.tpSyllableCount.Controls.Add(this.label1);
            this.tpSyllableCount.Controls.Add(this.btnAddSyllable);
            this.tpSyllableCount.Location = new Point(4, 22);
            this.tpSyllableCount.Name = "tpSyllableCount";
            this.tpSyllableCount.Padding = new Padding(3);
            this.tpSyllableCount.Size = new Size(441, 387);
            this.tpSyllableCount.TabIndex = 0;
            this.tpSyllableCount.Text = "Liczenie sylab";
            this.tpSyllableCount.UseVisualStyleBackColor = true;
            // 
            // tbxSyllableCounter
            // 
            this.tbxSyllableCounter.Location = new Point(130, 13);
            this.tbxSyllableCounter.Name = "tbxSyllableCounter";
            this.tbxSyllableCounter.Size = new Size(37, 20);
            this.tbxSyllableCounter.TabIndex = 13;
            // 
            // btnCorrectSyllables
            // 
            this.btnCorrectSyllables.Location = new Point(173, 13);
            this.btnCorrectSyllables.Name = "btnCorrectSyllables";
            this.btnCorrectSyllables.Size = new Size(26, 18);
            this.btnCorrectSyllables.TabIndex = 12;
            this.btnCorrectSyllables.Text = "-1";
            this.btnCorrectSyllables.TextAlign = ContentAlignment.TopCenter;
            this.btnCorrectSyllables.UseVisualStyleBackColor = true;
            this.btnCorrectSyllables.Click += new EventHandler(this.btnCorrectSyllables_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(11, 17);
            this.label1.Name = "label1";
            this.label1.Size = new Size(122, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Liczba wszystkich sylab:";
            // 
            // btnAddSyllable
            // 
            this.btnAddSyllable.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.btnAddSyllable.BackColor = Color.Silver;
            this.btnAddSyllable.Font = new Font("Microsoft Sans Serif", 11F, FontStyle.Regular, GraphicsUnit.Point, 238);
            this.btnAddSyllable.Location = new Point(6, 47);
            this.btnAddSyllable.Name = "btnAddSyllable";
            this.btnAddSyllable.Size = new Size(429, 334);
            this.btnAddSyllable.TabIndex = 0;
            this.btnAddSyllable.Text = "Dodaj sylabę";
            this.btnAddSyllable.UseVisualStyleBackColor = false;
            this.btnAddSyllable.Click += new EventHandler(this.btnAddSyllable_Click);
            // 
            // tpDisfluencyCount
            // 
            this.tpDisfluencyCount.Controls.Add(this.lblDisfluences);
            this.tpDisfluencyCount.Controls.Add(this.tbxBlocks);
            this.tpDisfluencyCount.Controls.Add(this.tbxProlongations);
            this.tpDisfluencyCount.Controls.Add(this.tbxRepetitions);
            this.tpDisfluencyCount.Controls.Add(this.btnCorrectDisfluences);
            this.tpDisfluencyCount.Controls.Add(this.btnCorrectProlongations);
            this.tpDisfluencyCount.Controls.Add(this.btnCorrectBlocks);
            this.tpDisfluencyCount.Controls.Add(this.btnCorrectRepetitions);
            this.tpDisfluencyCount.Controls.Add(this.label17);
            this.tpDisfluencyCount.Controls.Add(this.label5);
            this.tpDisfluencyCount.Controls.Add(this.label4);
            this.tpDisfluencyCount.Controls.Add(this.label3);
            this.tpDisfluencyCount.Controls.Add(this.btnAddProlongation);
            this.tpDisfluencyCount.Controls.Add(this.btnAddBlock);
            this.tpDisfluencyCount.Controls.Add(this.btnAddRepetition);
            this.tpDisfluencyCount.Location = new Point(4, 22);
            this.tpDisfluencyCount.Name = "tpDisfluencyCount";
            this.tpDisfluencyCount.Padding = new Padding(3);
            this.tpDisfluencyCount.Size = new Size(441, 387);
            this.tpDisfluencyCount.TabIndex = 2;
            this.tpDisfluencyCount.Text = "Epizody jąkania";
            this.tpDisfluencyCount.UseVisualStyleBackColor = true;
            // 
            // lblDisfluences
            // 
            this.lblDisfluences.AutoSize = true;
            this.lblDisfluences.Location = new Point(85, 84);
            this.lblDisfluences.Name = "lblDisfluences";
            this.lblDisfluences.Size = new Size(0, 13);
            this.lblDisfluences.TabIndex = 18;
            // 
            // tbxBlocks
            // 
            this.tbxBlocks.Location = new Point(86, 56);
            this.tbxBlocks.Name = "tbxBlocks";
            this.tbxBlocks.Size = new Size(40, 20);
            this.tbxBlocks.TabIndex = 16;
            // 
            // tbxProlongations
            // 
            this.tbxProlongations.Location = new Point(86, 33);
            this.tbxProlongations.Name = "tbxProlongations";
            this.tbxProlongations.Size = new Size(40, 20);
            this.tbxProlongations.TabIndex = 15;
            // 
            // tbxRepetitions
            // 
            this.tbxRepetitions.Location = new Point(86, 9);
            this.tbxRepetitions.Name = "tbxRepetitions";
            this.tbxRepetitions.Size = new Size(40, 20);
            this.tbxRepetitions.TabIndex = 14;
            this.tbxRepetitions.Leave += new EventHandler(this.tbxRepetitions_Leave);
            // 
            // btnCorrectDisfluences
            // 
            this.btnCorrectDisfluences.Location = new Point(130, 80);
            this.btnCorrectDisfluences.Name = "btnCorrectDisfluences";
            this.btnCorrectDisfluences.Size = new Size(30, 18);
            this.btnCorrectDisfluences.TabIndex = 13;
            this.btnCorrectDisfluences.Text = "-1";
            this.btnCorrectDisfluences.TextAlign = ContentAlignment.TopCenter;
            this.btnCorrectDisfluences.UseVisualStyleBackColor = true;
            this.btnCorrectDisfluences.Click += new EventHandler(this.btnCorrectDisfluences_Click);
            // 
            // btnCorrectProlongations
            // 
            this.btnCorrectProlongations.Location = new Point(130, 34);
            this.btnCorrectProlongations.Name = "btnCorrectProlongations";
            this.btnCorrectProlongations.Size = new Size(30, 18);
            this.btnCorrectProlongations.TabIndex = 13;
            this.btnCorrectProlongations.Text = "-1";
            this.btnCorrectProlongations.TextAlign = ContentAlignment.TopCenter;
            this.btnCorrectProlongations.UseVisualStyleBackColor = true;
            this.btnCorrectProlongations.Click += new EventHandler(this.btnCorrectProlongations_Click);
            // 
            // btnCorrectBlocks
            // 
            this.btnCorrectBlocks.Location = new Point(130, 57);
            this.btnCorrectBlocks.Name = "btnCorrectBlocks";
            this.btnCorrectBlocks.Size = new Size(30, 18);
            this.btnCorrectBlocks.TabIndex = 12;
            this.btnCorrectBlocks.Text = "-1";
            this.btnCorrectBlocks.TextAlign = ContentAlignment.TopCenter;
            this.btnCorrectBlocks.UseVisualStyleBackColor = true;
            this.btnCorrectBlocks.Click += new EventHandler(this.btnCorrectBlocks_Click);
            // 
            // btnCorrectRepetitions
            // 
            this.btnCorrectRepetitions.Location = new Point(130, 10);
            this.btnCorrectRepetitions.Name = "btnCorrectRepetitions";
            this.btnCorrectRepetitions.Size = new Size(30, 18);
            this.btnCorrectRepetitions.TabIndex = 11;
            this.btnCorrectRepetitions.Text = "-1";
            this.btnCorrectRepetitions.TextAlign = ContentAlignment.TopCenter;
            this.btnCorrectRepetitions.UseVisualStyleBackColor = true;
            this.btnCorrectRepetitions.Click += new EventHandler(this.btnCorrectRepetitions_Click);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new Point(47, 82);
            this.label17.Name = "label17";
            this.label17.Size = new Size(37, 13);
            this.label17.TabIndex = 7;
            this.label17.Text = "Suma:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(19, 36);
            this.label5.Name = "label5";
            this.label5.Size = new Size(66, 13);
            this.label5.TabIndex = 7;
            this.label5.Text = "Prolongacje:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(37, 59);
            this.label4.Name = "label4";
            this.label4.Size = new Size(48, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Blokady:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(17, 12);
            this.label3.Name = "label3";
            this.label3.Size = new Size(68, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Powtórzenia:";
            // 
            // btnAddProlongation
            // 
            this.btnAddProlongation.BackColor = Color.FromArgb(255, 255, 128);
            this.btnAddProlongation.Font = new Font("Microsoft Sans Serif", 11F, FontStyle.Regular, GraphicsUnit.Point, 238);
            this.btnAddProlongation.Location = new Point(6, 229);
            this.btnAddProlongation.Name = "btnAddProlongation";
            this.btnAddProlongation.Size = new Size(429, 73);
            this.btnAddProlongation.TabIndex = 2;
            this.btnAddProlongation.Text = "Prolongacja";
            this.btnAddProlongation.UseVisualStyleBackColor = false;
            this.btnAddProlongation.Click += new EventHandler(this.btnAddProlongation_Click);
            // 
            // btnAddBlock
            // 
            this.btnAddBlock.BackColor = Color.LightCoral;
            this.btnAddBlock.Font = new Font("Microsoft Sans Serif", 11F, FontStyle.Regular, GraphicsUnit.Point, 238);
            this.btnAddBlock.Location = new Point(6, 308);
            this.btnAddBlock.Name = "btnAddBlock";
            this.btnAddBlock.Size = new Size(429, 73);
            this.btnAddBlock.TabIndex = 1;
            this.btnAddBlock.Text = "Blokada";
            this.btnAddBlock.UseVisualStyleBackColor = false;
            this.btnAddBlock.Click += new EventHandler(this.btnAddBlock_Click);
            // 
            // btnAddRepetition
            // 
            this.btnAddRepetition.BackColor = Color.LightGreen;
            this.btnAddRepetition.Font = new Font("Microsoft Sans Serif", 11F, FontStyle.Regular, GraphicsUnit.Point, 238);
            this.btnAddRepetition.Location = new Point(6, 150);
            this.btnAddRepetition.Name = "btnAddRepetition";
            this.btnAddRepetition.Size = new Size(429, 73);
            this.btnAddRepetition.TabIndex = 0;
            this.btnAddRepetition.Text = "Powtórzenie";
            this.btnAddRepetition.UseVisualStyleBackColor = false;
            this.btnAddRepetition.Click += new EventHandler(this.btnAddRepetition_Click);
            // 
            // tpNormalDisfluences
            // 
            this.tpNormalDisfluences.Controls.Add(this.btnAddEmbolofrazje);
            this.tpNormalDisfluences.Controls.Add(this.btnAddRepetitionsInMultiSyllableWords);
            this.tpNormalDisfluences.Controls.Add(this.tbxCorrections);
            this.tpNormalDisfluences.Controls.Add(this.label18);
            this.tpNormalDisfluences.Controls.Add(this.tbxEmbolofrazje);
            this.tpNormalDisfluences.Controls.Add(this.tbxRepetitionsInMultiSyllableWords);
            this.tpNormalDisfluences.Controls.Add(this.btnCorrectCorrections);
            this.tpNormalDisfluences.Controls.Add(this.btnCorrectEmbolofrazje);
            this.tpNormalDisfluences.Controls.Add(this.btnCorrectRepetitionsInMultiSyllableWords);
            this.tpNormalDisfluences.Controls.Add(this.label20);
            this.tpNormalDisfluences.Controls.Add(this.label22);
            this.tpNormalDisfluences.Controls.Add(this.label23);
            this.tpNormalDisfluences.Controls.Add(this.btnAddCorrections);
            this.tpNormalDisfluences.Location = new Point(4, 22);
            this.tpNormalDisfluences.Name = "tpNormalDisfluences";
            this.tpNormalDisfluences.Padding = new Padding(3);
            this.tpNormalDisfluences.Size = new Size(441, 387);
            this.tpNormalDisfluences.TabIndex = 4;
            this.tpNormalDisfluences.Text = "Niepłynności normalne";
            this.tpNormalDisfluences.UseVisualStyleBackColor = true;
            // 
            // btnAddEmbolofrazje
            // 
            this.btnAddEmbolofrazje.BackColor = Color.CornflowerBlue;
            this.btnAddEmbolofrazje.Location = new Point(6, 225);
            this.btnAddEmbolofrazje.Name = "btnAddEmbolofrazje";
            this.btnAddEmbolofrazje.Size = new Size(428, 75);
            this.btnAddEmbolofrazje.TabIndex = 37;
            this.btnAddEmbolofrazje.Text = "Wypełniacz";
            this.btnAddEmbolofrazje.UseVisualStyleBackColor = false;
            this.btnAddEmbolofrazje.Click += new EventHandler(this.btnAddEmbolofrazje_Click);
            // 
            // btnAddRepetitionsInMultiSyllableWords
            // 
            this.btnAddRepetitionsInMultiSyllableWords.BackColor = Color.YellowGreen;
            this.btnAddRepetitionsInMultiSyllableWords.Location = new Point(6, 144);
            this.btnAddRepetitionsInMultiSyllableWords.Name = "btnAddRepetitionsInMultiSyllableWords";
            this.btnAddRepetitionsInMultiSyllableWords.Size = new Size(428, 75);
            this.btnAddRepetitionsInMultiSyllableWords.TabIndex = 35;
            this.btnAddRepetitionsInMultiSyllableWords.Text = "Powtórzenie wyrazu wielosylabowego/frazy";
            this.btnAddRepetitionsInMultiSyllableWords.UseVisualStyleBackColor = false;
            this.btnAddRepetitionsInMultiSyllableWords.Click += new EventHandler(this.btnAddRepetitionsInMultiSyllableWords_Click);
            // 
            // tbxCorrections
            // 
            this.tbxCorrections.Location = new Point(229, 55);
            this.tbxCorrections.Name = "tbxCorrections";
            this.tbxCorrections.Size = new Size(40, 20);
            this.tbxCorrections.TabIndex = 34;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new Point(85, 82);
            this.label18.Name = "label18";
            this.label18.Size = new Size(0, 13);
            this.label18.TabIndex = 33;
            // 
            // tbxEmbolofrazje
            // 
            this.tbxEmbolofrazje.Location = new Point(229, 32);
            this.tbxEmbolofrazje.Name = "tbxEmbolofrazje";
            this.tbxEmbolofrazje.Size = new Size(40, 20);
            this.tbxEmbolofrazje.TabIndex = 32;
            // 
            // tbxRepetitionsInMultiSyllableWords
            // 
            this.tbxRepetitionsInMultiSyllableWords.Location = new Point(229, 7);
            this.tbxRepetitionsInMultiSyllableWords.Name = "tbxRepetitionsInMultiSyllableWords";
            this.tbxRepetitionsInMultiSyllableWords.Size = new Size(40, 20);
            this.tbxRepetitionsInMultiSyllableWords.TabIndex = 30;
            // 
            // btnCorrectCorrections
            // 
            this.btnCorrectCorrections.Location = new Point(273, 55);
            this.btnCorrectCorrections.Name = "btnCorrectCorrections";
            this.btnCorrectCorrections.Size = new Size(30, 18);
            this.btnCorrectCorrections.TabIndex = 28;
            this.btnCorrectCorrections.Text = "-1";
            this.btnCorrectCorrections.TextAlign = ContentAlignment.TopCenter;
            this.btnCorrectCorrections.UseVisualStyleBackColor = true;
            this.btnCorrectCorrections.Click += new EventHandler(this.btnCorrectCorrections_Click);
            // 
            // btnCorrectEmbolofrazje
            // 
            this.btnCorrectEmbolofrazje.Location = new Point(273, 32);
            this.btnCorrectEmbolofrazje.Name = "btnCorrectEmbolofrazje";
            this.btnCorrectEmbolofrazje.Size = new Size(30, 18);
            this.btnCorrectEmbolofrazje.TabIndex = 27;
            this.btnCorrectEmbolofrazje.Text = "-1";
            this.btnCorrectEmbolofrazje.TextAlign = ContentAlignment.TopCenter;
            this.btnCorrectEmbolofrazje.UseVisualStyleBackColor = true;
            this.btnCorrectEmbolofrazje.Click += new EventHandler(this.btnCorrectEmbolofrazje_Click);
            // 
            // btnCorrectRepetitionsInMultiSyllableWords
            // 
            this.btnCorrectRepetitionsInMultiSyllableWords.Location = new Point(273, 7);
            this.btnCorrectRepetitionsInMultiSyllableWords.Name = "btnCorrectRepetitionsInMultiSyllableWords";
            this.btnCorrectRepetitionsInMultiSyllableWords.Size = new Size(30, 18);
            this.btnCorrectRepetitionsInMultiSyllableWords.TabIndex = 26;
            this.btnCorrectRepetitionsInMultiSyllableWords.Text = "-1";
            this.btnCorrectRepetitionsInMultiSyllableWords.TextAlign = ContentAlignment.TopCenter;
            this.btnCorrectRepetitionsInMultiSyllableWords.UseVisualStyleBackColor = true;
            this.btnCorrectRepetitionsInMultiSyllableWords.Click += new EventHandler(this.btnCorrectRepetitionsInMultiSyllableWords_Click);
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new Point(171, 58);
            this.label20.Name = "label20";
            this.label20.Size = new Size(54, 13);
            this.label20.TabIndex = 24;
            this.label20.Text = "Poprawki:";
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new Point(152, 35);
            this.label22.Name = "label22";
            this.label22.Size = new Size(73, 13);
            this.label22.TabIndex = 23;
            this.label22.Text = "Wypełniacze:";
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new Point(9, 10);
            this.label23.Name = "label23";
            this.label23.Size = new Size(216, 13);
            this.label23.TabIndex = 22;
            this.label23.Text = "Powtórzenia wyrazów wielosylabowych/fraz:";
            // 
            // btnAddCorrections
            // 
            this.btnAddCorrections.BackColor = Color.SandyBrown;
            this.btnAddCorrections.Location = new Point(6, 306);
            this.btnAddCorrections.Name = "btnAddCorrections";
            this.btnAddCorrections.Size = new Size(428, 75);
            this.btnAddCorrections.TabIndex = 36;
            this.btnAddCorrections.Text = "Poprawka";
            this.btnAddCorrections.UseVisualStyleBackColor = false;
            this.btnAddCorrections.Click += new EventHandler(this.btnAddCorrections_Click);
            // 
            // tpDisfluencyTimes
            // 
            this.tpDisfluencyTimes.Controls.Add(this.btnDisfluency);
            this.tpDisfluencyTimes.Controls.Add(this.lblDisfluencyTime3);
            this.tpDisfluencyTimes.Controls.Add(this.lblDisfluencyTime2);
            this.tpDisfluencyTimes.Controls.Add(this.lblDisfluencyTime1);
            this.tpDisfluencyTimes.Controls.Add(this.label13);
            this.tpDisfluencyTimes.Controls.Add(this.label12);
            this.tpDisfluencyTimes.Controls.Add(this.label11);
            this.tpDisfluencyTimes.Location = new Point(4, 22);
            this.tpDisfluencyTimes.Name = "tpDisfluencyTimes";
            this.tpDisfluencyTimes.Padding = new Padding(3);
            this.tpDisfluencyTimes.Size = new Size(441, 387);
            this.tpDisfluencyTimes.TabIndex = 3;
            this.tpDisfluencyTimes.Text = "Czasy trwania zająknięć";
            this.tpDisfluencyTimes.UseVisualStyleBackColor = true;
            // 
            // btnDisfluency
            // 
            this.btnDisfluency.BackColor = Color.Silver;
            this.btnDisfluency.Font = new Font("Microsoft Sans Serif", 11F, FontStyle.Regular, GraphicsUnit.Point, 238);
            this.btnDisfluency.Location = new Point(6, 106);
            this.btnDisfluency.Name = "btnDisfluency";
            this.btnDisfluency.Size = new Size(429, 153);
            this.btnDisfluency.TabIndex = 5;
            this.btnDisfluency.Text = "Epizod jąkania";
            this.btnDisfluency.UseVisualStyleBackColor = false;
            this.btnDisfluency.MouseDown += new MouseEventHandler(this.btnDisfluency_MouseDown);
            this.btnDisfluency.MouseUp += new MouseEventHandler(this.btnDisfluency_MouseUp);
            // 
            // lblDisfluencyTime3
            // 
            this.lblDisfluencyTime3.AutoSize = true;
            this.lblDisfluencyTime3.Location = new Point(156, 61);
            this.lblDisfluencyTime3.Name = "lblDisfluencyTime3";
            this.lblDisfluencyTime3.Size = new Size(41, 13);
            this.lblDisfluencyTime3.TabIndex = 4;
            this.lblDisfluencyTime3.Text = "label14";
            // 
            // lblDisfluencyTime2
            // 
            this.lblDisfluencyTime2.AutoSize = true;
            this.lblDisfluencyTime2.Location = new Point(156, 35);
            this.lblDisfluencyTime2.Name = "lblDisfluencyTime2";
            this.lblDisfluencyTime2.Size = new Size(41, 13);
            this.lblDisfluencyTime2.TabIndex = 4;
            this.lblDisfluencyTime2.Text = "label14";
            // 
            // lblDisfluencyTime1
            // 
            this.lblDisfluencyTime1.AutoSize = true;
            this.lblDisfluencyTime1.Location = new Point(156, 10);
            this.lblDisfluencyTime1.Name = "lblDisfluencyTime1";
            this.lblDisfluencyTime1.Size = new Size(41, 13);
            this.lblDisfluencyTime1.TabIndex = 3;
            this.lblDisfluencyTime1.Text = "label14";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new Point(6, 35);
            this.label13.Name = "label13";
            this.label13.Size = new Size(146, 13);
            this.label13.TabIndex = 2;
            this.label13.Text = "Czas trwania zająknięcia2 [s]:";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new Point(6, 61);
            this.label12.Name = "label12";
            this.label12.Size = new Size(146, 13);
            this.label12.TabIndex = 1;
            this.label12.Text = "Czas trwania zająknięcia3 [s]:";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new Point(6, 9);
            this.label11.Name = "label11";
            this.label11.Size = new Size(146, 13);
            this.label11.TabIndex = 0;
            this.label11.Text = "Czas trwania zająknięcia1 [s]:";
            // 
            // DisfluencyAnalyzerForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(492, 438);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Name = "DisfluencyAnalyzerForm";
            this.Text = "Licznik niepłynności";
            this.FormClosing += new FormClosingEventHandler(this.DisfluencyAnalyzerForm_FormClosing);
            this.tabControl1.ResumeLayout(false);
            this.tpAnalysis.ResumeLayout(false);
            this.tpAnalysis.PerformLayout();
            this.tpSyllableCount.ResumeLayout(false);
            this.tpSyllableCount.PerformLayout();
            this.tpDisfluencyCount.ResumeLayout(false);
            this.tpDisfluencyCount.PerformLayout();
            this.tpNormalDisfluences.ResumeLayout(false);
            this.tpNormalDisfluences.PerformLayout();
            this.tpDisfluencyTimes.ResumeLayout(false);
            this.tpDisfluencyTimes.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
