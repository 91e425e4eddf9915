/*
 * Factory contract whose single method produces a CertificateManager instance.
 */
namespace DalbeBex.Webservice
{
    public interface ICertificateManagerFactory
    {
        CertificateManager CreateCertificateManager();
    }
}
