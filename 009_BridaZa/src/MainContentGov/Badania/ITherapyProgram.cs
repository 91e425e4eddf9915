/*
 * Dock window content that exposes its CurrentBadanieRow as a System.Data DataRow.
 */
using DalbeBex.Content.DockWindows;
using System.Data;

namespace BridaZa.MainContentGov.Badania
{
    interface ITherapyProgram: IDockWindowContent
    {
        DataRow CurrentBadanieRow { get; }
    }
}
