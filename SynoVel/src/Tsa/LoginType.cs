/*
 * Internal choice of login by Ukey or by password.
 */
namespace SynoVel.Tsa
{
    enum LoginType
    {
        Ukey,
        Password
    }
}
