using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace CSharpClasses.BRIRERIX
{

    /// <summary>
    ///  Klasa do komunikacji z programem BrireRix.exe bezpośrednio z programu lub brirerix.exe poprzez program.
    ///  Po przekazaniu danych do smaej aplikacji wysyłana jest prośba o przekazanie odpowiedzi,
    ///  więc czekamy na odpowiedź i ją otrzymujemy.
    /// </summary>
    internal class KomunikacjaBRIRERIX
    {
        /// <summary>
        /// The constructors and setters require the full code to be exactly this long. KodProd
        /// takes the first 5 characters and KodAktualizacji takes the sixth.
        /// </summary>
        public const int EAK_KOD3N3W_DL = 6;                //długość łańcucha kodu aktywacji
        public const int EAK_KODPROD_DL = 5;                //długość łańcucha kodu produktu

        protected string sBRIRERIXExePath;                     //ścieżka do modułu aktywacyjnego
        protected string sAppExePath;                       //ścieżka do programu

        //aktywacja
        protected string sKod3n3w;                          //6-znakowe -> EAK_KOD3N3W_DL
        protected uint iIdentProd;                          //fizyczny identyfikator aktywacji
        protected string sAppRegKey;                        //klucz ścieżki dla aplikacji w rejestrze _LOCAL_MACHINE (nie odkrywany dynamicznie)

        //odpowiedź
        protected bool bActive;                             //czy produkt aktywny
        protected bool bTrial;                              //czy trial
        protected bool bTrialElapsed;                       //czy trial już wykorzystany
        protected bool bTimeLimit;                          //czy aktywacja czasowa
        protected int iDaysCountDown;                       //ile jeszcze dni (aktywacji czasowej)
        protected bool bTimeUpWarning;                      //czy gotowy do wyświetlenia komunikat
        protected int iLastTime;                            //dane czasowe (+ weryfikacja oszustwa) - czas w minutach

        protected bool bRunFromActWindow;                   //Czy Wywołanie aplikacji z okna wenątrz kluczowej logiki aktywacyjnej

        protected string sDataFromMyself;                   //Optional, data returned with /ar=<data>

        protected string sDaneDod;                          //Informacje dodatkowe wg specyfikacji

        protected uint iMAPPVer;                            //Version of MAPP module (used for support purpose)

        public int ApplicationReturnValue;                  //wartość zwracana przez aplikację po obsłużeniu zadania z linii komend

        //---//

        public KomunikacjaBRIRERIX()
        {
            // The placeholder has the full 6-character length, so KodProd and KodAktualizacji can
            // read it without throwing.
            sKod3n3w = "OOOOOO";
            iIdentProd = 0;
            sAppRegKey = "";
            sAppExePath = FunkcjeBRIRERIX.GetApplicationExePath();
            ResetAParams();
            bRunFromActWindow = false;
        }

        /// <summary>
        /// Konstruktor klasy, ustawienie parametrów komunikacji z brirerix.exe
        /// </summary>
        /// <param name="Kod3n3w">6-znakowy krótki wykrótki kod programu</param>
        /// <param name="IdentProd">Fizyczny identyfikator aplikacji zabezpieczonej systemem aktywacji</param>
        public KomunikacjaBRIRERIX(string Kod3n3w, uint IdentProd)
        {
            // IdentProd must be in the range 0..16384. A null Kod3n3w fails here with
            // NullReferenceException, not ArgumentException.
            if (Kod3n3w.Length != EAK_KOD3N3W_DL || IdentProd > 16384)
            {
                throw new System.ArgumentException("Błędna wartość argumentu!");
            }
            sKod3n3w = Kod3n3w;
            iIdentProd = IdentProd;
            // This must come after sKod3n3w is assigned, because KodProd is derived from it.
            sAppRegKey = FindAppRegKeyName(KodProd);
            // An empty result from the progs registry lookup means the product has no registered
            // key, and construction fails.
            if (sAppRegKey == "")
            {
                throw new System.Collections.Generic.KeyNotFoundException("Brak informacji o aplikacji!");
            }
            sAppExePath = FunkcjeBRIRERIX.GetApplicationExePath();
            ResetAParams();
            bRunFromActWindow = false;
        }

        /// <summary>
        /// Przygotowanie klasy do komunikacji z BrireRix w oparciu o zainicjalizoway obiekt staleBRIRERIX
        /// </summary>
        /// <param name="staleBRIRERIX">Obiekt zawierający parametry potrzebne do obsługi aktywacji w programie</param>
        public KomunikacjaBRIRERIX(StaleBRIRERIX staleBRIRERIX)
        {
            // Unlike the other constructor, the registry key is taken from the constants object
            // and is not looked up in the registry.
            if (staleBRIRERIX.APP_KOD3N3W.Length != EAK_KOD3N3W_DL ||
                string.IsNullOrEmpty(staleBRIRERIX.APP_REGKEY) ||
                staleBRIRERIX.APP_IDENTPROD > 16384)
            {
                throw new ArgumentException("Błędna wartość argumentu!");
            }
            sKod3n3w = staleBRIRERIX.APP_KOD3N3W;
            iIdentProd = staleBRIRERIX.APP_IDENTPROD;
            sAppRegKey = staleBRIRERIX.APP_REGKEY;
            sAppExePath = FunkcjeBRIRERIX.GetApplicationExePath();
            ResetAParams();
            bRunFromActWindow = false;
        }

        /// <summary>
        /// Zerowanie wszystkich (option parameters)
        /// </summary>
        protected void ResetAParams()
        {
            // These are the answer fields. LoadActivationState, SetParams and SetParamsAFR clear
            // them first, so a failed or rejected query leaves everything false or zero.
            iLastTime = 0;
            iDaysCountDown = 0;
            bTimeLimit = false;
            bTimeUpWarning = false;
            bActive = false;
            bTrial = false;
            bTrialElapsed = false;
            sDaneDod = "";
        }

        /// <summary>
        /// Sprawdzenie parametrów przekazanych wraz z wywołaniem programu i wykonanie ewentualnej niezbędnej akcji,
        /// czy praca z systemem może być kontynuowana
        /// </summary>
        /// <param name="CloseApp">Informacja, czy należy zakończyć pracę programu przy wykorzystywaniu BrireRix.exe</param>
        /// <returns>Kod wyniku, 0 - kontynuować</returns>
        public int CheckCommandLine(out bool CloseApp)
        {
            // /aa is checked first and wins over every other switch. It starts the activation
            // window and always asks the caller to close.
            string sParamTmp;
            CloseApp = false;
            if (FunkcjeBRIRERIX.GetCommandLineParamData(StaleBRIRERIX.EAKCOMM_APP_CL_AKT, out sParamTmp))   // running for check valid activation value
            {
                CloseApp = true;
                return RunActivation(false);
            }

            // /at= carries an encoded task from the activation module. Whether to close is decided
            // by DecodeCLAppTask.
            if (FunkcjeBRIRERIX.GetCommandLineParamData(StaleBRIRERIX.EAKCOMM_APP_CL_PARAM, out sParamTmp))   // zadanie od modułu aktywacyjnego
            {
                CloseApp = DecodeCLAppTask(sParamTmp);
            }
            else if (FunkcjeBRIRERIX.GetCommandLineParamData(StaleBRIRERIX.EAKCOMM_APP_CL_EAKRUN, out sParamTmp))   // uruchomienie z okna aktywacji
            {
                // Only the launch origin is recorded here. The optional /ar= payload is kept as
                // passed, for DataFromMyself.
                bRunFromActWindow = true;
                if (FunkcjeBRIRERIX.GetCommandLineParamData(StaleBRIRERIX.EAKCOMM_APP_CL_EAKRUN_AR, out sParamTmp))
                {
                    sDataFromMyself = sParamTmp;
                }
            }

            // 0 means continue. A nonzero value comes only from RunActivation on the /aa path, for
            // example 1021.
            return 0;
        }

        /// <summary>
        /// Odbiór odpowiedzi wraz z DaneDod
        /// </summary>
        /// <param name="ParamDataLSCH"></param>
        protected bool DecodeCLAppTask(string ParamDataLSCH)
        {
            // ApplicationReturnValue is cleared first, so any early return leaves 0 as the process
            // result.
            ApplicationReturnValue = 0;
            if (ParamDataLSCH == "")    //brak danych do prawcy, brak możliwości weryfikacji, stop!
            {
                // An empty payload is the only case that tells the caller to keep running.
                return false;
            }
            Dictionary<string, string> lsnvDict = null;
            if (FunkcjeBRIRERIX.DecodeStringFromLSCH(out ParamDataLSCH, ref ParamDataLSCH, StaleBRIRERIX.EAKCOMM_APP_CL_PARAM_XORAA, false)) //odszyfrowanie
            {
                lsnvDict = FunkcjeBRIRERIX.ConvertFromLSNV(ParamDataLSCH, null);  //dekodowanie z wyłuskaniem słownika
            }

            // A payload that cannot be decoded still reports true, so the app closes without
            // answering.
            if (lsnvDict == null)                   //nie udało się odkodować
            {
                return true;
            }
            // A decoded payload without a T or K entry throws KeyNotFoundException here.
            if (lsnvDict["T"] == "I")       //wracające dane identyfikacyjne      
            {
                if (lsnvDict["K"] == KodProd) //odpowiedź jest przeznaczona dla tej aplikacji
                {
                    // The answer packs the type, the sixth code character and the 16-bit product
                    // id into one value, intended as the process exit code.
                    ApplicationReturnValue = (int)FunkcjeBRIRERIX.PackReturnAnswer112(StaleBRIRERIX.EAKCOMM_APP_ANSWT_IDENTPROD, (byte)sKod3n3w[EAK_KODPROD_DL], (UInt16)iIdentProd);
                }
                else
                {
                    // 0 with 65535 is the reply when the request names a different product.
                    ApplicationReturnValue = (int)FunkcjeBRIRERIX.PackReturnAnswer112(StaleBRIRERIX.EAKCOMM_APP_ANSWT_IDENTPROD, 0, 65535);  //odpowiedź dla innej aplikacji
                }
                System.Threading.Thread.Sleep(200);  //chwilka na przygotowanie systemu

            }
            return true;
        }

        /// <summary>
        /// The lookup order is the app's own registry key, then the shared brirerix key, then
        /// brirerix.exe next to the application. The first existing file wins.
        /// </summary>
        protected bool LoadBRIRERIXPath()          //sprawdzi, czy jest gdzieś zainstalowana EAKTyk.xe
        {
            string AppDir;
            FunkcjeBRIRERIX.Reg32GetStringValue(RegistryHive.LocalMachine, "SOFTWARE\\SolveNo\\" + this.sAppRegKey, "aktykpath", out this.sBRIRERIXExePath);
            // File.Exists returns false for null, so a missing registry value just falls through
            // to the next candidate.
            if (sBRIRERIXExePath != string.Empty && File.Exists(sBRIRERIXExePath)) return true;
            FunkcjeBRIRERIX.Reg32GetStringValue(RegistryHive.LocalMachine, "SOFTWARE\\SolveNo\\brirerix", "aktykpath", out this.sBRIRERIXExePath);
            if (sBRIRERIXExePath != string.Empty && File.Exists(sBRIRERIXExePath)) return true;
            //szukanie w katalogu aplikacji
            AppDir = Path.GetDirectoryName(this.sAppExePath);
            sBRIRERIXExePath = AppDir + Path.DirectorySeparatorChar + "brirerix.exe";
            if (File.Exists(sBRIRERIXExePath)) return true;
            return false;
        }

        /// <summary>
        /// This overload starts the module and returns as soon as the process has started, without
        /// reading an exit code.
        /// </summary>
        protected bool BRIRERIXSendReceive(string paramData)
        {
            UInt32 retVal;
            return BRIRERIXSendReceive(paramData, out retVal, false);
        }

        /// <summary>
        /// Returns false if the process cannot be started (any exception) or does not exit within
        /// 30 s. In those cases returnAnswer stays 0.
        /// </summary>
        protected bool BRIRERIXSendReceive(string paramData, out UInt32 returnAnswer, bool waitForAnswer = true)
        {
            returnAnswer = 0;
            try
            {
                System.Diagnostics.Process p = System.Diagnostics.Process.Start(sBRIRERIXExePath, StaleBRIRERIX.EAKCOMM_EAK_CL_PARAM_RUN + paramData);
                if (waitForAnswer)
                {
                    if (p.WaitForExit(30000))   //czeka 30 sekund
                    {
                        returnAnswer = (UInt32)p.ExitCode;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Pierwszy element wywoływany przez program w celu aktywacji
        /// </summary>
        /// <param name="RunAppAfterReturn">Czy po powrocie do programu zostanie zlecone uruchomienie programu z danymi do "siebie"</param>
        /// <param name="dataToMyself">Optional, needs {RunAppAfterReturn}=true otherwise field will be ignored, after return will be throw by parameter "/ar="</param>
        /// <returns></returns>
        public int RunActivation(bool RunAppAfterReturn, string dataToMyself = null)
        {
            // 1021 covers both "module not found" and "module could not be started".
            if (!LoadBRIRERIXPath()) return 1021;
            //tu odpala brirerix.exe
            Dictionary<string, string> lsnvDict = new Dictionary<string, string>();
            lsnvDict["T"] = "A";            //identyfikator 'T' dla aktywacji
            lsnvDict["K3"] = sKod3n3w;                            //identyfikator 'K3' dla aktywacji
            lsnvDict["I"] = FunkcjeBRIRERIX.PackDWORDToStr5(iIdentProd);    //identyfikator 'I' dla aktywacji
            if (RunAppAfterReturn)
            {
                // 5.ToString("X") gives the text "5".
                lsnvDict["U"] = 5.ToString("X");
                if (!string.IsNullOrEmpty(dataToMyself))
                {
                    lsnvDict["R"] = dataToMyself;
                }
            }
            string sParam = FunkcjeBRIRERIX.CodeStringToLSCH(FunkcjeBRIRERIX.ConvertToLSNV(lsnvDict), StaleBRIRERIX.EAKCOMM_EAK_CL_PARAM_RUNA_XORAA);
            // The module is not waited for here. Success only means it was started.
            if (!BRIRERIXSendReceive(sParam))
            {
                return 1021;
            }
            return 0;
        }

        //zapytanie do BrireRix.exe o dane dotycące aktywacji
        public int LoadActivationState()
        {
            // Return codes: 1021 means launch or timeout, 1023 means exit code 0, 1022 means a bad
            // or unknown answer, and 1014 means a registry read or write failed.
            ResetAParams();
            if (!LoadBRIRERIXPath()) return 1021;

            UInt32 BRIRERIXReturn;
            Dictionary<string, string> lsnvDict = new Dictionary<string, string>();
            lsnvDict["T"] = "Q";               //identyfikator 'T' dla zapytania o status
            lsnvDict["K3"] = sKod3n3w;                            //identyfikator 'K3' dla aktywacji
            lsnvDict["I"] = FunkcjeBRIRERIX.PackDWORDToStr5(iIdentProd);    //identyfikator 'I' dla aktywacji
            string sParam = FunkcjeBRIRERIX.CodeStringToLSCH(FunkcjeBRIRERIX.ConvertToLSNV(lsnvDict), StaleBRIRERIX.EAKCOMM_EAK_CL_PARAM_RUNA_XORAA);
            if (!BRIRERIXSendReceive(sParam, out BRIRERIXReturn)) return 1021;     //tu jest co najmniej pierwotna odpowiedź
            // An exit code of 0 is treated as "no answer data", separately from an unpackable one.
            if (BRIRERIXReturn == 0) return 1023;             //brak rozmiaru danych                 
            byte typAW;
            byte flagiAW;
            UInt16 ileAW;
            if (!FunkcjeBRIRERIX.UnpackReturnAnswer112(BRIRERIXReturn, out typAW, out flagiAW, out ileAW))
            {
                return 1022;
            }
            // Only answer type 1 is accepted, which is the same value as EAKCOMM_APP_ANSWT_VER.
            if (typAW != 1) return 1022;     //nie ten typ odpowiedzi od razu wyłącza
            string LastError;
            // The module leaves its encoded answer in the AppErd registry value. The reply is read
            // from there, not from the process output.
            if (!FunkcjeBRIRERIX.Reg32GetStringValue(RegistryHive.LocalMachine, "SOFTWARE\\SolveNo\\" + this.sAppRegKey, "AppErd", out LastError))
            {
                return 1014;
            }
            // AppErd is overwritten with the marker text right after reading, so an old answer
            // cannot be read a second time.
            if (!FunkcjeBRIRERIX.Reg32SetStringValue(RegistryHive.LocalMachine, "SOFTWARE\\SolveNo\\\\" + this.sAppRegKey, "AppErd", "www.solveno.pl"))
            {
                return 1014;
            }
            lsnvDict = null;
            // The 16-bit count from the exit code is passed in the position where other calls pass
            // the XOR constant.
            if (FunkcjeBRIRERIX.DecodeStringFromLSCH(out LastError, ref LastError, (uint)ileAW, false))  //odszyfrowanie
            {
                lsnvDict = FunkcjeBRIRERIX.ConvertFromLSNV(LastError, null);  //dekodowanie z wyłuskaniem słownika
            }
            if (lsnvDict == null || !lsnvDict.ContainsKey("S") || !lsnvDict.ContainsKey("L"))
            {
                return 1022;
            }
            // A missing or unparsable V counts as version 1. That is below APP_MAPP_MIN_VERSION
            // (3), so CheckMAPPVersion then returns false.
            if (!lsnvDict.ContainsKey("V") || !UInt32.TryParse(lsnvDict["V"], out iMAPPVer))
            {
                iMAPPVer = 1;
            }
            string ss;
            if (lsnvDict["S"] == "A")
            {
                // Without flag bit 0, status A is not taken as active. The method returns 0 with
                // all fields still reset.
                if ((flagiAW & 1) != 1) return 0; //nie będę ze sobą dyskutował
                bTrial = (lsnvDict.TryGetValue("B", out ss) && ss == "1") ? true : false;
                bTimeLimit = (lsnvDict["L"] == "1") ? true : false;
                UInt32 aaa;
                // In the answer, T holds the packed last time in minutes, not the request type. If
                // T is missing, the answer is rejected as a whole.
                if (!lsnvDict.TryGetValue("T", out ss) || !FunkcjeBRIRERIX.UnpackDWORDFromStr5(ss, out aaa)) return 1022;
                iLastTime = (int)aaa;
                lsnvDict.TryGetValue("R", out ss);
                FunkcjeBRIRERIX.UnpackDWORDFromStr5(ss, out aaa);
                iDaysCountDown = (int)aaa;
                bTimeUpWarning = (lsnvDict.TryGetValue("W", out ss) && ss == "1") ? true : false;
                lsnvDict.TryGetValue("D", out ss);
                sDaneDod = FunkcjeBRIRERIX.HexBToBinStr(ss);   //dane mogą być zapisane w postaci string z kodami znaków      
                // bActive is set only after T has been unpacked successfully.
                bActive = true;
            }
            else
            {
                // For any status other than A, only the limit, warning and trial-elapsed flags are
                // filled in. Active stays false.
                bTimeLimit = (lsnvDict["L"] == "1") ? true : false;
                bTimeUpWarning = (lsnvDict.TryGetValue("W", out ss) && ss == "1") ? true : false;
                bTrialElapsed = (lsnvDict.TryGetValue("BE", out ss) && ss == "1") ? true : false;
            }

            return 0;
        }

        //sprawdza, czy czas akceptowalny i - w przypadku akceptowalnego wyprzedzenia - aktualizuje czas o bierzący
        public bool RefreshLastTime()
        {
            //uproszczony - bez wariantu cyklicznego (różnego dla poszczególnych dni)
            int newTime = FunkcjeBRIRERIX.data_na_minutyOdZ(FunkcjeBRIRERIX.GetTimeGMT());
            // This compares minutes and changes only the in-memory value. For example, with
            // iLastTime 1000, a time of 995 is accepted without an update, while 993 fails because
            // 993 + 6 < 1000.
            if (newTime > iLastTime)
            {
                iLastTime = newTime;
            }
            else if (newTime + 6 < iLastTime)   // cofnięcie czasu poza margines tolerancji
            {
                return false;
            }
            return true;
        }

        //wyciągnięcie nazwy klucza w rejestrze LOCAL_MACHINE dla danego identyfikatora KodProd - 5-znakowego kodu produktu
        public string FindAppRegKeyName(string KodProd)
        {
            // Anything that is not exactly 5 characters gives an empty string without touching the
            // registry.
            if (KodProd == null || KodProd.Length != EAK_KODPROD_DL) return string.Empty;
            string keyData;
            // The product code is the value name under the progs key, and its data is the app's
            // registry key name.
            FunkcjeBRIRERIX.Reg32GetStringValue(RegistryHive.LocalMachine, StaleBRIRERIX.EAK_REGKEY_PROGS, KodProd, out keyData);
            return keyData;
        }

        /// <summary>
        /// Ustawianie paramatertów obsługi aktywacji
        /// </summary>
        /// <param name="Kod3n3w"></param>
        /// <param name="IdentProd"></param>
        /// <param name="AppRegKey"></param>
        public void SetParams(string Kod3n3w, UInt32 IdentProd, string AppRegKey)
        {
            // The answer fields are cleared before validation, so they are reset even when this
            // throws.
            ResetAParams();
            // For a uint, IdentProd <= 0 only rejects 0. The 16384 limit of the constructors is
            // not checked here.
            if (Kod3n3w == null || Kod3n3w.Length != EAK_KOD3N3W_DL || string.IsNullOrEmpty(AppRegKey) || IdentProd <= 0)
            {
                throw new ArgumentException("Błędna wartość argumentu!");
            }
            sKod3n3w = Kod3n3w;
            iIdentProd = IdentProd;
            sAppRegKey = AppRegKey;
        }

        /// <summary>
        /// Ustawianie paramatertów obsługi aktywacji, bez Registry Key dla aplikacji
        /// </summary>
        /// <param name="Kod3n3w"></param>
        /// <param name="IdentProd"></param>
        /// <returns>True if SUCCESS with Registry Key for app. False if FAULT Registry Key NOT FOUND</returns>
        public bool SetParamsAFR(string Kod3n3w, UInt32 IdentProd)
        {
            ResetAParams();
            if (Kod3n3w == null || Kod3n3w.Length != EAK_KOD3N3W_DL || IdentProd <= 0)
            {
                throw new ArgumentException("Błędna wartość argumentu!");
            }
            sKod3n3w = Kod3n3w;
            iIdentProd = IdentProd;
            // This must come after sKod3n3w is assigned, because KodProd reads it. The parameters
            // stay set even when false is returned.
            sAppRegKey = FindAppRegKeyName(KodProd);
            return !string.IsNullOrEmpty(sAppRegKey);
        }

        /// <summary>
        /// Weryfikacja minimalnej wersji modułu aktywacyjnego
        /// </summary>
        /// <returns></returns>
        public bool CheckMAPPVersion()
        {
            return (iMAPPVer >= (uint)StaleBRIRERIX.APP_MAPP_MIN_VERSION);
        }

        #region properties
        public bool Active
        {
            get { return bActive; }
        }
        public bool TimeLimit
        {
            get { return bTimeLimit; }
        }
        public int DaysCountDown
        {
            get { return iDaysCountDown; }
        }
        public bool TimeUpWarning
        {
            get { return bTimeUpWarning; }
        }
        public int LastTime
        {
            get { return iLastTime; }
        }
        public DateTime LastTimeDT
        {
            get { return FunkcjeBRIRERIX.minutyOdZ_na_date(iLastTime); }
        }
        public bool ActivationTimeUp
        {
            // The same warning flag means "activation time running out" with a time limit and
            // "year pass" without one.
            get { return bTimeLimit && bTimeUpWarning; }
        }
        public bool YearPass
        {
            get { return !bTimeLimit && bTimeUpWarning; }
        }
        public bool RunFromActWindow
        {
            get { return bRunFromActWindow; }
        }
        public string DaneDod
        {
            get { return sDaneDod; }
        }
        public string Kod3n3w
        {
            get { return sKod3n3w; }
        }
        public string KodProd
        {
            get { return sKod3n3w.Substring(0, EAK_KODPROD_DL); }
        }
        public char KodAktualizacji
        {
            get { return sKod3n3w[EAK_KODPROD_DL]; }
        }

        public uint IdentProd
        {
            get { return iIdentProd; }
        }
        public string AppRegKey
        {
            get { return sAppRegKey; }
        }
        public string DataFromMyself
        {
            get { return sDataFromMyself; }
        }
        #endregion
    }
}
