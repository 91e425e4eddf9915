using DalbeBex.Controls.ProgressBar;
using BridaZa.Stuff.Providers.Database;

namespace BridaZa.Database.Update.ExtensiveUpdateFunctions
{
    /// <summary>
    /// Data step of the update from version 85. A new database gets its whole schema from
    /// structure_full_v70 and holds no rows yet, so there is nothing to move here.
    /// </summary>
    internal class UpdateFrom85To86 : Primitive.UpdateFunction
    {
        public UpdateFrom85To86(ProgressBarModelView progressBarModelView, IConnectionParameters cp)
            : base(progressBarModelView, cp) { }
    }
}
