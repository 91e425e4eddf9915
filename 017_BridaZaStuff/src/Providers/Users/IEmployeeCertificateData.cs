/*
 * A validatable employee certificate with a read-only document type code and a settable
 * certificate number.
 */
using BridaZa.Stuff.Providers.Database;

namespace BridaZa.Stuff.Providers.Users
{
    public interface IEmployeeCertificateData : IValidationTransferData
    {
        string DocumentTypeCode { get; }
        string CertificateNumber { get; set; }
    }
}
