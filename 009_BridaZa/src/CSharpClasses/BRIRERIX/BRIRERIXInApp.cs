/*
 * Gates application start-up on the activation module reached through KomunikacjaBRIRERIX.
 * ProcessActivation_TerminateAppIfNeeded builds one instance and first lets CheckCommanLine handle
 * the command line, exiting with its return value when told to. It then optionally shows a splash
 * screen and runs ProcessActivationState; a true result ends the process with code 0 after a
 * one-second pause. The static DataToBrirerix is handed to the activation wizard whenever it is
 * started, and DataFromBrirerix receives what the module forwards back when start-up may continue.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows;

namespace CSharpClasses.BRIRERIX
{
    internal class BRIRERIXInApp
    {
        #region Static

        /// <summary>
        /// Returns false when the application may go on; on both exit paths Environment.Exit ends
        /// the process before the return is reached. The command line is checked before the splash
        /// is shown, so a run that ends at that check never displays it.
        /// </summary>
        public static bool ProcessActivation_TerminateAppIfNeeded(StaleBRIRERIX identAppDataBRIRERIX, Window splashScreen = null)
        {
            int appretval;
            BRIRERIXInApp actin = new BRIRERIXInApp(identAppDataBRIRERIX);
            if (actin.CheckCommanLine(out appretval))
            {
                Environment.Exit(appretval);
                return true;
            }

            if (splashScreen != null)
            {
                splashScreen.Show();
                // Holds the calling thread for 800 ms with the splash visible before any
                // activation dialog can appear.
                Thread.Sleep(800);
            }

            if (actin.ProcessActivationState())
            {
                // Pauses one second before exit code 0, including the case where
                // ProcessActivationState has just started the activation wizard.
                Thread.Sleep(1000);
                Environment.Exit(0);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Static and shared by all instances: passed as the data argument of every RunActivation
        /// call in ProcessActivationState.
        /// </summary>
        public static string DataToBrirerix;
        /// <summary>
        /// Set by CheckCommanLine from KomBRIRERIX.DataFromMyself, and only on the path where
        /// start-up continues.
        /// </summary>
        public static string DataFromBrirerix;

        #endregion

        public KomunikacjaBRIRERIX KomBRIRERIX { private set; get; }

        public string MutexWindowTitle { private set; get; } 

        public BRIRERIXInApp(StaleBRIRERIX identAppDataBRIRERIX)
        {            
            // Name of the assembly containing this class, used as the caption of every message box
            // shown here.
            MutexWindowTitle = Assembly.GetExecutingAssembly().GetName().Name;
            KomBRIRERIX = new KomunikacjaBRIRERIX(identAppDataBRIRERIX);
        }

        /// <summary>
        /// Returns true when the application must exit with appretval. Otherwise the module's
        /// forwarded data is stored in DataFromBrirerix.
        /// </summary>
        public bool CheckCommanLine(out int appretval)
        {
            bool terminate;
            int result = KomBRIRERIX.CheckCommandLine(out terminate);
            // Only ERRVAL_RUN_ERROR is reported here, shown as code AA1021, and it ends the app
            // with exit code 0; any other nonzero result falls through to the terminate flag.
            if (result != BrirerixErrorCodes.ERRVAL_NO_ERROR && result == BrirerixErrorCodes.ERRVAL_RUN_ERROR)
            {
                MessageBox.Show("Wystąpił błąd podczas uruchamiania modułu aktywacyjnego!\n\nPrzyczyną może być źle zainstalowana aplikacja.\nSpróbuj zainstalować ponownie aplikację.\n\nJeśli problem nadal występuje, skontaktuj się z firmą Solveno.\n(kod błędu AA" + result + ")",
                        MutexWindowTitle, MessageBoxButton.OK, MessageBoxImage.Hand);

                appretval = 0;
                return true;
            }

            if (terminate)
            {
                // On this path the process exit code comes from the module, not from this class.
                appretval = KomBRIRERIX.ApplicationReturnValue;
                return true;
            }

            DataFromBrirerix = KomBRIRERIX.DataFromMyself;
            appretval = 0;
            return false;
        }

        /// <summary>
        /// Builds the end of the remaining-time sentence: 5 gives "5 dni.", 1 gives until midnight
        /// tomorrow, and 0 or a negative count gives until midnight today.
        /// </summary>
        string TextDaysWillRun(int Count)
        {
            string tekst = "";
            if (Count >= 2)
                tekst = tekst + Count.ToString() + " dni.";
            else if (Count == 1)
                tekst += "do jutra do północy.";
            else
                tekst += "do północy.";

            return tekst;
        }

        /// <summary>
        /// Returns true when the app must stop. The checks run in order: loading the state, then
        /// the module version, then the active or inactive branch. A failure in either of the first
        /// two only shows an error and stops.
        /// </summary>
        public bool ProcessActivationState()
        {
            string tekst;
            int result = KomBRIRERIX.LoadActivationState();
            if (result != BrirerixErrorCodes.ERRVAL_NO_ERROR)
            {
                MessageBox.Show("Wystąpił błąd podczas uruchamiania modułu aktywacyjnego!\n\nPrzyczyną może być źle zainstalowana aplikacja.\nSpróbuj zainstalować ponownie aplikację.\n\nJeśli problem nadal występuje, skontaktuj się z firmą Solveno.\n(kod błędu A" + result + ")",
                    MutexWindowTitle, MessageBoxButton.OK, MessageBoxImage.Hand);

                return true;
            }

            if (!KomBRIRERIX.CheckMAPPVersion())
            {
                MessageBox.Show("Nieprawidłowa wersja modułu aktywacyjnego!\n\nPobierz uaktualnienie z naszej strony\nwww.solveno.pl -> Aktywacja -> Uaktualnienia\n(kod błędu A" + result + ")",
                        MutexWindowTitle, MessageBoxButton.OK, MessageBoxImage.Hand);

                return true;
            }

            // For an active app both warnings are advisory, except that accepting the yearly
            // verification prompt starts the wizard and stops the app. ActivationTimeUp is tested
            // first, so no YearPass prompt appears when both flags are set.
            if (KomBRIRERIX.Active)
            {
                if (KomBRIRERIX.RunFromActWindow)
                    return false; //jesteśmy już zaaktywowani z poziomu okienka aktywacji

                if (KomBRIRERIX.ActivationTimeUp)
                {
                    tekst = "Zbliża się koniec okresu aktywności!\n\nAplikacja będzie działać jeszcze " + TextDaysWillRun(KomBRIRERIX.DaysCountDown) + "\n\nJeśli chcesz dalej używać aplikacji, zakup przedłużenie działania.\nNastępnie uruchom kreatora aktywacji, który znajduje się w menu Start\nw katalogu z programem. Wybierz pozycję z dopiskiem Aktywacja.";
                    MessageBox.Show(tekst, MutexWindowTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                else if (KomBRIRERIX.YearPass)
                {
                    tekst = "Minął rok od ostatniej aktywacji programu.\nWymagana jest, weryfikacja legalności.\n\nMożesz odłożyć to na później, jednak masz na to jeszcze " +
                            TextDaysWillRun(KomBRIRERIX.DaysCountDown) + "\n\nCzy chcesz teraz przejść do kreatora aktywacji?";

                    // Declining the prompt leaves the app running for this start.
                    if (MessageBox.Show(tekst, MutexWindowTitle, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    {
                        KomBRIRERIX.RunActivation(true,DataToBrirerix);
                        return true;
                    }
                }
            }
            else
            {
                // The message names the cause: the period ran out, verification was missed, or the
                // app was never activated.
                if (KomBRIRERIX.ActivationTimeUp)
                    tekst = "Okres działania aplikacji zakończył się.\n\nAby dalej korzystać z aplikacji musisz ponownie ją aktywować.\n\nCzy chcesz przejść teraz do kreatora aktywacji?";
                else if (KomBRIRERIX.YearPass)
                    tekst = "Weryfikacja nie została wykonana w wyznaczonym czasie.\n\nAby dalej korzystać z aplikacji musisz ponownie ją aktywować.\n\nCzy chcesz przejść teraz do kreatora aktywacji?";                
                else
                    tekst = "Aplikacja nieaktywna.\n\nAby korzystać z aplikacji musisz ją aktywować.\n\nCzy chcesz przejść teraz do kreatora aktywacji?";                                

                if (MessageBox.Show(tekst, MutexWindowTitle, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    KomBRIRERIX.RunActivation(true, DataToBrirerix);
                }

                // An inactive app stops whatever the user answers.
                return true;
            }
            return false;
        }
    }
}
