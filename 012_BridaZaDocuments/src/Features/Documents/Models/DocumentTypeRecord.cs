/*
 * Declares an internal type that has no members yet.
 */
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Documents.Resource.Language;
namespace BridaZa.Documents.Features.Documents.Models
{
  class DocumentTypeRecord
  {
    
  }
}
