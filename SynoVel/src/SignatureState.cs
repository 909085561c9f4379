namespace SynoVel
{
    /// <summary>
    ///     数字签名的状态
    /// </summary>
    public enum SignatureState
    {
        /// <summary>
        ///     with signature and content unmodified
        /// </summary>
        Valid,
        /// <summary>
        /// The signature data itself no longer matches.
        /// </summary>
        SignatureModified,
        /// <summary>
        /// The signed document content changed after signing.
        /// </summary>
        ContentModified
    }
}
