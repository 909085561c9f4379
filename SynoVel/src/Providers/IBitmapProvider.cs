/*
 * Supplies the stamp image, loaded from the given user information, and reports errors.
 */
using System.Runtime.InteropServices;

namespace SynoVel.Providers
{
    [ComVisible(false)]
    public interface IBitmapProvider:IEnableError
    {
        Error Load(IUserInformation userInformation);
        StampImage StampImage { get; }
    }
}
