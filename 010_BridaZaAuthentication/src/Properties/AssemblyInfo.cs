using System.Runtime.CompilerServices;

// The tests reach the internal password rules (AuthValidatorHelper).
[assembly: InternalsVisibleTo("BridaZa.Tests")]
