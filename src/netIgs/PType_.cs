namespace PelroVan.Addin.swPwrPak.netIgs
{
    /// <summary>
    /// Parameter type of an IGES global section field: how IgsGlobal writes its value.
    /// </summary>
    internal enum PType_ { Integer, Real, String }
}
