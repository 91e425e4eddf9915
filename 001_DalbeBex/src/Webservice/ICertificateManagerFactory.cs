/*
 * Single factory method that returns the concrete CertificateManager type, not an interface.
 */
namespace DalbeBex.Webservice
{
    public interface ICertificateManagerFactory
    {
        CertificateManager CreateCertificateManager();
    }
}
