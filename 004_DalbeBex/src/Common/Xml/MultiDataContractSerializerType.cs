/*
 * Serializer formats; Json and DataContractSerializer alias JSON and XML (0 and 1), Binary is 2.
 */
using DalbeBex.Webservice;
using System.Runtime.Serialization.Json;
using System.Xml;
using System.Xml.Serialization;

namespace DalbeBex.Common.Xml
{
    public enum MultiDataContractSerializerType { JSON, XML, Json = JSON, DataContractSerializer = XML, Binary };
}
