/*
 * A button-like card that opens the parent study whenever it is shown, using the current row's
 * id_BadanieParent and the study's own open mode.
 */
using BridaZa.Documents.General;
using BridaZa.Documents.General.Interface;

namespace BridaZa.DataGov.General
{
    class KartaBadaniaGotoParentStudy : BridaZa.Documents.General.KartaBadania, BridaZa.Documents.General.Interface.IKartaGeneral, BridaZa.Documents.General.Interface.ICard
    {
        public KartaBadaniaGotoParentStudy(BadanieViewModel badanie)
            : base(badanie, "Przycisk", "Idź do badania", 0)
        {
            this.OnBeforeShow += KartaBadaniaGotoParentStudy_OnBeforeShow;

        }

        void KartaBadaniaGotoParentStudy_OnBeforeShow(object sender)
        {
            // The cast throws if id_BadanieParent is DBNull.
            this.Badanie.MainWindowRef.DocumentManager(this.Badanie.BadanieView).OpenDocument(this.Badanie.OpenMode, (int)base.Badanie.CurrentBadanieRow["id_BadanieParent"]);
        }

    }
}
