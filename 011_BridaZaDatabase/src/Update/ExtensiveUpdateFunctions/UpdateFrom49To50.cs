using DalbeBex.Controls.ProgressBar;
using BridaZa.Stuff.Providers.Database;

namespace BridaZa.Database.Update.ExtensiveUpdateFunctions
{
    /// <summary>
    /// Data migration of databases at versions 49 to 51 (card dates and recovery data). Its steps
    /// can't be recovered from the program, so each refuses to run and the whole update is rolled
    /// back; a new database starts at version 70 and never comes here.
    /// </summary>
    internal class UpdateFrom49To50 : Primitive.UpdateFunction
    {
        private readonly int _version;

        public UpdateFrom49To50(ProgressBarModelView progressBarModelView, IConnectionParameters cp, int startVersion, int version, string applicationDataFolderPath)
            : base(progressBarModelView, cp)
        {
            _version = version;
        }

        public void UpdateDateTimeForCard() => throw new UpdateMigrationNotAvailableException(_version);
        public void UpdateWithOutRecorveryData() => throw new UpdateMigrationNotAvailableException(_version);
        public void UpdateWithRecorveryData() => throw new UpdateMigrationNotAvailableException(_version);
        public void RepeairRecorveryData() => throw new UpdateMigrationNotAvailableException(_version);
    }
}
