/*
 * View model for one Badanie hosted as dock window content. It exposes the id and data row, two
 * save calls named for checking first, one of them with an EnumActivity to log, and patient
 * selection by id followed by an after-creation step. It also exposes a main window reference,
 * save and PDF flags, and validation data loaded as a string.
 */
using System.Data;
using DalbeBex.Content.DockWindows;
using BridaZa.Stuff.Services.Activity;

namespace BridaZa.Stuff.Services.Documents
{
    public interface IBadanieViewModel : IStudyViewModel, IDockWindowContent
    {
        int IdBadania { get; }

        DataRow CurrentBadanieRow { get; }

        bool CheckAndSaveBadanieWithMessages();
        bool CheckAndSaveBadanieWithMessages(EnumActivity activity);
        
        bool SelectPatient(long idPatient);
        void AfterCreationAfterSelectPatient();

        IBridaZaWindow MainWindowRef { get; }

        bool CanSave { get; }
        bool CanCreatePDF { get; }

        string LoadValidateData();
    }
}
