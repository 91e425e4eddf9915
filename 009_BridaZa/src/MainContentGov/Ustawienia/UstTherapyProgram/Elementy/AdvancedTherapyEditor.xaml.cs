/*
 * A WPF user control that edits the therapy programme held in
 * CeleOgolneWinContent.DocumentSchemaManager through nine commands: clear, new, load and save as
 * XML, import and export as tab-separated text, and two more text reports of exercise forms. The
 * load, save, import, export and report paths all walk the same nested tree: general goals
 * (CeleOgolne), specific goals keyed by age and category, attempts (Proba), skills (Umiejetnosci)
 * and exercise forms (FormyCwiczen). The Filename field is set by loading and cleared by clearing.
 * The static SavePlanAsB and PrepareNewPlanTherapyB work on a DocumentSchemaManager that is passed
 * in or returned, so they can run without the control. The command handlers catch errors, log them
 * through LogFile and show them in message boxes, while the two static methods let their
 * exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DalbeBex;
using DalbeBex.MVVM;
using BridaZa.DataGov.TherapyProgram.BadanieContent;
using BridaZa.DataGov.TherapyProgram.Structure;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services.Documents;
using BridaZa.Documents.General;
using Microsoft.Win32;
using DalbeBex.Common;
using DalbeBex.Common.Xml;
using DalbeBex.Controls;
using DalbeBex.Diagnostic;
using DalbeBex.Resources.Lang.TextDict;
using KDocuments.BridaZa.Schema.DocumentCollection;
using KDocuments.BridaZa.Schema.DocumentElements.CollectionManager;
using KDocuments.BridaZa.Schema.DocumentElements;
using KDocuments.BridaZa.Schema.DocumentTherapy;
using KAgeScale = KDocuments.BridaZa.Schema.DocumentElements.Age;
using KCategory = KDocuments.BridaZa.Schema.DocumentElements.Category;

namespace BridaZa.MainContentGov.Ustawienia.UstTherapyProgram.Elementy
{
   /// <summary>
   /// <para>Interaction logic for AdvancedTherapyEditor.xaml</para>
   /// <para>Edytor programu terapii.</para>
   /// </summary>
   public partial class AdvancedTherapyEditor : UserControl
   {
      /// <summary>
      /// Header of file .csv
      /// </summary>
      private const string headerCSVfile = "Cel Ogólny\tKategoria\tPróba\tWiek\tUmiejętność\tForma Ćwiczeń\tPomoce\tOpis pomocy\tFilm tytuł\tFilm opis";

      /// <summary>
      /// Path of the last loaded XML plan. LoadPlanExecute sets it before parsing, ClearPlanExecute
      /// sets it to null, and SavePlanExecute passes it on to SavePlanAs.
      /// </summary>
      private string Filename;

      /// <summary>
      /// The command properties are plain auto-properties with no change notification, so they are
      /// assigned before InitializeComponent builds the XAML that may bind to them.
      /// </summary>
      public AdvancedTherapyEditor()
      {
         ClearPlanCommand = new RelayCommand(ClearPlanExecute);
         LoadPlanCommand = new RelayCommand(LoadPlanExecute);
         SavePlanCommand = new RelayCommand(SavePlanExecute);
         SavePlanAsCommand = new RelayCommand(SavePlanAsExecute);
         NewPlanCommand = new RelayCommand(NewPlanExecute);
         ImportPlanCommand = new RelayCommand(ImportPlanExecute);
         ExportPlanCommand = new RelayCommand(ExportPlanExecute);
         ScenopisPlanSaveCommand = new RelayCommand(ScenopisPlanSaveExecute);
         LectorPlanSaveCommand = new RelayCommand(LectorPlanSaveExecute);
         InitializeComponent();
      }

      /// <summary>
      /// Content of window properties
      /// </summary>
      public TherapyProgramCeleOgolneWinContent CeleOgolneWinContent { get; internal set; }

      /// <summary>
      /// Act execute of command clear plan
      /// </summary>
      public ICommand ClearPlanCommand { get; set; }

      /// <summary>
      /// Act execute of command save plan
      /// </summary>
      public ICommand SavePlanCommand { get; set; }

      /// <summary>
      /// Act execute of command save plan as
      /// </summary>
      public ICommand SavePlanAsCommand { get; set; }

      /// <summary>
      /// Act execute of command load plan
      /// </summary>
      public ICommand LoadPlanCommand { get; set; }

      /// <summary>
      /// Act execute of command new plan
      /// </summary>
      public ICommand NewPlanCommand { get; set; }

      /// <summary>
      /// Act execute of command import plan
      /// </summary>
      public ICommand ImportPlanCommand { get; set; }

      /// <summary>
      /// Act execute of command export plan
      /// </summary>
      public ICommand ExportPlanCommand { get; set; }

      /// <summary>
      /// ActExecute for ScenopisPlanSaveCommand
      /// </summary>
      public ICommand ScenopisPlanSaveCommand { get; set; }

      /// <summary>
      /// ActExecute for LectorPlanSaveCommand
      /// </summary>
      public ICommand LectorPlanSaveCommand { get; set; }

      /// <summary>
      /// Only this command tolerates a null CeleOgolneWinContent; the other handlers dereference it
      /// directly. Confirmation is asked only when the manager reports unsaved changes.
      /// </summary>
      private void ClearPlanExecute()
      {
         if (null == CeleOgolneWinContent?.DocumentSchemaManager)
         {
            return;
         }

         if (CeleOgolneWinContent.DocumentSchemaManager.IsChanged)
         {
            if (MessageBoxResult.Yes != MessageBox.Show("Masz niezapisaną pracę.\nCzy chcesz usunąć dane.", "Program terapii", MessageBoxButton.YesNo, MessageBoxImage.Question))
            {
               return;
            }
         }

         // The goal list is emptied in place, so the same Therapy and manager are kept.
         // AcceptChanged is then called, as LoadPlanExecute does after loading.
         Filename = null;
         CeleOgolneWinContent.DocumentSchemaManager.Therapy.CeleOgolne.Clear();
         CeleOgolneWinContent.DocumentSchemaManager.AcceptChanged();
      }

      /// <summary>
      /// Save and Save As both end in SavePlanAs; the Filename passed here comes from the last
      /// load, or is null after a clear.
      /// </summary>
      private void SavePlanExecute()
      {
         SavePlanAs(Filename);
      }

      private void SavePlanAsExecute()
      {
         SavePlanAs(null);
      }

      /// <summary>
      /// Shows the save dialog on every call, proposing Therapy.xml, and hands the chosen path to
      /// SavePlanAsB. The exceptions SavePlanAsB throws for a missing manager, a wrong Therapy type
      /// or a blank path land in the catch block, which logs them and shows their message.
      /// </summary>
      private void SavePlanAs(string filename)
      {
         if (null == CeleOgolneWinContent.DocumentSchemaManager)
         {
            MessageBox.Show("Brak programu terapii.", "Edytor", MessageBoxButton.OK, MessageBoxImage.Warning);
            return;
         }

         try
         {
            SaveFileDialog saveFileDlg = new SaveFileDialog
            {
               Filter = "Plik programu terapii (*.xml)|*.xml"
               ,
               FileName = "Therapy.xml"
            };
            bool? result = saveFileDlg.ShowDialog();

            // ShowDialog returns a nullable bool, and GetValueOrDefault treats both false and null
            // as a cancel.
            if (!result.GetValueOrDefault())
            {
               return;
            }

            string fileName = saveFileDlg.FileName;

            SavePlanAsB(CeleOgolneWinContent.DocumentSchemaManager, fileName);
            MessageBox.Show("Zapisano program terapii do pliku " + fileName, "Edytor", MessageBoxButton.OK, MessageBoxImage.Information);
         }
         catch (Exception e)
         {
            LogFile.Report(TraceEventType.Error, e);
            MessageBox.Show("Błąd zapisu programu terapii: " + e.Message, "Edytor", MessageBoxButton.OK, MessageBoxImage.Warning);
         }
      }

      /// <summary>
      /// Prepares every exercise form for storage and writes the whole Therapy as XML to fileName,
      /// replacing any existing file. The three checks throw a plain Exception rather than
      /// returning, so every caller must catch.
      /// </summary>
      public static void SavePlanAsB(DocumentSchemaManager dsm, string fileName)
      {
         if (null == dsm)
         {
            throw new Exception("DocumentSchemaManager is NULL");
         }

         if (!(dsm.Therapy is Therapy therapy))
         {
            throw new Exception("DocumentSchemaManager.Therapy is not Therapy class type");
         }

         if (string.IsNullOrWhiteSpace(fileName))
         {
            throw new Exception("File name is empty");
         }

         // TitleName is rebuilt from the study type on every save, so any other title is
         // overwritten.
         therapy.TitleName = "Program Terapii " + DocumentType.ConvertToStudy(therapy.TypBadania);
         // newIdent runs across the whole therapy, so form ids are unique within one file. With a
         // short code of ABC, the first form gets abc-13-1 and the second abc-13-2, whatever ids
         // they had before.
         int newIdent = 1;
         foreach (TherapyProgramCelOgolny celOgolny in therapy.CeleOgolne)
         {
            foreach (TherapyProgramCelSzczegolowy celSzczegolowy in celOgolny.CeleSzczegolowe)
            {
               // Attempt ids restart at 0 inside each specific goal and follow the list order.
               int id = 0;
               foreach (TherapyProgramProba proba in celSzczegolowy.Proba)
               {
                  proba.Id = id++;
                  celSzczegolowy.IsModified = 0;
                  foreach (TherapyProgramUmiejetnosc umiejetnosc in proba.Umiejetnosci)
                  {
                     umiejetnosc.IsModified = 0;
                     foreach (TherapyProgramFormaCwiczenia forma in umiejetnosc.FormyCwiczen)
                     {
                        forma.IsModified = 0;
                        forma.Id = DocumentType.GetShortCode(DocumentType.ConvertToStudy(therapy.TypBadania)).ToLower() + "-" + string.Join("-", new List<int> {13, newIdent});
                        ++newIdent;
                        {
                           string resourceFileName = string.Empty;
                           int plusAttempt = 1;
                           // A resource name is generated only for forms that have none, so
                           // existing names are kept across saves.
                           if (string.IsNullOrWhiteSpace(forma.ResourceName))
                           {
                              // The form's age is the IdAge of its parent specific goal, matched
                              // by AgeCodeName in the age collection of the manager found as the
                              // therapy's parent.
                              AgeCollection agec = therapy.FindParent<DocumentSchemaManager>()?.AgeCollection;
                              if (null != agec)
                              {
                                 KAgeScale itemAge = agec.Ages.FirstOrDefault(x => x.AgeCodeName == forma.FindParent<TherapyProgramCelSzczegolowy>().IdAge);
                                 if (null != itemAge)
                                 {
                                    bool isRepeat = true;
                                    // Builds the name from the prefix r when ShowInYear is set (m
                                    // otherwise), the age range, the attempt and a running number,
                                    // and retries with a higher number while the name is taken.
                                    // Example: ShowInYear true, From 3, To 4, Attempt A1 and
                                    // CountFilesB returning 2 give r3-4_A1_3. If that name is
                                    // taken, plusAttempt becomes 2 and the next try is r3-4_A1_4.
                                    // When To equals From, the range is just r3.
                                    while (isRepeat)
                                    {
                                       isRepeat = false;
                                       resourceFileName = (itemAge.ShowInYear ? "r" : "m") + itemAge.From.ToString() + (itemAge.To > itemAge.From ? "-" + itemAge.To : "") + "_" + forma.FindParent<TherapyProgramProba>()?.Attempt + "_" + (BCC_WyborFormCwiczenUmiejForma.CountFilesB(forma) + plusAttempt);
                                       // Only forms under the skills of this same attempt are
                                       // checked, so the same name may appear under another
                                       // attempt. Forms already named earlier in this save are
                                       // included in the check.
                                       foreach (TherapyProgramUmiejetnosc item in forma.FindParent<TherapyProgramProba>()?.Umiejetnosci)
                                       {
                                          TherapyProgramFormaCwiczenia cw = item.FormyCwiczen.FirstOrDefault(x => x.ResourceName == resourceFileName);
                                          if (null != cw)
                                          {
                                             isRepeat = true;
                                             ++plusAttempt;
                                             break;
                                          }
                                       }
                                    }

                                    forma.ResourceName = resourceFileName;
                                 }
                              }

                              // Without an age collection or a matching age, this stores the
                              // unchanged initial resourceFileName.
                              forma.ResourceName = resourceFileName;
                           }
                        }
                     }
                  }
               }
            }
         }
         
         // Serialization runs after all ids and names are set, so the file holds the renumbered
         // values, and the objects in memory keep them as well.
         string xml = XmlSerialize.SerializeToString(dsm.Therapy);
         using (StreamWriter streamWriter = new StreamWriter(fileName))
         {
            streamWriter.Write(xml);
         }
      }

      /// <summary>
      /// Loads an XML plan and replaces the current manager without asking, even when that manager
      /// holds unsaved changes.
      /// </summary>
      private void LoadPlanExecute()
      {
         OpenFileDialog openFileDlg = new OpenFileDialog
         {
            Filter = "Plik programu terapii (*.xml)|*.xml|Wszystkie pliki (*.*)|*.*",
            FilterIndex = 1
         };
         bool? result = openFileDlg.ShowDialog();

         if (!result.GetValueOrDefault())
         {
            return;
         }

         // Filename is stored before parsing, so it keeps the chosen path even when the load
         // fails.
         Filename = openFileDlg.FileName;
         try
         {
            Therapy therapy = Therapy.CreateTherapyProgramFromFile(Filename);
            // The study configuration is taken from the type text stored in the file, not from the
            // control's current document type.
            ConfigurationTherapyStudy studyConfig = new ConfigurationTherapyStudy(therapy.TypBadaniaTekst);

            CeleOgolneWinContent.DocumentSchemaManager = new DocumentSchemaManager(studyConfig)
                                                         {
                                                            Therapy = therapy
                                                         };

            // Age and category lists must be reloaded for the study of the file's programme type,
            // or the age and category ids in the plan would not resolve.
            CeleOgolneWinContent.LoadAgeAndCategoryCollection(DocumentType.ConvertToStudy(therapy.TypBadania), -1);
            // Sets IsModified to 0 on every level of the loaded tree before AcceptChanged, so
            // every loaded element starts unmodified.
            foreach (TherapyProgramCelOgolny celOgolny in CeleOgolneWinContent.DocumentSchemaManager.Therapy.CeleOgolne)
            {
               celOgolny.IsModified = 0;
               foreach (TherapyProgramCelSzczegolowy celSzczegolowy in celOgolny.CeleSzczegolowe)
               {
                  celSzczegolowy.IsModified = 0;
                  foreach (TherapyProgramProba proba in celSzczegolowy.Proba)
                  {
                     celSzczegolowy.IsModified = 0;
                     foreach (TherapyProgramUmiejetnosc umiejetnosc in proba.Umiejetnosci)
                     {
                        umiejetnosc.IsModified = 0;
                        foreach (TherapyProgramFormaCwiczenia forma in umiejetnosc.FormyCwiczen)
                        {
                           forma.IsModified = 0;
                        }
                     }
                  }
               }
            }

            CeleOgolneWinContent.DocumentSchemaManager.AcceptChanged();
         }
         catch (Exception e)
         {
            // The stack trace is added to the logged message by hand; the user sees a localized
            // text that includes the chosen file name.
            LogFile.Report(TraceEventType.Error, e.HResult, e.Message + "\n" + e.StackTrace);
            MessageBox.Show(LanguageDict.GetText("errSystemErrorFileOpen", openFileDlg.FileName), LanguageDict.GetText("txtTherapyProgramTitle"), MessageBoxButton.OK, MessageBoxImage.Error);
         }
      }

      /// <summary>
      /// Creates a manager first when there is none. PrepareNewPlanTherapy reports its own failure,
      /// so a manager that is still null simply ends the command.
      /// </summary>
      private void NewPlanExecute()
      {
         if (null == CeleOgolneWinContent.DocumentSchemaManager)
         {
            PrepareNewPlanTherapy();
            if (null == CeleOgolneWinContent.DocumentSchemaManager)
            {
               return;
            }
         }

         // Each call appends one empty general goal and passes it to ChangeContent so it can be
         // edited.
         TherapyProgramCelOgolny celOgolny = new TherapyProgramCelOgolny();
         CeleOgolneWinContent.DocumentSchemaManager.Therapy.CeleOgolne.Add(celOgolny);
         CeleOgolneWinContent.ChangeContent(celOgolny);
      }

      /// <summary>
      /// Builds the manager from the window's document type. Any exception is replaced by a generic
      /// message and leaves DocumentSchemaManager unchanged.
      /// </summary>
      private void PrepareNewPlanTherapy()
      {
         try
         {
            CeleOgolneWinContent.DocumentSchemaManager = PrepareNewPlanTherapyB(CeleOgolneWinContent.DocumentType, CeleOgolneWinContent.GetType());
         }
         catch (Exception)
         {
            MessageBox.Show("Wybrany program terapii jest niedostępny.", "Ustawienia", MessageBoxButton.OK, MessageBoxImage.Error);
         }
      }

      /// <summary>
      /// Keeps two types apart: the Therapy text and documentType hold doctType as given, while the
      /// study configuration, studyType and the age and category loading use its study form from
      /// ConvertToStudy. Age and category lists are loaded before Therapy is attached, and
      /// exceptions from any step reach the caller.
      /// </summary>
      public static DocumentSchemaManager PrepareNewPlanTherapyB(DocumentType doctType, Type type)
      {
         DocumentType docType = DocumentType.ConvertToStudy(doctType);
         Therapy therapy = new Therapy
                           {
                              TypBadaniaTekst = doctType.ToString()
                           };

         ConfigurationTherapyStudy studyConfig = new ConfigurationTherapyStudy(docType.ToString());
         
         DocumentSchemaManager dsm = new DocumentSchemaManager(studyConfig)
                                     {
                                        documentType = doctType,
                                        studyType = docType,
                                        documentObjectType = type
                                     };

         TherapyProgramCeleOgolneWinContent.LoadAgeAndCategoryCollectionB(dsm, docType, -1, type);
         dsm.Therapy = therapy;

         return dsm;
      }

      /// <summary>
      /// Merges a tab-separated file into the current plan. It creates goals, attempts, skills and
      /// forms that do not exist yet and overwrites the detail fields of forms that do. Each row is
      /// checked against the manager's spheres, categories and ages; failing rows are listed by
      /// number and skipped, while rows imported before them stay in the plan.
      /// </summary>
      private void ImportPlanExecute()
      {
         DocumentType docType = DocumentType.ConvertToStudy(CeleOgolneWinContent.DocumentType);

         string fileName = string.Empty;
         string shortCode = null;
         // Only KOLD studies pass the IPA short code to the sphere resource lookup; all other
         // studies pass null.
         if (docType == DocumentType.KOLD)
         {
            shortCode = "IPA";
         }

        // If preparation fails, the manager stays null and the first access to dsm inside the try
        // block throws into the catch block.
        if (null == CeleOgolneWinContent.DocumentSchemaManager)
         {
            PrepareNewPlanTherapy();
         }

         DocumentSchemaManager dsm = CeleOgolneWinContent.DocumentSchemaManager;

         int countLine = 0;
         int countUpdate = 0;
         List<string> linesError = new List<string>();

         try
         {
            // Spheres and ages are needed to validate rows. When the manager has none, they are
            // loaded from resource streams for the study type, with the same fixed 13 argument
            // used for form ids.
            if (dsm.Spheres.Count == 0)
            {
               foreach (string key in DocumentVersions.GetSphereKeys(docType))
               {
                  string resourceFileNAme = DocumentVersions.GetPathForSphereFile(docType, key, 13, shortCode);
                  using (Stream stream = DocumentVersions.StreamFromResource(resourceFileNAme, GetType()))
                  {
                     Sphere sphere = XmlSerialize.Load<Sphere>(stream);
                     dsm.Spheres.Add(sphere);
                  }
               }
            }

            if (dsm.AgeCollection.Ages.Count == 0)
            {
               string resourceFileNAme = DocumentVersions.GetPathForAgeFile(docType, 13);
               using (Stream stream = DocumentVersions.StreamFromResource(resourceFileNAme, GetType()))
               {
                  AgeCollection ages = AgeCollection.Load(stream);
                  dsm.AgeCollection.AddAges(ages);
               }
            }

            // When a plan already exists, declining the merge ends the import, but the finally
            // block still runs and reports zero lines.
            if ((CeleOgolneWinContent.DocumentSchemaManager.Therapy.CeleOgolne.Count > 0) && (MessageBoxResult.Yes != MessageBox.Show("Czy chcesz dodać elementy do istniejących danych?", "Edytor Programów terapii", MessageBoxButton.YesNo, MessageBoxImage.Information)))
            {
               return;
            }

            OpenFileDialog saveFileDlg = new OpenFileDialog
                                         {
                                            Filter = "Plik programu terapii (*.csv)|*.csv",
                                            FileName = "TherapyProgram.csv"
                                         };
            bool? result = saveFileDlg.ShowDialog();

            if (!result.GetValueOrDefault())
            {
               return;
            }

            string fileNameToReadCsv = saveFileDlg.FileName;
            fileName = Path.GetFileName(fileNameToReadCsv);

            TherapyProgramCelOgolny celOgolny = null;

            string strCelOgolny = string.Empty;
            string strKategoria = string.Empty;
            string strProba = string.Empty;
            string strWiek = string.Empty;
            string strUmiejetnosc = string.Empty;
            // The wait cursor lasts for the whole read. FileShare.ReadWrite lets the file be read
            // while another program holds it open, and the reader detects the encoding from a byte
            // order mark.
            using (new WaitCursor())
            {
               using (StreamReader streamReader = new StreamReader(new FileStream(fileNameToReadCsv, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), true))
               {
                  while (!streamReader.EndOfStream)
                  {

                     string line = streamReader.ReadLine();
                     // Skips header-like lines that contain Ogólny, Kategoria and lower-case
                     // pomoce. The exported header does not match this case-sensitive test; it is
                     // matched exactly below, and only while no data row has been counted.
                     if (null != line && (line.Contains("Ogólny") && line.Contains("Kategoria") && line.Contains("pomoce")))
                     {
                        continue;
                     }

                     if ((line != headerCSVfile) || countLine != 0)
                     {
                        // countLine numbers data rows, not file lines, and it is the number shown
                        // in the error list and the summary.
                        ++countLine;
                        string[] array = line.Split('\t');
                        // Rejoins cells that span several lines. A cell longer than two characters
                        // that starts with a quote but does not end with one takes the first piece
                        // of the next line after a newline, the other pieces are appended as new
                        // cells, and j steps back so the grown cell is tested again. Example: "x"
                        // tab "multi followed by line" tab "y" gives three cells, the second
                        // holding multi and line joined by a newline.
                        for (int j = 0; j < array.Length; j++)
                        {
                           if (array[j] == null || array[j].Length <= 2 || array[j][0] != '"' || array[j][array[j].Length - 1] == '"')
                           {
                              continue;
                           }

                           // If the file ends inside such a cell, ReadLine returns null, Split
                           // throws, and the import ends in the catch block.
                           line = streamReader.ReadLine();
                           int oldLen = array.Length;
                           string[] localArray = line.Split('\t');
                           Array.Resize(ref array, oldLen + localArray.Length - 1);
                           Array.Copy(localArray, 1, array, oldLen, localArray.Length - 1);
                           array[j] += "\n" + localArray[0];
                           --j;
                        }

                        // Rows with fewer than five cells (goal, category, attempt, age, skill)
                        // are rejected.
                        if (array.Length < 5)
                        {
                           linesError.Add(countLine + "(Za mało danych)");
                           continue;
                        }

                        string strForma = string.Empty;
                        string strPomoce = string.Empty;
                        string strOpisPomoce = string.Empty;
                        string strFilmTytul = string.Empty;
                        string strFilmOpis = string.Empty;

                        // The first five values live outside the loop and are overwritten only by
                        // non-blank cells, so a blank cell repeats the previous row's value. A row
                        // with only the form column filled therefore adds another form under the
                        // same skill. The form-level values start empty for each row.
                        SetValueFromArray(array, 0, ref strCelOgolny);
                        SetValueFromArray(array, 1, ref strKategoria);
                        SetValueFromArray(array, 2, ref strProba);
                        SetValueFromArray(array, 3, ref strWiek);
                        SetValueFromArray(array, 4, ref strUmiejetnosc);
                        SetValueFromArray(array, 5, ref strForma);
                        SetValueFromArray(array, 6, ref strPomoce);
                        SetValueFromArray(array, 7, ref strOpisPomoce);
                        SetValueFromArray(array, 8, ref strFilmTytul);
                        SetValueFromArray(array, 9, ref strFilmOpis);


                        // Rows without a form, such as the skill-only rows written by export, are
                        // skipped and not counted.
                        if (string.IsNullOrWhiteSpace(strForma))
                        {
                           --countLine;
                           continue;
                        }

                        // The general goal is first looked up by title in the plan, and only a new
                        // title must match a sphere. There, non-breaking spaces (char 160) in the
                        // sphere title are treated as plain spaces and stored that way.
                        celOgolny = dsm.Therapy.CeleOgolne.FirstOrDefault(x => x.Title == strCelOgolny);

                        if (null == celOgolny)
                        {
                           Sphere sphere = dsm.Spheres.FirstOrDefault(x => x.FullTitle == strCelOgolny || x.FullTitle.Replace((char)160, ' ') == strCelOgolny);

                           if (null == sphere)
                           {
                              linesError.Add(countLine + "(cel ogólny)");
                              continue;
                           }

                           celOgolny = new TherapyProgramCelOgolny
                                       {
                                          Title = sphere.FullTitle.Replace((char)160, ' ')
                                       };
                           dsm.Therapy.CeleOgolne.Add(celOgolny);
                        }

                        // The category is matched by TitleForPT, which export writes, before
                        // falling back to Title. The age must exist in the age collection by
                        // AgeCodeName.
                        KCategory category = dsm.CategoryCollection.Categories.FirstOrDefault(x => x.TitleForPT == strKategoria) ?? dsm.CategoryCollection.Categories.FirstOrDefault(x => x.Title == strKategoria);

                        if (null == category)
                        {
                           linesError.Add(countLine + "(Kategoria)");
                           continue;
                        }

                        if (null == dsm.AgeCollection.Ages.FirstOrDefault(x => x.AgeCodeName == strWiek))
                        {
                           linesError.Add(countLine + "(Wiek)");
                           continue;
                        }

                        // Specific goals are keyed by the pair of age code and category id. A goal
                        // or specific goal created here stays in the plan even if the attempt
                        // check below fails.
                        TherapyProgramCelSzczegolowy celSzcz = celOgolny.CeleSzczegolowe.FirstOrDefault(x => x.IdAge == strWiek && x.IdCat == category.CatId);

                        if (null == celSzcz)
                        {
                           celSzcz = new TherapyProgramCelSzczegolowy
                                     {
                                        IdAge = strWiek,
                                        IdCat = category.CatId
                                     };

                           celOgolny.CeleSzczegolowe.Add(celSzcz);
                        }

                        // The attempt must exist under the sphere level for this age. If it does
                        // not, the row is reported and nothing below the specific goal is added
                        // for it.
                        Sphere sphere2 = dsm.Spheres.FirstOrDefault(x => x.FullTitle == strCelOgolny || x.FullTitle.Replace((char)160, ' ') == strCelOgolny);
                        Test test = sphere2?.Levels.FirstOrDefault(x => x.Age == strWiek)?.Tests.FirstOrDefault(x => x.Attempt == strProba);

                        if (null == test)
                        {
                           linesError.Add(countLine + "(Próba)");
                        }
                        else
                        {
                           TherapyProgramProba proba = celSzcz.Proba.FirstOrDefault(x => x.Attempt == strProba);

                           if (null == proba)
                           {
                              // A new attempt copies Attempt and AttemptType from the sphere's
                              // test, and its Description is converted from RTF to plain text.
                              proba = new TherapyProgramProba
                                      {
                                         Attempt = test.Attempt,
                                         AttemptType = test.AttemptType,
                                         Description = KRichTextBox.GetPlainTextFromRTF(test.Description)
                                      };

                              celSzcz.Proba.Add(proba);
                           }

                           TherapyProgramUmiejetnosc umiejetnosc = proba.Umiejetnosci.FirstOrDefault(x => x.Description == strUmiejetnosc);

                           if (null == umiejetnosc)
                           {
                              umiejetnosc = new TherapyProgramUmiejetnosc
                                            {
                                               Description = strUmiejetnosc
                                            };
                              proba.Umiejetnosci.Add(umiejetnosc);
                           }

                           // Skills match by Description and forms by Cwiczenie. Only a newly
                           // added form counts in countUpdate, while Pomoce, Opis and the film
                           // fields are overwritten on new and existing forms alike.
                           TherapyProgramFormaCwiczenia forma = umiejetnosc.FormyCwiczen.FirstOrDefault(x => x.Cwiczenie == strForma);
                           if (null == forma)
                           {
                              forma = new TherapyProgramFormaCwiczenia
                                      {
                                         Cwiczenie = strForma
                                      };
                              umiejetnosc.FormyCwiczen.Add(forma);
                              ++countUpdate;
                           }

                           forma.Pomoce = strPomoce;
                           forma.Opis = strOpisPomoce;
                           forma.MovieShortTitle = strFilmTytul;
                           forma.MovieDescription = strFilmOpis;
                        }
                     }
                  }
               }
            }
         }
         catch (Exception e)
         {
            LogFile.Report(TraceEventType.Error, e);
            MessageBox.Show(e.Message, "Edytor", MessageBoxButton.OK, MessageBoxImage.Error);
         }
         finally
         {
            // The finally block runs on every exit, including cancelled dialogs and the catch
            // path. If any row was rejected, only the list is shown; otherwise the summary treats
            // countLine minus countUpdate as rows that hit an existing form. Example: 10 rows that
            // add 7 new forms report 3 updated.
            if (linesError.Count > 0)
            {
               MessageBox.Show("Błędne są linie: " + string.Join(", ", linesError) + "\n\nNie zostały wczytane.", "Edytor " + fileName, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            {
               MessageBox.Show("Wczytano " + countLine + " linii w tym " + (countLine - countUpdate) + " linii zaktualizowano.", "Edytor " + fileName, MessageBoxButton.OK, MessageBoxImage.Information);
            }
         }
      }

      /// <summary>
      /// Sets value only for a cell that exists and is not blank, so otherwise the caller's
      /// previous value survives. Surrounding quotes are removed only from cells longer than two
      /// characters, and the text is then trimmed: "  abc " becomes abc, while a cell of exactly
      /// two quotes is kept as those two characters.
      /// </summary>
      private void SetValueFromArray(string[] array, int idElem, ref string value)
      {
         if (array.Length > idElem && false == string.IsNullOrWhiteSpace(array[idElem]))
         {
            if (array[idElem].Length > 2 && array[idElem][0] == '"' && array[idElem][array[idElem].Length - 1] == '"')
            {
               value = array[idElem].Substring(1, array[idElem].Length - 2)
                                    .Trim();
            }
            else
            {
               value = array[idElem].Trim();
            }
         }
      }

      /// <summary>
      /// Writes the plan as tab-separated rows under headerCSVfile, in the layout ImportPlanExecute
      /// reads. Each skill gives one row per form, or a single row of the five leading cells when
      /// it has no forms.
      /// </summary>
      private void ExportPlanExecute()
      {
         if (null == CeleOgolneWinContent.DocumentSchemaManager)
         {
            MessageBox.Show("Brak programu terapii.", "Edytor", MessageBoxButton.OK, MessageBoxImage.Warning);
            return;
         }

         int countLine = 0;

         try
         {
            DocumentSchemaManager dsm = CeleOgolneWinContent?.DocumentSchemaManager;
            SaveFileDialog saveFileDlg = new SaveFileDialog
                                         {
                                            Filter = "Plik programu terapii (*.csv)|*.csv",
                                            FileName = "TherapyProgram.csv"
                                         };

            if (null == dsm || true != saveFileDlg.ShowDialog())
            {
               return;
            }

            string fileName = saveFileDlg.FileName;

            string cellOgolny = string.Empty;
            string kategoria = string.Empty;
            string proba = string.Empty;
            string wiek = string.Empty;
            string umiejetnosc = string.Empty;

            using (StreamWriter streamWriter = new StreamWriter(fileName))
            {
               streamWriter.WriteLine(headerCSVfile);

               foreach (TherapyProgramCelOgolny celOgolny in dsm.Therapy.CeleOgolne)
               {
                  foreach (TherapyProgramCelSzczegolowy celSzcz in celOgolny.CeleSzczegolowe)
                  {
                     foreach (TherapyProgramProba next in celSzcz.Proba)
                     {
                        foreach (TherapyProgramUmiejetnosc next2 in next.Umiejetnosci)
                        {
                           string line = string.Empty;
                           // The category is written as TitleForPT, which import tries first; a
                           // category that cannot be found writes an empty quoted cell.
                           string strKategoria = dsm.CategoryCollection.Categories.FirstOrDefault(x => x.CatId == celSzcz.IdCat)?.TitleForPT;
                           PrepareLineCSV(ref line, ref cellOgolny, celOgolny.Title);
                           PrepareLineCSV(ref line, ref kategoria, strKategoria);
                           PrepareLineCSV(ref line, ref proba, next.Attempt);
                           PrepareLineCSV(ref line, ref wiek, celSzcz.IdAge);
                           PrepareLineCSV(ref line, ref umiejetnosc, next2.Description);

                           if (next2.FormyCwiczen.Count == 0)
                           {
                              streamWriter.WriteLine(line);
                              ++countLine;
                              continue;
                           }


                           foreach (TherapyProgramFormaCwiczenia forma in next2.FormyCwiczen)
                           {
                              // Values are quoted but not escaped, so quotes or line breaks inside
                              // them are written as they are. Import rejoins a cell split across
                              // lines when it starts with a quote. Null values give empty cells.
                              string line2 = line + '"' + forma?.Cwiczenie + "\"\t\"" + forma?.Pomoce + "\"\t\"" + forma?.Opis + "\"\t\"" + forma?.MovieShortTitle + "\"\t\"" + forma?.MovieDescription + '"';
                              streamWriter.WriteLine(line2);
                              ++countLine;
                           }
                        }
                     }
                  }
               }
            }
         }
         catch (Exception e)
         {
            LogFile.Report(TraceEventType.Error, e);
            MessageBox.Show(e.Message, "Edytor", MessageBoxButton.OK, MessageBoxImage.Information);
            return;
         }

         // Reached only after a successful write; countLine counts data rows and does not include
         // the header.
         MessageBox.Show("Zapisano " + countLine + " pozycji do pliku", "Edytor", MessageBoxButton.OK, MessageBoxImage.Information);
      }

      /// <summary>
      /// Appends value in quotes followed by a tab, so abc adds "abc" and a tab, and null adds an
      /// empty pair of quotes. oldValue receives value.
      /// </summary>
      private void PrepareLineCSV(ref string line, ref string oldValue, string value)
      {
         oldValue = value;
         line += '"' + value + '"';
         line += "\t";
      }

      /// <summary>
      /// Writes a tab-separated list of the forms that have a ResourceName, for general goals whose
      /// title starts with G. The Uwagi and Zrobione columns are left empty, and each line ends
      /// with a tab.
      /// </summary>
      private void ScenopisPlanSaveExecute()
      {
         if (null == CeleOgolneWinContent.DocumentSchemaManager)
         {
            MessageBox.Show("Brak programu terapii.", "Edytor", MessageBoxButton.OK, MessageBoxImage.Warning);
            return;
         }

         SaveFileDialog saveFileDlg = new SaveFileDialog
                                      {
                                         Filter = "Plik programu terapii (*.txt)|*.txt",
                                         FileName = "scenopis.txt"
                                      };

         if (!(CeleOgolneWinContent.DocumentSchemaManager.Therapy is Therapy therapy) || true != saveFileDlg.ShowDialog())
         {
            return;
         }
         
         try
         {
            using (StreamWriter streamWriter = new StreamWriter(saveFileDlg.FileName))
            {
               streamWriter.WriteLine("Wiek\tProba\tFormaCwiczenia\tNazwa\tnumerUjecia\tUwagi\tZrobione\tPomoce\tTytuł\tOpisFilmu");
               foreach (TherapyProgramCelOgolny celOgolny in therapy.CeleOgolne)
               {
                  // An empty title makes the index throw, which ends the whole report in the catch
                  // block.
                  if (celOgolny.Title[0] != 'G')
                  {
                     continue;
                  }

                  foreach (TherapyProgramCelSzczegolowy celSzcz in celOgolny.CeleSzczegolowe)
                  {
                     foreach (TherapyProgramProba next in celSzcz.Proba)
                     {
                        foreach (TherapyProgramUmiejetnosc next2 in next.Umiejetnosci)
                        {
                           foreach (TherapyProgramFormaCwiczenia forma in next2.FormyCwiczen)
                           {
                              if (null == forma.ResourceName)
                              {
                                 continue;
                              }

                              string line2 = "\"" + RemoveEnterInString(celSzcz.IdAge) + "\"\t\"" + RemoveEnterInString(next?.Attempt) + "\"\t\"" + RemoveEnterInString(forma?.Cwiczenie) + "\"\t\"" + RemoveEnterInString(forma.ResourceName) + "\"\t\"" + RemoveEnterInString(forma?.SourceFileNameOne) + "\"\t\"\"\t\"\"\t\"" + RemoveEnterInString(forma?.Pomoce) + "\"\t\"" + RemoveEnterInString(forma?.MovieShortTitle) + "\"\t\"" + RemoveEnterInString(forma?.MovieDescription) + "\"\t";
                              streamWriter.WriteLine(line2);
                           }
                        }
                     }
                  }
               }
            }
         }
         catch (Exception e)
         {
            LogFile.Report(TraceEventType.Error, e);
            MessageBox.Show(e.Message, "Plany Terapii", MessageBoxButton.OK, MessageBoxImage.Error);
         }
      }

      /// <summary>
      /// Fits text into one quoted cell: line breaks become semicolons, a quote after a space
      /// becomes „ and every other quote becomes ”. Example: a "b" then CRLF then c becomes a
      /// „b”;;c. Null stays null and is written as an empty cell.
      /// </summary>
      private string RemoveEnterInString(string text)
      {
         return text?.Replace('\n', ';').Replace('\r', ';').Replace(" \"", " „").Replace("\"", "”");
      }

      /// <summary>
      /// Walks the same tree as ScenopisPlanSaveExecute, but over all general goals and with a
      /// different column order. The l.powt column is always 0, and lines have no trailing tab.
      /// </summary>
      private void LectorPlanSaveExecute()
      {
         if (null == CeleOgolneWinContent.DocumentSchemaManager)
         {
            MessageBox.Show("Brak programu terapii.", "Edytor", MessageBoxButton.OK, MessageBoxImage.Warning);
            return;
         }

         SaveFileDialog saveFileDlg = new SaveFileDialog
                                      {
                                         Filter = "Plik programu terapii (*.csv)|*.csv",
                                         FileName = "filmy_lektor.csv"
                                      };

         if (!(CeleOgolneWinContent.DocumentSchemaManager.Therapy is Therapy therapy) || true != saveFileDlg.ShowDialog())
         {
            return;
         }

         try
         {
         using (StreamWriter streamWriter = new StreamWriter(saveFileDlg.FileName))
         {
            streamWriter.WriteLine("Karta\tnazwa pliku\tFilmik\tUmiejetnosc\tMateriały\tSkrócona nazwa\tl.powt\tForma bezosobowa\tTresc zadania");
            foreach (TherapyProgramCelOgolny celOgolny in therapy.CeleOgolne)
            {
               foreach (TherapyProgramCelSzczegolowy celSzcz in celOgolny.CeleSzczegolowe)
               {
                  foreach (TherapyProgramProba next in celSzcz.Proba)
                  {
                     foreach (TherapyProgramUmiejetnosc next2 in next.Umiejetnosci)
                     {
                        foreach (TherapyProgramFormaCwiczenia forma in next2.FormyCwiczen)
                        {
                           if (null == forma.ResourceName)
                           {
                              continue;
                           }

                           string line2 = "\"" + RemoveEnterInString(celOgolny.Title) + "\"\t\"" + RemoveEnterInString(forma.SourceFileNameOne) + "\"\t\"" + RemoveEnterInString(forma.ResourceName) + "\"\t\"" + RemoveEnterInString(next2.Description) + "\"\t\"" + RemoveEnterInString(forma.Pomoce) + "\"\t\"" + RemoveEnterInString(forma.MovieShortTitle) + "\"\t\"" + 0 + "\"\t\"" + RemoveEnterInString(forma.Cwiczenie) + "\"\t\"" + RemoveEnterInString(forma.MovieDescription) + '"';

                           streamWriter.WriteLine(line2);
                        }
                     }
                  }
               }
            }
         }
         }
         catch (Exception e)
         {
            LogFile.Report(TraceEventType.Error, e);
            MessageBox.Show(e.Message, "Plany Terapii", MessageBoxButton.OK, MessageBoxImage.Error);
         }
      }

      private void Button_Click(object sender, RoutedEventArgs e)
      {
      }
   }
}
