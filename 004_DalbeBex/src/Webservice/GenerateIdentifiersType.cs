/*
 * Two identifier generation kinds with explicit values 1 and 2.
 */
namespace DalbeBex.Webservice
{
    public enum GenerateIdentifiersType
    {
        Type_1 = 1,
        Type_2 = 2
    }
}
