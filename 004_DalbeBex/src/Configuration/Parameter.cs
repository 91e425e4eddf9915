namespace DalbeBex.Configuration
{
    /// <summary>
    ///  Parametry ustawiane na stałe w oprogramowaniu.
    ///  Można je zmienić w dowolnej chwili w przypadku potrzeby implementacji te zmiany nie będą zapisywały gdyż tu na stałe są one zapisane.
    /// </summary>
    public class Parameter
    {
        /// <summary>
        /// Opóźnienia w odczytu, domyślnie wynosi 500ms.
        /// </summary>
        public static int DelayTime { get; protected set; } = 500;

        public Parameter() { }
    }
}
