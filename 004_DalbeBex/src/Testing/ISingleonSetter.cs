namespace DalbeBex.Testing
{
    /// <summary>
    /// Some test classes, makes singleton
    /// accesseable for replacement
    /// </summary>
    public interface ISingleonSetter<T>
    {
        /// <summary>
        /// Lets tests swap in their own instance of T.
        /// </summary>
        void SetSingleton(T value);
    }
}
