/*
 * Collects static WPF and general helpers that share no state: walking and editing the visual and
 * logical trees, styles and bindings, DataView row lookup, SecureString conversion, hashing and
 * accent stripping, assembly attribute reads, and packing of dotted versions into a ulong. The PDF
 * check runs in a fixed order: ShlwapiIsLoaded confirms the module is loaded and prelinks
 * AssocQueryString, then FindAssocation calls that function twice, first for the buffer size and
 * then for the text. Version strings round-trip through TryAssemblyVersionToUlong and
 * ConvertUlongToAssemblyVersionStr at 16 bits per part.
 */
using DalbeBex.Content.Documents.Primitive;
using DalbeBex.Diagnostic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Printing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;

namespace DalbeBex.Common
{
    public static class WPFCommonFunctions
    {
        #region Window

        /// <summary>
        /// Brings the application's main window to the front, restoring it when minimised; does
        /// nothing without one.
        /// </summary>
        public static void SetForegroundMainWindow()
        {
            Window? mainWindow = Application.Current?.MainWindow;
            if (mainWindow == null) return;
            // Restoring first makes the activated window visible rather than leaving it minimised.
            if (mainWindow.WindowState == WindowState.Minimized)
                mainWindow.WindowState = WindowState.Normal;
            mainWindow.Activate();
        }
        #endregion

        #region Style

        /// <summary>
        /// Looks only at this style's own Setters collection; setters from a BasedOn style or
        /// inside triggers are not searched, and null is returned when none matches.
        /// </summary>
        public static Setter? FindSetterInStyle(Style style, DependencyProperty dependencyProperty)
        {
            return style.Setters.
                FirstOrDefault(el => ((el is Setter setter) && (setter.Property == dependencyProperty))) as Setter;
        }

        /// <summary>
        /// Matches by the property's Name only, so same-named properties of different owner types
        /// are not told apart; the first such setter wins.
        /// </summary>
        public static Setter? FindSetterInStyle(Style style, string propertyName)
        {
            return style.Setters.
                FirstOrDefault(el => ((el is Setter setter) && (setter.Property.Name == propertyName))) as Setter;
        }
        #endregion

        #region Parent/Child

        /// <summary>
        /// Walks up the visual tree recursively, starting from elem's parent, so elem itself is
        /// never compared with parent; reaching the root returns false, so a null parent always
        /// ends false.
        /// </summary>
        public static bool HasParent(DependencyObject elem, FrameworkElement? parent)
        {
            if (elem == null)
            {
                return false;
            }

            DependencyObject? del = VisualTreeHelper.GetParent(elem);
            if (del == null)
            {
                return false;
            }

            if (del == parent)
            {
                return true;
            }

            return HasParent(del, parent);
        }

        /// <summary>
        /// Usuwa kontener z parenta, np. podstawia się null jako content parenta
        /// </summary>
        /// <summary>
        /// Splits a time-zone display name such as "(UTC+01:00) Warszawa" into its offset part and
        /// its place names.
        /// </summary>
        public static string[] splitTimeZoneName(string displayName)
        {
            // Splits at the first ')': for "(UTC+01:00) Warszawa" i is 10, giving "(UTC+01:00)"
            // and, after trimming, "Warszawa"; without ')' the offset part is empty and the whole
            // name becomes the place part.
            int i = displayName.IndexOf(')');
            if (i < 0)
                return new[] { string.Empty, displayName };
            return new[] { displayName.Substring(0, i + 1), displayName.Substring(i + 1).Trim() };
        }

        /// <summary>
        /// Detaches the element from its logical Parent in the way that parent type holds children:
        /// removed from a Panel's Children, or the Decorator child or
        /// ContentControl/ContentPresenter content set to null. Any other parent type throws.
        /// Returns true when there was no parent.
        /// </summary>
        public static bool RemoveFromParent(this FrameworkElement child)
        {
            DependencyObject? parent = child.Parent;
            if (parent == null)
            {
                return true;
            }

            if (parent is Panel parentPanel)
            {
                parentPanel.Children.Remove(child);
            }
            else if (parent is Decorator parentDecorator)
            {
                parentDecorator.Child = null;
            }
            else if (parent is ContentControl parentContentControl)
            {
                parentContentControl.Content = null;
            }
            else if (parent is ContentPresenter contentPresenter)
            {
                contentPresenter.Content = null;
            }
            else
            {
                throw new Exception("RemoveFromParent: Nieobsłużony typ " + parent.GetType().ToString());
            }
            // Re-reading Parent confirms that the detach took effect.
            return child.Parent == null;
        }

        /// <summary>
        /// Recurses through GetAllChildren, so it follows panel children, decorator children,
        /// element content and KPageWrapper page content rather than the visual tree; each
        /// UserControl, or element whose type is named KSekcjaBoxControl, met on the way gets its
        /// Resources cleared.
        /// </summary>
        public static void RemoveStyleInChildren(this DependencyObject elem, bool clearAll = false)
        {
            IList<DependencyObject> allChildren = GetAllChildren(elem);
            foreach (DependencyObject? child in allChildren)
            {
                // GetAllChildren adds a Decorator's Child even when it is null, so null entries
                // are skipped here.
                if (child == null)
                {
                    continue;
                }

                if (child is UserControl || child.GetType().Name == "KSekcjaBoxControl")
                {
                    // Setting Resources to null drops the element's local resource dictionary; its
                    // descendants are still visited by the recursive call below.
                    ClearResources((FrameworkElement)child);
                }
                RemoveStyleInChildren(child, clearAll);
            }
        }

        private static void ClearResources(FrameworkElement? elem)
        {
            if (elem != null)
            {
                elem.Resources = null;
            }
        }

        /// <summary>
        /// Returns only direct children, one level deep, as the container type exposes them;
        /// KPageWrapper is checked only when none of the framework container types match, and any
        /// other object, or null, gives an empty list.
        /// </summary>
        public static List<DependencyObject> GetAllChildren(DependencyObject? obj)
        {
            List<DependencyObject> children = new();
            if (obj is Panel parentPanel)
            {
                foreach (var item in parentPanel.Children)
                {
                    // Panel.Children holds UIElements, so each cast succeeds.
                    children.Add((DependencyObject)item);
                }
            }
            else if (obj is Decorator parentDecorator)
            {
                children.Add(parentDecorator.Child);
            }
            else if (obj is ContentControl parentContentControl && parentContentControl.Content is DependencyObject)
            {
                // Content that is plain data, such as a string or a view model, is not a
                // DependencyObject and is left out.
                children.Add((DependencyObject)parentContentControl.Content);
            }
            else if (obj is ContentPresenter parentContentPresenter && parentContentPresenter.Content is DependencyObject)
            {
                children.Add((DependencyObject)parentContentPresenter.Content);
            }
            else
            {
                if (obj is KPageWrapper pageWrapper && pageWrapper.PageContent != null)
                {
                    children.Add(pageWrapper.PageContent);
                }
            }
            return children;
        }

        /// <summary>
        ///  Enumerable rekurencyjna funkcja.
        /// </summary>
        /// <param name="obj">Obiekt wywołania</param>
        /// <param name="depth">Głębokość poszukiwań, -1 to "nielimitowane poszukiwanie"</param>
        public static IEnumerable<DependencyObject> EnumerableChildrenTree(DependencyObject? obj, int depth = -1)
        {
            // depth counts extra levels below the direct children: 0 yields only direct children,
            // 1 adds grandchildren, and -1 is decremented past 0 and never equals it, so the whole
            // subtree is walked. Each child is yielded before its own descendants.
            int objCount = VisualTreeHelper.GetChildrenCount(obj);
            for (int i = 0; i < objCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                yield return child;

                if (depth != 0)
                {
                    IEnumerable<DependencyObject> en = EnumerableChildrenTree(child, depth - 1);

                    if (en != null)
                    {
                        foreach (var e in en)
                        {
                            yield return e;
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Finds the TreeViewItem whose DataContext is item by a depth-first search, expanding each
        /// level so that its item containers are generated. Branches that do not hold item are
        /// collapsed again on the way back, so only the path to the found item stays expanded;
        /// returns null when nothing matches.
        /// </summary>
        public static TreeViewItem? GetTreeViewItem(this ItemsControl? container, object item)
        {
            if (container == null)
            {
                return null;
            }

            // Compares by reference; a matching root is returned only if it is a TreeViewItem, so
            // a TreeView whose own DataContext is item yields null.
            if (container.DataContext == item)
            {
                return container as TreeViewItem;
            }

            // Expanding makes the item generate containers for its children; a collapsed item has
            // none to search.
            if (container is TreeViewItem treeViewItem && !treeViewItem.IsExpanded)
            {
                container.SetValue(TreeViewItem.IsExpandedProperty, true);
            }

            // Applying the template lets FindName reach the ItemsHost part; when the template has
            // no part of that name, the visual tree is searched instead, and layout is forced once
            // if the presenter still has not been created.
            container.ApplyTemplate();
            ItemsPresenter? itemsPresenter = (ItemsPresenter?)container.Template.FindName("ItemsHost", container);
            if (itemsPresenter != null)
            {
                itemsPresenter.ApplyTemplate();
            }
            else
            {
                itemsPresenter = FindVisualChild<ItemsPresenter>(container);
                if (itemsPresenter == null)
                {
                    container.UpdateLayout();

                    itemsPresenter = FindVisualChild<ItemsPresenter>(container);
                }
            }

            // The items host panel is taken as the presenter's first visual child, the Panel that
            // holds the item containers.
            Panel? itemsHostPanel = (Panel)VisualTreeHelper.GetChild(itemsPresenter, 0);


            // Ensure that the generator for this panel has been created.
            _ = itemsHostPanel.Children;

            // With a VirtualizingStackPanel, containers exist only for items in view, so each
            // index must be brought into view before ContainerFromIndex can return it.
            VirtualizingStackPanel? virtualizingPanel = itemsHostPanel as VirtualizingStackPanel;

            for (int i = 0, count = container.Items.Count; i < count; i++)
            {
                TreeViewItem? subContainer;
                // Under virtualisation the item is scrolled into view first so that its container
                // is generated, and then that container is taken.
                if (virtualizingPanel != null)
                {
                    // This causes the visibility to be set to IsVisible = true for the item:
                    virtualizingPanel.BringIndexIntoViewPublic(i);

                    subContainer = (TreeViewItem?)container.ItemContainerGenerator.ContainerFromIndex(i);
                }
                else
                {
                    subContainer = (TreeViewItem?)container.ItemContainerGenerator.ContainerFromIndex(i);

                    // Bring the item into view so that the generator will create the TreeViewItem.
                    subContainer.BringIntoView();
                }

                if (subContainer != null)
                {
                    // Search the next level for the object.
                    TreeViewItem? resultContainer = GetTreeViewItem(subContainer, item);
                    if (resultContainer != null)
                    {
                        return resultContainer;
                    }
                    else
                    {
                        // Collapsing a searched branch that did not hold the item undoes the
                        // expansion made by the recursive call.
                        subContainer.IsExpanded = false;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Searches for a child dependency object from visual tree of the specific type.
        /// </summary>
        /// <typeparam name="T">The specific type.</typeparam>
        /// <param name="depObj">The dependency object.</param>
        /// <returns>The specific dependency object or null.</returns>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            // Yields in depth-first pre-order and keeps descending below a match, so elements of
            // type T nested inside another T are returned too; a null root yields nothing.
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T? childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when obj is a visual ancestor of child, walking up one parent at a time;
        /// child itself is not compared, and the walk ends at the root, where GetParent yields
        /// null.
        /// </summary>
        public static bool CheckDependencyObjectHasParent(this DependencyObject obj, DependencyObject child)
        {
            while (child != null)
            {
                child = VisualTreeHelper.GetParent(child);
                if (Equals(obj, child))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The search begins at child's parent, so child itself is never returned even when it is a
        /// TParent; null when no ancestor of that type exists.
        /// </summary>
        public static TParent? FindVisualParent<TParent>(this DependencyObject child)
          where TParent : DependencyObject
        {
            while (child != null)
            {
                DependencyObject t = VisualTreeHelper.GetParent(child);
                child = t;
                TParent? parent = child as TParent;
                if (parent != null)
                {
                    return parent;
                }
            }
            return null;
        }
        /// <summary>
        /// Depth-first: each child is tested before its own subtree, and the first match in that
        /// order is returned; null when none is found.
        /// </summary>
        public static T FindVisualChild<T>(Visual visual) where T : Visual
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(visual); i++)
            {
                Visual? child = (Visual)VisualTreeHelper.GetChild(visual, i);
                if (child != null)
                {
                    T? correctlyTyped = child as T;
                    if (correctlyTyped != null)
                        return correctlyTyped;

                    T descendent = FindVisualChild<T>(child);
                    if (descendent != null)
                        return descendent;
                }
            }
            return null;
        }

        /// <summary>
        /// Linear scan in the view's current sort and filter order, returning the first row whose
        /// key column equals searchForKey; the unboxing cast needs the column to hold Int32 values,
        /// since a DBNull or long cell throws InvalidCastException.
        /// </summary>
        public static DataRowView? FindRowViewF(DataView dataView, string keyColumnName, int searchForKey)
        {
            int keyIndex = dataView.Table.Columns.IndexOf(keyColumnName);
            foreach (DataRowView rowView in dataView)
            {
                if ((int)rowView[keyIndex] == searchForKey)
                {
                    return rowView;
                }
            }
            return null;
        }

        /// <summary>
        /// Same match rule as FindRowViewF, but collects every matching row; no match returns null
        /// rather than an empty list, so callers must check for null.
        /// </summary>
        public static List<DataRowView>? FindRowsViewF(DataView dataView, string keyColumnName, int searchForKey)
        {
            List<DataRowView> result = new();
            int keyIndex = dataView.Table.Columns.IndexOf(keyColumnName);
            foreach (DataRowView rowView in dataView)
            {
                if ((int)rowView[keyIndex] == searchForKey)
                {
                    result.Add(rowView);
                }
            }
            if (result.Count == 0)
            {
                return null;
            }
            return result;
        }

        public static SecureString? convertStringToSecureString(string str)
        {
            // An empty input gives an empty SecureString; MakeReadOnly is not called, so callers
            // can still append to the result.
            SecureString result = new SecureString();
            if (str.Length > 0)
            {
                foreach (var c in str.ToCharArray())
                {
                    result.AppendChar(c);
                }
            }       
            return result;
        }

        public static string? convertSecureStringToString(SecureString ss)
        {
            IntPtr valuePtr = IntPtr.Zero;
            try
            {
                // The characters are copied into unmanaged memory as UTF-16 and then into a
                // managed string; the finally block zeroes and frees that unmanaged copy even when
                // the conversion throws.
                valuePtr = Marshal.SecureStringToGlobalAllocUnicode(ss);
                return Marshal.PtrToStringUni(valuePtr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
            }
        }

        /// <summary>
        /// Returns false without binding only when control or depProperty is null;
        /// UpdateSourceTrigger.PropertyChanged writes each change back to the source at once
        /// instead of when the control loses focus.
        /// </summary>
        public static bool CreateBinding(FrameworkElement control, DependencyProperty depProperty, string path, object source, BindingMode bindingMode = BindingMode.TwoWay)
        {
            if (control == null || depProperty == null)
            {
                return false;
            }

            Binding b1 = new Binding(path)
            {
                Source = source,
                Mode = bindingMode,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            control.SetBinding(depProperty, b1);
            return true;
        }

        /// <summary>
        /// The salt is appended after the text, the UTF-8 bytes are hashed with SHA-256, and the
        /// 32-byte digest is returned as Base64, always 44 characters ending in one '='; equal str
        /// and salt always give the same result.
        /// </summary>
        public static string CalculateHash(string str, string salt)
        {
            byte[] md5Bytes = Encoding.UTF8.GetBytes(str + salt);
            return Convert.ToBase64String(SHA256.Create().ComputeHash(md5Bytes));
        }

        /// <summary>
        /// Metoda wyciągająca hash ze stringa
        /// </summary>
        /// <param name="inputString"></param>
        public static byte[] GetHash(string inputString)
        {
            return MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(inputString));
        }

        /// <summary>
        /// Each of the 16 MD5 bytes becomes two uppercase hex digits, so the result is 32
        /// characters long; a byte of 10, for example, becomes "0A".
        /// </summary>
        public static string GetHashString(string inputString)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in GetHash(inputString))
            {
                sb.Append(b.ToString("X2"));
            }

            return sb.ToString();
        }

        /// <summary>
        /// FormD splits precomposed letters into a base letter plus combining marks, and the marks
        /// (NonSpacingMark) are dropped: "Łódź" becomes "Łodz", because Ł has no decomposition and
        /// keeps its stroke. Decrementing i after Remove re-checks the character that shifted into
        /// the removed slot.
        /// </summary>
        public static string NormalizeString(string s)
        {
            StringBuilder st = new StringBuilder(s.Normalize(NormalizationForm.FormD));
            for (int i = 0; i < st.Length; i++)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(st[i]) == UnicodeCategory.NonSpacingMark)
                {
                    st = st.Remove(i, 1);
                    i--;
                }
            }
            return st.ToString();
        }

        /// <summary>
        /// Called twice by FindAssocation, first with pszOut null to learn the needed length
        /// through pcchOut, then with a buffer of that length; CharSet.Unicode binds the
        /// wide-character export.
        /// </summary>
        [DllImport(SHLWAPI_DLL, CharSet = CharSet.Unicode)]
        private static extern UInt32 AssocQueryString(AssocF flags, AssocStr str, string pszAssoc, string? pszExtra, [Out] StringBuilder? pszOut, ref UInt32 pcchOut);

        /// <summary>
        /// Names the library for both the DllImport and the module scan in ShlwapiIsLoaded, so the
        /// two stay in step.
        /// </summary>
        internal const string SHLWAPI_DLL = "Shlwapi.dll";

        #region Plik pdf
        /// <summary>
        /// Used WinApi functions for querying association with file.
        /// </summary>
        internal static string FindAssocation(AssocStr association, string extension)
        {
            uint pcchOut = 0;
            // With no output buffer the call only reports the required size, and a return of 1
            // (S_FALSE) is the expected result for that; any other return means no usable
            // association, and an empty string is returned.
            if (AssocQueryString(AssocF.None, association, extension, null, null, ref pcchOut) != 1)
            {
                return String.Empty;
            }

            // pcchOut now holds the length the API asked for; the second call must return 0 (S_OK)
            // for the buffer text to be used.
            StringBuilder pszOut = new System.Text.StringBuilder((int)pcchOut);
            if (AssocQueryString(AssocF.None, association, extension, null, pszOut, ref pcchOut) != 0)
            {
                return String.Empty;
            }
            return pszOut.ToString();
        }

        /// <summary>
        /// Bit flags for AssocQueryString; FindAssocation passes None, and Init_ByExeName and
        /// Open_ByExeName are the same bit, so either name sets 0x2.
        /// </summary>
        [Flags]
        internal enum AssocF
        {
            None = 0,
            Init_NoRemapCLSID = 0x1,
            Init_ByExeName = 0x2,
            Open_ByExeName = 0x2,
            Init_DefaultToStar = 0x4,
            Init_DefaultToFolder = 0x8,
            NoUserSettings = 0x10,
            NoTruncate = 0x20,
            Verify = 0x40,
            RemapRunDll = 0x80,
            NoFixUps = 0x100,
            IgnoreBaseClass = 0x200
        }

        /// <summary>
        /// Selects which string AssocQueryString returns; values count up from Command = 1, and
        /// CanOpenPDF asks for FriendlyAppName.
        /// </summary>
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

        /// <summary>
        /// Checks that Shlwapi.dll is among the modules already loaded in this process, comparing
        /// lower-cased names, and that AssocQueryString binds. Marshal.Prelink resolves the import
        /// now, so a missing library or entry point surfaces here as false instead of at the first
        /// real call. A DllNotFoundException, whether from the module check or from Prelink, is
        /// logged; any other exception returns false without logging.
        /// </summary>
        internal static bool ShlwapiIsLoaded()
        {
            try
            {
                ProcessModuleCollection p = Process.GetCurrentProcess().Modules;
                string ntdll_dll = SHLWAPI_DLL.ToLower();
                bool flag = false;
                foreach (var module in p)
                {
                    if (((ProcessModule)module!).ModuleName.ToLower() == ntdll_dll)
                    {
                        flag = true;
                    }
                }

                if (!flag)
                {
                    throw new DllNotFoundException("Nie można znaleść Shlwapi.dll");
                }

                // Looked up by name through reflection, so renaming AssocQueryString makes this
                // method return false.
                MethodInfo? mi = typeof(WPFCommonFunctions).GetMethod("AssocQueryString", BindingFlags.NonPublic | BindingFlags.Static);
                if (mi == null)
                {
                    return false;
                }

                Marshal.Prelink(mi);
            }
            catch (DllNotFoundException ex)
            {
                LogFile.Report(TraceEventType.Error, ex);
                return false;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True only when the Shlwapi check passes and a friendly application name is registered
        /// for the .pdf extension; FindAssocation returns an empty string both for failed calls and
        /// for a missing association.
        /// </summary>
        public static bool CanOpenPDF()
        {
            if (ShlwapiIsLoaded())
            {
                string progId = FindAssocation(AssocStr.FriendlyAppName, ".pdf");
                if (string.IsNullOrEmpty(progId))
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// The entry assembly must carry AssemblyFileVersionAttribute, because the first array
        /// element is read directly; "Not-set" covers only a null entry assembly, since ?.
        /// short-circuits the whole chain, including the indexer.
        /// </summary>
        public static string GetAssemblyVersion()
        {
            return ((AssemblyFileVersionAttribute?)Assembly.GetEntryAssembly()?.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false)[0])?.Version ?? "Not-set";
        }

        public static string GetAssemblyProduct()
        {
            // Same pattern and precondition as GetAssemblyVersion, applied to the product
            // attribute.
            return ((AssemblyProductAttribute?)Assembly.GetEntryAssembly()?.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0])?.Product ?? "Not-set";
        }

        public static string GetAssemblyTittle()
        {
            return ((AssemblyTitleAttribute?)Assembly.GetEntryAssembly()?.GetCustomAttributes(typeof(AssemblyTitleAttribute), false)[0])?.Title ?? "Not-set";
        }

        public static string GetAssemblyInformationalVersion()
        {
            return ((AssemblyInformationalVersionAttribute?)Assembly.GetEntryAssembly()?.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false)[0])?.InformationalVersion ?? "Not-set";
        }

        /// <summary>
        /// Defaults to the entry assembly; passing another assembly, such as a library's own, reads
        /// that assembly's company instead.
        /// </summary>
        public static string GetAssemblyCompany(Assembly? assembly = null)
        {
            if (assembly == null)
            {
                assembly = Assembly.GetEntryAssembly();
            }
            return ((AssemblyCompanyAttribute?)assembly?.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false)[0])?.Company ?? "Not-set";
        }

        /// <summary>
        /// Packs up to four dotted parts into 16-bit fields, the first part in bits 48-63 and the
        /// fourth in bits 0-15: "1.15.2.7010" gives 1&lt;&lt;48 | 15&lt;&lt;32 | 2&lt;&lt;16 | 7010
        /// = 0x0001000F00021B62, and "2.3" gives 0x0002000300000000, with missing parts left zero.
        /// Parts after the fourth are ignored. A part that is not an unsigned number, including an
        /// empty one, returns false, with the fields packed so far left in longVersion. A part
        /// above 65535 is parsed as UInt32, so its upper bits are ORed into the field above.
        /// </summary>
        public static bool TryAssemblyVersionToUlong(string version, out ulong longVersion)
        {
            longVersion = 0;
            string[] splitedVer = version.Split('.');
            if (splitedVer.Length < 1)
            {
                return false;
            }
            UInt32 tmp;
            if (!UInt32.TryParse(splitedVer[0], out tmp))
            {
                return false;
            }

            longVersion |= (ulong)tmp << 48;
            if (splitedVer.Length == 1)
            {
                return true;
            }

            if (!UInt32.TryParse(splitedVer[1], out tmp))
            {
                return false;
            }

            longVersion |= (ulong)tmp << 32;
            if (splitedVer.Length == 2)
            {
                return true;
            }

            if (!UInt32.TryParse(splitedVer[2], out tmp))
            {
                return false;
            }

            longVersion |= (ulong)tmp << 16;
            if (splitedVer.Length == 3)
            {
                return true;
            }

            if (!UInt32.TryParse(splitedVer[3], out tmp))
            {
                return false;
            }

            longVersion |= tmp;
            return true;
        }

        /// <summary>
        /// Throwing form of TryAssemblyVersionToUlong; any input the Try form rejects raises
        /// FormatException, with the bad string in the message.
        /// </summary>
        public static ulong AssemblyVersionToUlong(string version)
        {
            if (TryAssemblyVersionToUlong(version, out var longVersion))
            {
                return longVersion;
            }
            throw new FormatException("Incorrect version format \"" + version + "\", try \"1.15.2.7010\"");
        }

        public static bool TryAssemblyVersionToUlong(string version, out ulong longVersion, out string? prefix)
        {
            
            int lastIndex = version.LastIndexOf('/');
            if (lastIndex != -1)
            {
                prefix = version.Substring(0, lastIndex);
                return TryAssemblyVersionToUlong(version.Substring(lastIndex + 1, version.Length - lastIndex - 1), out longVersion);
            }

            prefix = null;
            return TryAssemblyVersionToUlong(version, out longVersion);
        }

        /// <summary>
        /// Inverse of the packing: each shift moves a field to the bottom, and the UInt16 cast
        /// drops the bits above it, so 0x0001000F00021B62 becomes "1.15.2.7010".
        /// </summary>
        public static string ConvertUlongToAssemblyVersionStr(ulong splitedVer)
        {
            return ((UInt16)(splitedVer >> 48)).ToString() + "." + ((UInt16)(splitedVer >> 32)).ToString() + "." + ((UInt16)(splitedVer >> 16)).ToString() + "." + ((UInt16)splitedVer).ToString();
        }

        /// <summary>
        /// Calculates the text height (line-height) in the given TextBox
        /// </summary>
        /// <param name="textBox">
        /// The TextBox to use.
        /// </param>
        /// <returns>
        /// The line height (in Pixel)
        /// </returns>
        public static double GetTextBoxLineHeight(TextBox textBox)
        {
            double lineHeight;
            // first we try to get via internal method
            var textBoxType = textBox.GetType();
            // Walks up to the exact WPF TextBox type, so the non-public lookup runs on TextBox
            // itself even when textBox is a subclass.
            while (textBoxType != null && textBoxType.FullName != "System.Windows.Controls.TextBox")
                textBoxType = textBoxType.BaseType;
            var getLineHeight = textBoxType?.GetMethod("GetLineHeight", BindingFlags.NonPublic | BindingFlags.Instance);
            if (getLineHeight != null)
            {
                // The reflected method's result is used as-is; the font-metric calculation below
                // runs only when no such method is found.
                lineHeight = (double)getLineHeight.Invoke(textBox, null)!;
            }
            // otherwise calculate it from the font metrics
            else
            {
                var fontFamily = (FontFamily)textBox.GetValue(Control.FontFamilyProperty);
                var fontSize = (double)textBox.GetValue(TextElement.FontSizeProperty);
                // Ideal mode keeps the fractional height, while Display mode rounds up to a whole
                // pixel and adds one: with LineSpacing 1.3 and FontSize 12, Ideal gives 15.6 and
                // Display gives 16 + 1 = 17.
                if (TextOptions.GetTextFormattingMode(textBox) == TextFormattingMode.Ideal)
                    lineHeight = fontFamily.LineSpacing * fontSize;
                else lineHeight = Math.Ceiling(fontFamily.LineSpacing * fontSize) + 1;
            }
            return lineHeight;
        }

        /// <summary>
        /// Get specific properties of an element
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="filter"></param>
        public static IList<DependencyProperty> GetAttachedProperties(DependencyObject obj, PropertyFilterOptions filter = PropertyFilterOptions.All)
        {
            // With the default filter All, every property descriptor backed by a dependency
            // property is collected; descriptors for plain CLR properties give null from
            // FromProperty and are skipped.
            var properties = new List<DependencyProperty>();

            foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(obj, new Attribute[] { new PropertyFilterAttribute(filter) }))
            {
                DependencyPropertyDescriptor? dpd = DependencyPropertyDescriptor.FromProperty(prop);
                if (dpd != null)
                {
                    properties.Add(dpd.DependencyProperty);
                }
            }
            return properties;
        }

        /// <summary>
        /// We don't want auto selecting first field in empty row
        /// </summary>
        public static void DataGridCancelEditingRow(this DataGrid dataGrid)
        {
            // The default view of Items must implement IEditableCollectionView, or this cast
            // throws InvalidCastException.
            IEditableCollectionView view = (IEditableCollectionView)CollectionViewSource.GetDefaultView(dataGrid.Items);
            if (view.IsEditingItem)
            {
                DataGridCellInfo prevCell = dataGrid.CurrentCell;

                object prevEditItem = view.CurrentEditItem;


                // Each column of the edited item is made current in turn and its edit cancelled;
                // CancelEdit then runs once more for the row as a whole.
                foreach (var column in dataGrid.Columns)
                {
                    dataGrid.CurrentCell = new DataGridCellInfo(prevEditItem, column);
                    dataGrid.CancelEdit();
                }

                dataGrid.CancelEdit();

                // Restoring the current cell leaves the user's position in the grid unchanged
                // after the cancels above moved it.
                dataGrid.CurrentCell = prevCell;
            }
        }

        /// <summary>
        /// Checks if any row in the items control has an error on any
        /// validation rule on the rule-set. Handles row vitualization.
        /// </summary>
        /// <param name="itemsControl">
        /// The items control to validate.
        /// </param>
        /// <returns>
        /// The result of the validation: True if any of the rows has
        /// a validation error; otherwise false.
        /// </returns>
        public static bool ItemsControlHasError(ItemsControl itemsControl)
        {
            var icg = itemsControl.ItemContainerGenerator;

            // Only items that already have a generated container are checked: under
            // virtualisation, rows out of view have no container, so ContainerFromItem gives null
            // and they are skipped.
            var hasError = icg.Items
                .Select(item => icg.ContainerFromItem(item))
                .Where(vi => vi != null)
                .Any(Validation.GetHasError);
            return hasError;
        }
        /// <summary>Find the item in items control that has error</summary>
        /// <typeparam name="T">The vitual item type</typeparam>
        /// <param name="itemsControl">The items control</param>
        /// <returns>The first element found that has error</returns>
        public static T? ItemsControlFindHasError<T>(ItemsControl itemsControl) where T : DependencyObject
        {
            var icg = itemsControl.ItemContainerGenerator;
            // Returns the first container with an error in item order, cast to T; if that
            // container is not a T, the result is null even when a later container would be.
            var hasError = icg.Items
                .Select(item => icg.ContainerFromItem(item))
                .Where(vi => vi != null)
                .FirstOrDefault(Validation.GetHasError);
            return hasError as T;
        }

        /// <summary>
        /// Zwraca klucz DynamicResource z dependency property, jeżeli używając StaticResource zwróci null;
        /// </summary>
        /// <param name="dObj">Element</param>
        /// <param name="dp">Dependency Property</param>
        public static string? GetDynamicResourceKey(DependencyObject dObj, DependencyProperty dp)
        {
            // ReadLocalValue returns the local entry itself, which for a DynamicResource is the
            // resource reference expression rather than the resolved value, and the converter
            // turns that back into a DynamicResourceExtension. A value the converter rejects with
            // ArgumentException, such as an already resolved plain value, yields null, as does a
            // resource key that is not a string.
            object dPropValue = dObj.ReadLocalValue(dp);
            ResourceReferenceExpressionConverter resEC = new ResourceReferenceExpressionConverter();
            try
            {
                return (resEC.ConvertTo(dPropValue, typeof(MarkupExtension)) as DynamicResourceExtension)?.ResourceKey as string;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
    }
}
