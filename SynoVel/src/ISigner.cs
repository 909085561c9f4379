using System;
using System.Runtime.InteropServices;
using SynoVel.Providers;

namespace SynoVel
{
    /// <summary>
    /// signer's interface
    /// </summary>
    [ComVisible(true)]
    [Guid("20875FC0-24F4-4E40-96DB-ED940EB4B15A")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISigner
    {
        /// <summary>
        /// get or set a signature provider
        /// </summary>
        ISignatureProvider SignatureProvider { get; set; }

        /// <summary>
        /// sign
        /// </summary>
        /// <param name="bytes">bytes arrryed to be signed</param>
        /// <param name="signatureNumber">signature number. changed into 4 later.</param>
        ISignature Sign(Byte[] bytes, int signatureNumber);

        /// <summary>
        /// compute hash
        /// </summary>
        /// <param name="data"bytes to be computed></param>
        /// <returns>hash results</returns>
        Byte[] ComputeHash(Byte[] data);

        /// <summary>
        /// last error number
        /// </summary>
        Error LastError { get; }

        /// <summary>
        /// last error detatil number
        /// </summary>
        string LastErrorDetail { get; }
    }
}
