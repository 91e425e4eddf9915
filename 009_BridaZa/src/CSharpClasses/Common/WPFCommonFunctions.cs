using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Runtime.InteropServices;
using System.Security;
using System.Globalization;
using System.Reflection;

using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Data;
using System.Security.Cryptography;
using System.Windows.Documents;
using System.Data;

namespace CSharpClasses.Common
{
    public static class WPFCommonFunctions
    {
        [FlagsAttribute]
        internal enum AssocF
        {
            None = 0x00000000,
            Init_NoRemapCLSID = 0x00000001,
            Init_ByExeName = 0x00000002,
            Open_ByExeName = 0x00000002,
            Init_DefaultToStar = 0x00000004,
            Init_DefaultToFolder = 0x00000008,
            NoUserSettings = 0x00000010,
            NoTruncate = 0x00000020,
            Verify = 0x00000040,
            RemapRunDll = 0x00000080,
            NoFixUps = 0x00000100,
            IgnoreBaseClass = 0x00000200
        }

        internal enum AssocStr
        {
            Command = 1,
            Executable,
            FriendlyDocName,
            FriendlyAppName,
            NoOpen,
            ShellNewValue,
            DDECommand,
            DDEIfExec,
            DDEApplication,
            DDETopic
        }

        internal const string SHLWAPI_DLL = "Shlwapi.dll";

        [DllImport(SHLWAPI_DLL, SetLastError = false, CharSet = CharSet.Unicode)]
        private static extern uint AssocQueryString(AssocF flags, AssocStr str,
        string pszAssoc, string pszExtra, [Out] StringBuilder pszOut, ref uint pcchOut);

        /// <summary>
        /// Finds a setter in a particular style
        /// </summary>
        /// <param name="style">Style in which to search</param>
        /// <param name="dependencyProperty">Setter's dependency property</param>
        /// <returns>The found setter, if found; otherwise null</returns>
        public static Setter FindSetterInStyle(Style style, DependencyProperty dependencyProperty)
        {
            // Only plain Setter entries are matched; other setter kinds in the collection are
            // skipped. Returns null when none is found.
            return style.Setters.FirstOrDefault(el => el is Setter && (el as Setter).Property == dependencyProperty) as Setter;
        }
        /// <summary>
        /// Finds a setter in a particular style
        /// </summary>
        /// <param name="style">Style in which to search</param>
        /// <param name="propertyName">Setter's dependency property name!</param>
        /// <returns>The found setter, if found; otherwise null</returns>
        public static Setter FindSetterInStyle(Style style, string propertyName)
        {
            return style.Setters.FirstOrDefault(el => el is Setter && (el as Setter).Property.Name == propertyName) as Setter;
        }

        /// <summary>
        /// Sprawdza czy elem należy do parent
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static bool HasParent(DependencyObject elem, FrameworkElement parent)
        {
            if (elem == null) return false;
            DependencyObject p = VisualTreeHelper.GetParent(elem);
            if (p == null) return false;
            if (p == parent) return true;
            // Walks the visual tree upward, so elements linked only in the logical tree are not
            // detected.
            return HasParent(p, parent);
        }
        /// <summary>
        /// Method allows of removing FrameworkElement from parent container.  Containing the removing of children from a container and content properties assignment.
        /// </summary>
        /// <param name="child"></param>
        /// <returns></returns>
        public static bool RemoveFromParent(FrameworkElement child)
        {
            // Element has no parent, so removing is completed
            DependencyObject parent = child.Parent;
            // A missing parent counts as a successful removal.
            if (parent == null) return true;

            // Removing from parent it will depend
            if (parent is Panel)
            {
                // Panel controls - our masters
                ((Panel)parent).Children.Remove(child);
            }
            else if (parent is Decorator)
            {
                // Border controls
                ((Decorator)parent).Child = null;
            }
            else if (parent is ContentControl)
            {
                // ContentControls
                ((ContentControl)parent).Content = null;
            }
            else if (parent is ContentPresenter)
            {
                // ContentPresenter
                ((ContentPresenter)parent).Content = null;
            }
            else
            {
                // Unknown conteiner control
                throw new Exception("RemoveFromParent: Nieobsłuzony typ " + parent.GetType().ToString());
            }

            // Removing from parent is completed only if we no longer have parent
            return child.Parent == null;
        }

        /// <summary>
        /// Czyszczenie ze styli wszystkich dzieci dla elementu. Usuwamy wszystkie referencje do custom resources
        /// rekurencyjnie wyszukuje dzieci ale nie redefiniuje styli.
        /// </summary>
        /// <param name="elem">Dependency Object to render</param>
        public static void RemoveStyleInChildren(DependencyObject elem, bool clearAll = false)
        {
            List<DependencyObject> children = GetAllChildren(elem);
            foreach (var child in children)
            {
                if (child == null) continue;
                // Only user controls and the named section control lose their resources; the
                // recursion still continues into every child.
                if (child is UserControl || child.GetType().Name == "KSekcjaBoxControl")
                {
                    ClearResources(child as FrameworkElement);
                }
                RemoveStyleInChildren(child, clearAll);
            }
        }
        /// <summary>
        /// Usunięcie referencji do zasobów/resources list
        /// </summary>
        /// <param name="elem"></param>
        private static void ClearResources(FrameworkElement elem)
        {
            if (elem != null)
            {
                if (elem.Resources.Count > 0) elem.Resources.Clear();
                if (elem.Resources.MergedDictionaries.Count > 0) elem.Resources.MergedDictionaries.Clear();
            }
        }
        /// <summary>
        /// Zwraca Elementy dzieci obiektu DependencyObject
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static List<DependencyObject> GetAllChildren(DependencyObject obj)
        {
            List<DependencyObject> children = new List<DependencyObject>();
            if (obj is Panel)
            {
                // Only logical content is collected: panel children, a decorator child, or content
                // that is itself a DependencyObject.
                foreach (DependencyObject element in ((Panel)obj).Children)
                {
                    children.Add(element);
                }
            }
            else if (obj is Decorator)
            {
                // A decorator without a child adds null, which callers must skip.
                children.Add(((Decorator)obj).Child);
            }
            else if (obj is ContentControl && ((ContentControl)obj).Content is DependencyObject)
            {
                children.Add((DependencyObject)((ContentControl)obj).Content);
            }
            else if (obj is ContentPresenter && ((ContentPresenter)obj).Content is DependencyObject)
            {
                children.Add((DependencyObject)((ContentPresenter)obj).Content);
            }
            return children;
        }

        /// <summary>
        /// Szukanie wszściostkich dzieci typu T w elemencie DependencyObject 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="depObj"></param>
        /// <returns></returns>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                // Depth-first: each matching child is yielded before its own descendants.
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    var child = VisualTreeHelper.GetChild(depObj, i);

                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }


        /// <summary>
        /// Wyszukuje DataRowView z danego wiersza
        /// </summary>
        /// <param name="dataView">Zrodlo danych</param>
        /// <param name="keyColumnName">Nazwa klucza w źródle</param>
        /// <param name="searchForKey">Klucz (primary key) do wyszukania</param>
        /// <returns>Zwraca wiersz lub null</returns>
        public static System.Data.DataRowView FindRowViewF(System.Data.DataView dataView, string keyColumnName, Int32 searchForKey)
        {
            int indexColumnKey = dataView.Table.Columns.IndexOf(keyColumnName);
            foreach (DataRowView row in dataView)
            {
                // Throws if the key column is missing or its values are not Int32.
                if ((Int32)row[indexColumnKey] == searchForKey)
                {
                    return row;
                }
            }
            return null;
        }

        /// <summary>
        /// Wyszukuje wszystkie DataRowView z danego wiersza
        /// </summary>
        /// <param name="dataView">Zrodlo danych</param>
        /// <param name="keyColumnName">Nazwa klucza w źródle</param>
        /// <param name="searchForKey">Klucz (primary key) do wyszukania</param>
        /// <returns>Zwraca wiersze lub null</returns>
        public static List<DataRowView> FindRowsViewF(System.Data.DataView dataView, string keyColumnName, Int32 searchForKey)
        {
            List<DataRowView> dataRowsView = new List<DataRowView>();
            int indexColumnKey = dataView.Table.Columns.IndexOf(keyColumnName);
            foreach (DataRowView row in dataView)
            {
                if ((Int32)row[indexColumnKey] == searchForKey)
                {
                    dataRowsView.Add(row);
                }
            }
            // Returns null, not an empty list, when nothing matches.
            if (dataRowsView.Count == 0)
            {
                return null;
            }
            return dataRowsView;
        }

        /// <summary>
        /// Konwersja string to SecureString
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static SecureString convertStringToSecureString(string str)
        {
            var secureStr = new SecureString();
            // A null string throws here; an empty one yields an empty SecureString.
            if (str.Length > 0)
            {
                foreach (var c in str.ToCharArray()) secureStr.AppendChar(c);
            }
            return secureStr;
        }
        /// <summary>
        /// Konwersja secureString to string
        /// </summary>
        /// <param name="ss"></param>
        /// <returns></returns>
        public static string convertSecureStringToString(SecureString ss)
        {
            IntPtr bstr = IntPtr.Zero;
            try
            {
                bstr = Marshal.SecureStringToGlobalAllocUnicode(ss);
                return Marshal.PtrToStringUni(bstr);
            }
            finally
            {
                // The unmanaged copy is zeroed and freed even if conversion fails; freeing a zero
                // pointer does nothing.
                Marshal.ZeroFreeGlobalAllocUnicode(bstr);
            }
        }
        /// <summary>
        /// Tworzy Binding do kontrolki
        /// </summary>
        /// <param name="control">Kontrolka owner</param>
        /// <param name="depProperty">Dependency Property</param>
        /// <param name="path">Source path</param>
        /// <param name="source">Source</param>
        /// <param name="bindingMode">Sposób bindowania</param>
        public static bool CreateBinding(FrameworkElement control, DependencyProperty depProperty, string path, object source, BindingMode bindingMode = BindingMode.TwoWay)
        {
            if (control == null || depProperty == null) return false;
            // The source updates on every change, not on focus loss.
            Binding binding = new Binding(path) { Source = source, Mode = bindingMode, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            control.SetBinding(depProperty, binding);
            return true;
        }
        /// <summary>
        /// Goofy tool for calculating a hash
        /// </summary>
        /// <param name="str"></param>
        /// <param name="salt"></param>
        /// <returns></returns>
        public static string CalculateHash(string str, string salt)
        {
            // The salt is appended to the text before hashing; the result is Base64 of the SHA-256
            // digest.
            byte[] bytes = Encoding.UTF8.GetBytes(str + salt);
            var sha256hashstring = new SHA256Managed();
            return Convert.ToBase64String(sha256hashstring.ComputeHash(bytes));
        }

        public static byte[] GetHash(string inputString)
        {
            HashAlgorithm hashAlgorithm = MD5.Create();
            return hashAlgorithm.ComputeHash(Encoding.UTF8.GetBytes(inputString));
        }

        public static string GetHashString(string inputString)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // Two uppercase hex digits per byte, so the MD5 result is 32 characters.
            foreach (byte b in GetHash(inputString))
                stringBuilder.Append(b.ToString("X2"));
            return stringBuilder.ToString();
        }
        /// <summary>
        /// Normalizuje ciag znaków usuwając wszelkie znaki spoza charset L
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string NormalizeString(string s)
        {
            StringBuilder sb = new StringBuilder(s.Normalize(NormalizationForm.FormD));
            // After FormD decomposition combining marks are separate chars; removing one shifts
            // the next char into index i, which the loop increment then skips, so consecutive
            // marks can remain.
            for (int i = 0; i < sb.Length; ++i)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(sb[i]) == UnicodeCategory.NonSpacingMark)
                    sb.Remove(i, 1);
            }
            return sb.ToString();
        }

        internal static string FindAssocation(AssocStr association, string extension)
        {
            uint length = 0;
            // The first call, with no buffer, only asks for the required length; the return value
            // 1 is what this code treats as success for it.
            if (AssocQueryString(AssocF.None, association, extension, null, null, ref length) != 1)
                return string.Empty;
            var returnValue = new StringBuilder((int)length);
            return
            AssocQueryString(AssocF.None, association, extension, null, returnValue,
                             ref length) != 0
                ? string.Empty
                : returnValue.ToString();
        }

        internal static bool ShlwapiIsLoaded()
        {
            try
            {
                ProcessModuleCollection procModules = Process.GetCurrentProcess().Modules;
                string moduleName = SHLWAPI_DLL.ToLower();
                bool found = false;
                foreach (ProcessModule procModule in procModules)
                {
                    // Module names are compared case-insensitively; the whole list is scanned even
                    // after a match.
                    if (procModule.ModuleName.ToLower() == moduleName)
                    {
                        found = true;
                    }
                }
                if (!found)
                {
                    throw new DllNotFoundException("Nie można znaleść " + SHLWAPI_DLL);
                }
                // Prelink binds the native entry point now, so a missing export surfaces here and
                // is turned into false instead of failing at the first call.
                MethodInfo method = typeof(WPFCommonFunctions).GetMethod("AssocQueryString", BindingFlags.Static | BindingFlags.NonPublic);
                if (method == null) return false;
                Marshal.Prelink(method);
            }
            catch (DllNotFoundException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Sprawdza czy aktualna maszyna ma obsługę plików PADF.
        /// </summary>
        /// <returns></returns>
        internal static bool CanOpenPDF()
        {
            if (ShlwapiIsLoaded())
            {
                // An empty friendly application name for .pdf is treated as no associated viewer.
                if (string.IsNullOrEmpty(FindAssocation(AssocStr.FriendlyAppName, ".pdf")))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        private static Assembly _assembly;
        private static string _product;
        private static string _tittle;
        private static string _version;
        private static void setAssembly()
        {
            // The attributes are read once and cached; a missing product, title or file version
            // attribute throws on the first access.
            if (_assembly == null)
            {
                _assembly = Assembly.GetExecutingAssembly();
                _product = ((System.Reflection.AssemblyProductAttribute)_assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), false)[0]).Product;
                _tittle = ((System.Reflection.AssemblyTitleAttribute)_assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyTitleAttribute), false)[0]).Title;
                _version = ((System.Reflection.AssemblyFileVersionAttribute)_assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyFileVersionAttribute), false)[0]).Version;
            }
        }
        /// <summary>
        /// Return Assembly version
        /// </summary>
        /// <returns></returns>
        public static string GetAssemblyVersion()
        {
            setAssembly();
            return _version;
        }
        /// <summary>
        /// Return Assembly Product Name
        /// </summary>
        /// <returns></returns>
        public static string GetAssemblyProduct()
        {
            setAssembly();
            return _product;
        }
        /// <summary>
        /// Return Assembly Tittle
        /// </summary>
        /// <returns></returns>
        public static string GetAssemblyTittle()
        {
            setAssembly();
            return _tittle;
        }
    }
}
