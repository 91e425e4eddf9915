/*
 * Abstract Newtonsoft.Json converter with no members, leaving ReadJson, WriteJson and CanConvert
 * to subclasses.
 */
using Newtonsoft.Json;

namespace BridaZa.Database.Schemas.Converter;

public abstract class EmployeeCertificateDataCollectionConverter : JsonConverter
{
}
