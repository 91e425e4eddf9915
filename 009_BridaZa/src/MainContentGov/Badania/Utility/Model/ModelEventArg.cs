namespace BridaZa.MainContentGov.Badania.Utility.Model
{
    /// <summary>
    /// Argument of <see cref="IModelEvent"/>: a model that sets IsCancel stops the models above it
    /// from being notified (see ModelContentManager.OnContentActivate).
    /// </summary>
    public class ModelEventArg
    {
        public bool IsCancel { get; set; }
    }
}
