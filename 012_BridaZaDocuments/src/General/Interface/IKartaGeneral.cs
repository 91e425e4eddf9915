/*
 * Requires a card type to provide SaveCardToBase, which takes no arguments and returns nothing.
 */
namespace BridaZa.Documents.General.Interface
{
    public interface IKartaGeneral
    {
        void SaveCardToBase();
    }
}
