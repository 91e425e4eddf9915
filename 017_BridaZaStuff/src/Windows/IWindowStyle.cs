using System.Windows;

namespace BridaZa.Stuff.Windows
{
    /// <summary>
    /// Warstwa pośrednia pomiędzy <see cref="DalbeBex.Content.Views.Windows.DefinitionWindow"/>
    /// </summary>
    public interface IWindowStyle
    {
        System.Windows.WindowStyle WindowStyle { get; }
        ResizeMode ResizeMode { get; }
    }
}
