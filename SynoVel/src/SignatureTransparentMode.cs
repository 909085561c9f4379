/*
 * Stamp placement relative to page content: Overlay or Underlay.
 */
namespace SynoVel
{
    public enum SignatureTransparentMode
    {
        Overlay,
        Underlay
    }
}
