namespace TsaActiveXver4Lib
{
    /// <summary>
    /// Coclass interface of the control: the default interface together with its events.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("05288480-42A8-497A-9BFF-2F46CB1B238C")]
    [System.Runtime.InteropServices.CoClass(typeof(TsaActiveXver4Class))]
    public interface TsaActiveXver4 : _DTsaActiveXver4, _DTsaActiveXver4Events_Event
    {
    }

    /// <summary>
    /// Event dispinterface of the control; the control fires no event that this library handles.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("DDC568FD-499D-497E-A101-9436917510E7")]
    [System.Runtime.InteropServices.InterfaceType((short)2)]
    [System.Runtime.InteropServices.TypeLibType((short)4096)]
    public interface _DTsaActiveXver4Events
    {
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    [System.Runtime.InteropServices.ComEventInterface(typeof(_DTsaActiveXver4Events), typeof(_DTsaActiveXver4Events_EventProvider))]
    [System.Runtime.InteropServices.TypeLibType((short)16)]
    public interface _DTsaActiveXver4Events_Event
    {
    }
}
