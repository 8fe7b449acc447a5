using System;
using System.Globalization;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PelroVan.Addin.swPwrPak.netIgs
{
    internal struct IgsGlobal
    {
        PType_ ParType;
        object Parameter;
        char Ending;
        /// <summary>
        /// Constructor for building an igs global section. Defaults to ending in a comma.
        /// Use enum to indicate Parameter Type. For String: 5, "igs 5.3"
        /// </summary>
        /// <param name="pt">Parameter Type PType_ enum</param>
        /// <param name="par">Parameter object (casts appropriately)</param>
        /// <param name="cend">Parameter Ending Character. Use comma/semicolon</param>
        internal IgsGlobal(PType_ pt, object par, char cend)
        {
            ParType = pt;
            Parameter = par;
            Ending = cend;
        }
        internal PType_ partype { get { return ParType; } }
        internal object parameter { get { return Parameter; } }
        /// <summary>
        /// Length of the Hollerith prefix of a string parameter: the digits of the string length plus the 'H'.
        /// </summary>
        /// <returns>3 for a string of 13 characters ("13H")</returns>
        internal int prelgth()
        {
            // Counts digits of the length plus 'H'; a 13-character string gives "13H", length 3.
            // Parameter must be a string.
            return string.Format("{0:D}H", ((string)Parameter).Length.ToString()).Length;
        }

        public override string ToString()
        {
            switch (ParType)
            {
                case PType_.Integer:
                    // {0:D} has no effect on a string argument, so the value is written in its
                    // default ToString form. Reals are written in the invariant culture, so the
                    // decimal separator is always '.'.
                    return string.Format("{0:D}{1}", Parameter.ToString(), Ending);
                case PType_.Real:
                    return string.Format("{0:D}{1}", Convert.ToString(Parameter, CultureInfo.InvariantCulture), Ending);
                case PType_.String:
                    // Hollerith form: length, 'H', text, then the ending, e.g. 7H igs 5.3 followed
                    // by a comma.
                    return string.Format("{0:D}H{1}{2}", ((string)Parameter).Length.ToString(), Parameter.ToString(), Ending);
                default:
                    return base.ToString();
            }
        }
    }
}
