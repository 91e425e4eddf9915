namespace DalbeBex.Wrappers.System.Windows
{
    /// <summary>
    /// The running WPF application, reached through one place.
    /// </summary>
    public static class ApplicationWrapper
    {
        public static global::System.Windows.Application Current => global::System.Windows.Application.Current;
    }
}
