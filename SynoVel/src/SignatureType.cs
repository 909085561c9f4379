/*
 * Two signature kinds, normal or export, exposed through ISignature.Type.
 */
namespace SynoVel
{
    /// <summary>
    ///     签名的类型
    /// </summary>
    public enum SignatureType
    {
        NormalSignature,
        ExportSignature
    }
}
