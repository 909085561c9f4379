/*
 * Kinds of signing time a signature reports: Local or GxTsa.
 */
namespace SynoVel.Providers
{
    public enum DateTimeType
    {
        Local,
        GxTsa
    }
}
