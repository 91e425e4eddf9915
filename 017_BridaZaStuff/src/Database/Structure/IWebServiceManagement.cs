/*
 * Groups web-service management operations; at present it exposes only relations.
 */
namespace BridaZa.Stuff.Database.Structure;
public interface IWebServiceManagement
{
    IRelationsManagement Relations { get; }
}
