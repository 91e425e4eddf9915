/*
 * Base study contract: a current Age value with a method to update it, the study's DocumentType,
 * and a prefix string for XML resource documents.
 */
using KDocuments.BridaZa.Schema.DocumentElements;
using BridaZa.Stuff.General.Documents;

namespace BridaZa.DataGov.General.Sekcje.Study
{
    public interface IStudy
    {
        Age CurrentPrzedzialWiekowy { get; }
        void UpdateCurrentPrzedzialWiekowy();
        DocumentType TypBadania { get; }
        
        string PrefixForAllXMLResourceDocument();
    }
}
