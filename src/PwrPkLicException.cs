/*
 * Declares an exception type with no members of its own; each of its three constructors hands an
 * optional message and inner exception straight to System.Exception.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PelroVan.Addin.swPwrPak
{
    class PwrPkLicException : System.Exception
    {
        public PwrPkLicException()
        {
        }

        public PwrPkLicException(string message)
            : base(message)
        {
        }

        public PwrPkLicException(string message, System.Exception inner)
            : base(message, inner)
        {
        }
    }
}
