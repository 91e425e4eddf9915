using DalbeBex.Controls.ProgressBar;
using BridaZa.Stuff.Providers.Database;

namespace BridaZa.Database.Update.ExtensiveUpdateFunctions
{
    /// <summary>
    /// Data migration of a database older than version 70. Its steps can't be recovered from the
    /// program, so it refuses to run and the whole update is rolled back; a new database starts at
    /// version 70 and never comes here.
    /// </summary>
    internal class UpdateFrom60To61 : Primitive.UpdateFunction
    {
        public UpdateFrom60To61(ProgressBarModelView progressBarModelView, IConnectionParameters cp)
            : base(progressBarModelView, cp) { }

        public override void Update()
        {
            throw new UpdateMigrationNotAvailableException(60);
        }
    }
}
