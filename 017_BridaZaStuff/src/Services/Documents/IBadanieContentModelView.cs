namespace BridaZa.Stuff.Services.Documents
{
    /// <summary>
    /// Content shown in a study's dock window: a card's view model or a view control
    /// (see <see cref="IBadanieContent"/>, <see cref="IKDocument"/>).
    /// </summary>
    public interface IBadanieContentModelView
    {
    }
}
