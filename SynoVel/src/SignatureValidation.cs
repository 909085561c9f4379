/*
 * Three-way validation outcome; Unknown is the first value and so the default.
 */
namespace SynoVel
{
    public enum SignatureValidation
    {
        Unknown,
        Valid,
        Invalid
    }
}
