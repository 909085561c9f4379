/*
 * Internal choice between full-screen and windowed handwriting modes.
 */
namespace SynoVel.Providers
{
    enum HandWriteMode
    {
        FullScreen,Window
    }
}
