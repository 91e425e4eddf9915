/*
 * Lists the printers shown in the Windows shell Printers folder and returns each one's display
 * name together with its shell icon. It resolves the folder's item ID list and binds the desktop
 * folder to it to get an IShellFolder. It then enumerates the folder's non-folder items. For each
 * item it reads the display name, builds a fully qualified ID list and asks SHGetFileInfo for the
 * icon with overlays. Nested try/finally blocks release the COM objects and the folder ID list in
 * reverse order of acquisition, even when a step throws.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Runtime.InteropServices;

namespace BridaZa.ElementySystemu.Drukowanie
{
    public static class PrinterIcons
    {
        const int CSIDL_PRINTERS = 0x0004;

        /// <summary>
        /// hwndOwner is handed to the shell as the parent for any UI it shows. Two printers with
        /// the same display name make Dictionary.Add throw, which abandons the listing after the
        /// finally blocks release what was acquired.
        /// </summary>
        public static Dictionary<string, Icon> GetPrintersWithIcons(IntPtr hwndOwner)
        {
            int hres;

            IntPtr pShellFolder = IntPtr.Zero;
            int cItems = 0;
            Shell32.STRRET strret = default(Shell32.STRRET); // displayname

            Dictionary<string, Icon> result = new Dictionary<string, Icon>();
            Shell32.IShellFolder shellFolder = Shell32.GetDesktopFolder();
           
            try
            {
                IntPtr pidl;

                hres = Shell32.SHGetFolderLocation(hwndOwner, CSIDL_PRINTERS, IntPtr.Zero, 0u, out pidl);
                // A nonzero HRESULT skips the whole enumeration, and the method returns an empty
                // dictionary.
                if (hres == 0)
                {
                    try
                    {
                        // One buffer of MAX_PATH characters is reused for every printer name.
                        // StrRetToBuf overwrites it up to its capacity on each pass.
                        StringBuilder displayname = new StringBuilder(Shell32.MAX_PATH);
                        Guid iidIShellFolder = Shell32.IID_IShellFolder;
                        shellFolder.BindToObject(pidl, IntPtr.Zero, ref iidIShellFolder, ref pShellFolder);

                        object oneDrive = Marshal.GetTypedObjectForIUnknown(pShellFolder, Shell32.ShellFolderType);
                        try
                        {
                            Shell32.IShellFolder isf = (Shell32.IShellFolder)oneDrive;

                            IntPtr pEnum;
                            isf.EnumObjects(hwndOwner, Shell32.ESHCONTF.SHCONTF_NONFOLDERS, out pEnum);

                            object printersEnum = Marshal.GetTypedObjectForIUnknown(pEnum, Shell32.EnumIDListType);
                            try
                            {
                                Shell32.IEnumIDList iel = (Shell32.IEnumIDList)printersEnum;

                                IntPtr[] pidlPrinter = new IntPtr[1];
                                // Next fetches one item per call. The loop stops on any nonzero
                                // result, such as S_FALSE at the end of the list, or when the
                                // fetched count is not one.
                                while (iel.Next(1u, pidlPrinter, ref cItems) == 0u && cItems == 1)
                                {
                                    isf.GetDisplayNameOf(pidlPrinter[0], Shell32.ESHGDN.SHGDN_NORMAL, ref strret);
                                    // Items whose display name cannot be converted into the buffer
                                    // are skipped and get no entry.
                                    if (Shell32.StrRetToBuf(ref strret, pidlPrinter[0], displayname, (uint)displayname.Capacity) == 0)
                                    {

                                        // The enumerated ID is relative to the Printers folder.
                                        // Joining it to the folder's own ID gives one that
                                        // SHGetFileInfo with SHGFI_PIDL can resolve from the
                                        // desktop.
                                        IntPtr pidlFQ = Shell32.ILCombine(pidl, pidlPrinter[0]);

                                        string p = displayname.ToString();

                                        Shell32.SHFILEINFO shInfo = new Shell32.SHFILEINFO();

                                        Shell32.SHGetFileInfo(pidlFQ, 0u, ref shInfo, (uint)Marshal.SizeOf(shInfo),
                                            Shell32.SHGFI.SHGFI_PIDL | Shell32.SHGFI.SHGFI_ICON | Shell32.SHGFI.SHGFI_ADDOVERLAYS);

                                        // The clone gives an Icon that does not depend on hIcon,
                                        // so the shell handle can be destroyed right after.
                                        Icon icon = (Icon)Icon.FromHandle(shInfo.hIcon).Clone();

                                        Shell32.DestroyIcon(shInfo.hIcon);
                                        result.Add(p, icon);
                                    }
                                }
                            }
                            finally
                            {
                                Marshal.ReleaseComObject(printersEnum);
                            }
                        }
                        finally
                        {
                            Marshal.ReleaseComObject(oneDrive);
                        }        
                    }
                    finally
                    {
                        Shell32.ILFree(pidl);
                    }
                }
            }
            finally
            {
                Marshal.ReleaseComObject(shellFolder);
            }
            return result;
        }
    }
}
