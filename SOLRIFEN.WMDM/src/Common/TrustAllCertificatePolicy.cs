/*
 * Implements ICertificatePolicy by accepting a server certificate only when the validation problem
 * code it receives is zero, and rejecting it for any other code.
 */
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace SOLRIFEN.WMDM.Common
{
    public class TrustAllCertificatePolicy : System.Net.ICertificatePolicy
    {
        public TrustAllCertificatePolicy()
        {
        }

        public bool CheckValidationResult(ServicePoint sp,X509Certificate cert,
            WebRequest req, int problem)
        {
            return problem == 0;
        }
    }
}
