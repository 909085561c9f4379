/*
 * Declares managed bindings for a native COM component, with each method tagged by a fixed
 * dispatch id: a creatable class whose extern methods forward every call to the native object, a
 * sink helper type for its outgoing event interface, and an event provider that looks up a
 * connection point on a container object. Strings cross the boundary as BSTRs, and many methods
 * hand back plain int results. The provider must be built around an object implementing
 * IConnectionPointContainer. Its Init step then finds a connection point by a fixed interface id
 * and creates an empty list. Dispose runs the provider's finalization through reflection and then
 * stops the collector from finalizing it again.
 */
namespace TsaActiveXver4Lib
{
    /// <summary>
    /// Instances are COM objects. Because the class is ComImport with the Guid below as its class
    /// id, constructing it with new asks COM to create that component, and the runtime routes every
    /// extern method to the native object instead of a managed body. ClassInterface 0 means no
    /// managed class interface is generated, so callers reach members through the implemented
    /// interfaces. The ComSourceInterfaces string names the outgoing event interface, and the
    /// doubled null ends that list. DispId values must match the component's own numbering exactly;
    /// after 29 the next id is 31, so ids cannot be found by counting. PreserveSig keeps each
    /// declared return as the native return value, with no HRESULT-to-exception translation.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType((System.Int16)2)]
    [System.Runtime.InteropServices.ClassInterface((System.Int16)0)]
    [System.Runtime.InteropServices.Guid("78D8386F-BD6E-499C-9EAD-87F3494BB436")]
    [System.Runtime.InteropServices.ComSourceInterfaces("TsaActiveXver4Lib._DTsaActiveXver4Events\0\0")]
    public class TsaActiveXver4Class : _DTsaActiveXver4, TsaActiveXver4, _DTsaActiveXver4Events_Event
    {
        /// <summary>
        /// The Method is :AboutBox
        /// </summary>
        [System.Runtime.InteropServices.DispId(-552)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void AboutBox();

        //
        // Summary:
        //     The Method is :GetMD5OfFile
        [System.Runtime.InteropServices.DispId(1)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetMD5OfFile([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string filePath);

        //
        // Summary:
        //     The Method is :GetSHA1OfFile
        [System.Runtime.InteropServices.DispId(2)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetSHA1OfFile([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string filePath);

        //
        // Summary:
        //     The Method is :LoginByUsername
        [System.Runtime.InteropServices.DispId(3)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int LoginByUsername([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string username, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string password);

        //
        // Summary:
        //     The Method is :LoginByUKey
        [System.Runtime.InteropServices.DispId(4)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int LoginByUKey([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string UKeyPassword);

        //
        // Summary:
        //     The Method is :GetTsa
        [System.Runtime.InteropServices.DispId(5)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int GetTsa([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string inputFile, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string md, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string outputFile);

        //
        // Summary:
        //     The Method is :VerifyTSAFile
        [System.Runtime.InteropServices.DispId(6)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int VerifyTSAFile([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string filePath, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string tokenPath);

        //
        // Summary:
        //     The Method is :DisplayTsa
        [System.Runtime.InteropServices.DispId(7)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int DisplayTsa([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string tokenPath, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string outputFilePath);

        //
        // Summary:
        //     The Method is :SOF_CreateTimeStampRequest
        [System.Runtime.InteropServices.DispId(8)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string SOF_CreateTimeStampRequest([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string InData);

        //
        // Summary:
        //     The Method is :SOF_CreateTimeStampResponse
        [System.Runtime.InteropServices.DispId(9)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string SOF_CreateTimeStampResponse([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string InData);

        //
        // Summary:
        //     The Method is :SOF_VerifyTimeStamp
        [System.Runtime.InteropServices.DispId(10)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int SOF_VerifyTimeStamp([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string content, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string tsResponseData);

        //
        // Summary:
        //     The Method is :SOF_GetTimeStampInfo
        [System.Runtime.InteropServices.DispId(11)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string SOF_GetTimeStampInfo([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string tsResponseData, int type);

        //
        // Summary:
        //     The Method is :SOF_GetLastError
        [System.Runtime.InteropServices.DispId(12)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int SOF_GetLastError();

        //
        // Summary:
        //     The Method is :SOF_TimeStampSaveToFile
        [System.Runtime.InteropServices.DispId(13)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int SOF_TimeStampSaveToFile([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string file, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string InData);

        //
        // Summary:
        //     The Method is :GetTimeStampInfoFromFile
        //
        // Parameters:
        //   type:
        //     int
        [System.Runtime.InteropServices.DispId(14)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetTimeStampInfoFromFile([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string InData, int type);

        //
        // Summary:
        //     The Method is :SetSystemParameter
        [System.Runtime.InteropServices.DispId(15)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int SetSystemParameter([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string theServerIP, int theServerPort, int theSSLPort);

        //
        // Summary:
        //     The Method is :GetServerIP
        [System.Runtime.InteropServices.DispId(16)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetServerIP();

        //
        // Summary:
        //     The Method is :GetServerPort
        [System.Runtime.InteropServices.DispId(17)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int GetServerPort();

        //
        // Summary:
        //     The Method is :GetSSLPort
        [System.Runtime.InteropServices.DispId(18)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int GetSSLPort();

        //
        // Summary:
        //     The Method is :GetCAPath
        [System.Runtime.InteropServices.DispId(19)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetCAPath();

        //
        // Summary:
        //     The Method is :GetLoginUser
        [System.Runtime.InteropServices.DispId(20)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetLoginUser();

        //
        // Summary:
        //     The Method is :OpenCertFile
        [System.Runtime.InteropServices.DispId(21)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int OpenCertFile([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string InData);

        //
        // Summary:
        //     The Method is :Query
        [System.Runtime.InteropServices.DispId(22)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string Query([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string startTime, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string endTime, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string serialNumber, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string userID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string hash);

        //
        // Summary:
        //     The Method is :GetTestInfo
        [System.Runtime.InteropServices.DispId(23)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetTestInfo();

        //
        // Summary:
        //     The Method is :SetMD
        [System.Runtime.InteropServices.DispId(24)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int SetMD(int md);

        //
        // Summary:
        //     The Method is :GetLastTsaFilePath
        [System.Runtime.InteropServices.DispId(25)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetLastTsaFilePath();

        //
        // Summary:
        //     The Method is :LoadConf
        [System.Runtime.InteropServices.DispId(26)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int LoadConf([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string confFileUrl);

        //
        // Summary:
        //     The Method is :OpenCertFileFromTsaFile
        [System.Runtime.InteropServices.DispId(27)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int OpenCertFileFromTsaFile([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string filePath);

        //
        // Summary:
        //     The Method is :TsaSaveToFile
        [System.Runtime.InteropServices.DispId(28)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int TsaSaveToFile([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string filePath, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string response);

        //
        // Summary:
        //     The Method is :Loginout
        [System.Runtime.InteropServices.DispId(29)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int Loginout();

        //
        // Summary:
        //     The Method is :IsLogin
        [System.Runtime.InteropServices.DispId(31)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int IsLogin();

        //
        // Summary:
        //     The Method is :GetTsaByPlain
        [System.Runtime.InteropServices.DispId(32)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int GetTsaByPlain([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string plain, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string md, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string outputFile);

        //
        // Summary:
        //     The Method is :GetMD5ByStr
        [System.Runtime.InteropServices.DispId(33)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetMD5ByStr([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string plain);

        //
        // Summary:
        //     The Method is :GetSHA1ByStr
        [System.Runtime.InteropServices.DispId(34)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetSHA1ByStr([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string plain);

        //
        // Summary:
        //     The Method is :SOF_CreateTimeStampRequestByPlain
        [System.Runtime.InteropServices.DispId(35)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string SOF_CreateTimeStampRequestByPlain([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string plain);

        //
        // Summary:
        //     The Method is :SOF_VerifyTimeStampByPlain
        [System.Runtime.InteropServices.DispId(36)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int SOF_VerifyTimeStampByPlain([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string plain, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string tsResponseData);

        //
        // Summary:
        //     The Method is :VerifyTSAFileByPlain
        [System.Runtime.InteropServices.DispId(37)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int VerifyTSAFileByPlain([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string plain, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string tokenPath);

        //
        // Summary:
        //     The Method is :GetTsaByHash
        [System.Runtime.InteropServices.DispId(38)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetTsaByHash([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string md, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string hashValue);
    }

    //
    // Summary:
    //     The _DTsaActiveXver4Events Sink helper class
    [System.Runtime.InteropServices.ClassInterface((System.Int16)0)]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _DTsaActiveXver4Events_SinkHelper : _DTsaActiveXver4Events
    {
        /// <summary>
        /// The constructor is internal, so only code inside this assembly can create sink helpers
        /// even though the class is public. The class is sealed, marked hidden for type-library
        /// browsers by FHidden, and exposes no class interface, so COM sees it only through the
        /// event interface it implements.
        /// </summary>
        internal _DTsaActiveXver4Events_SinkHelper()
        {
            // Zero is also the default value of an int field, so this assignment leaves the new
            // object in the same state it would have anyway; it only makes the starting cookie
            // explicit.
            this.m_dwCookie = 0;
        }

        /// <summary>
        /// A public, writable field rather than a property, so any holder of a helper reference can
        /// read or overwrite it. Nothing in the helper reads it after construction, so its meaning
        /// depends entirely on the code that assigns it.
        /// </summary>
        public int m_dwCookie;
    }

    //
    // Summary:
    //     The _DTsaActiveXver4Events EventProvider class
    internal sealed partial class _DTsaActiveXver4Events_EventProvider : _DTsaActiveXver4Events_Event, System.IDisposable
    {
        //
        // Summary:
        //     The IConnectionPointContainer
        //
        // Parameters:
        //   theContainer:
        //     object
        public _DTsaActiveXver4Events_EventProvider(object theContainer)
        {
            // The constructor only casts and stores the container and does not look up any
            // connection point, so a container lacking the wanted point is not detected here but
            // later in Init. For a runtime-callable wrapper the cast performs a QueryInterface,
            // and an object without IConnectionPointContainer makes it throw InvalidCastException,
            // so no provider is built. Passing null gives a null field without error, and the
            // first call through it in Init then throws NullReferenceException.
            this.m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)theContainer;
        }

        /// <summary>
        /// Prepares the provider in a fixed order: first it finds the connection point on the
        /// stored container, then it creates the list. Because the list is created only after the
        /// lookup succeeds, a failed lookup leaves both m_ConnectionPoint and m_aEventSinkHelpers
        /// null, so code that uses them must treat Init as a precondition. Running Init twice
        /// repeats the lookup and replaces the list with a new empty one, which drops any objects
        /// held in the old list.
        /// </summary>
        private void Init()
        {
            // Filled in through the out parameter of FindConnectionPoint; the null start only
            // gives the local a value before the call.
            System.Runtime.InteropServices.ComTypes.IConnectionPoint theConnectionPoint = null;
            // The interface id is built from a fixed 16-byte array rather than a string. The Guid
            // byte-array constructor reads the first three fields in little-endian order, so the
            // bytes must stay exactly as written and must not be reordered to match a textual
            // form.
            System.Guid guid = new System.Guid(new byte[] { 0xfd, 0x68, 0xc5, 0xdd, 0x9d, 0x49, 0x7e, 0x49, 0xa1, 0x1, 0x94, 0x36, 0x91, 0x75, 0x10, 0xe7 });
            // The id goes by ref because the interop signature declares it that way, and the
            // container receives a pointer to it. The ComTypes declaration turns a failing
            // HRESULT, such as the container having no point for this id, into an exception.
            // Execution then stops here, and the two fields below are never assigned.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref guid, out theConnectionPoint);
            // Keeps the found point in the field so later work on the provider can reach it
            // without another lookup. The cast matches the local's declared type and cannot fail
            // on a non-null value.
            this.m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)theConnectionPoint;
            // A fresh, empty, untyped ArrayList. It accepts any object, so nothing in the type
            // limits what its entries may be.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        //
        // Summary:
        //     Dispose
        public void Dispose()
        {
            // Cleanup works by calling the non-public instance method named Finalize through
            // reflection, which reaches a finalizer that C# code cannot invoke by name. The lookup
            // is resolved at run time on every call. If no such method is found, GetMethod returns
            // null and Invoke throws NullReferenceException instead of a compile error. An
            // exception thrown inside the finalizer comes out wrapped in
            // TargetInvocationException.
            typeof(_DTsaActiveXver4Events_EventProvider).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            // Runs after the manual finalization so the collector does not call the finalizer a
            // second time. If the reflective call throws, this line is skipped and the object
            // stays registered for finalization.
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Assigned once in the constructor and read in Init, where it is the object on which the
        /// connection point is looked up.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Null until Init completes its lookup, after which it holds a new empty list.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null until Init's lookup succeeds. Within Init this field is assigned before the list is
        /// created, so a successful Init sets both.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
    }
}
