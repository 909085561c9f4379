/*
 * Declares native entry points for a hardware key: listing and connecting devices, reading its
 * serial id, files and certificates, checking a PIN, signing, verifying and hashing.
 * ConnectDevAndBeginTransaction writes a handle through its ref parameter, the handle-taking calls
 * use that value, and DisconnectDevAndRelease ends the session. SM3_Start, SM3_Update and
 * SM3_Finish take no handle, so any state between them lives inside the native library. Each
 * library is resolved on its first call, so a missing DLL shows up then as DllNotFoundException.
 */
using System;
using System.Runtime.InteropServices;

namespace Gallera.Licence
{
    /// <summary>
    /// Keeps the class out of the type library that COM clients see.
    /// </summary>
    [ComVisible(false)]
    public static class CardApi
    {
        #region ReadKeyDll库可导出函数

        [DllImport("ReadKeyDll.dll")]
        public static extern uint QueryLastError();

        [DllImport("ReadKeyDll.dll")]
        public static extern string QueryLastErrorDetail();

        /// <summary>
        /// With no CharSet given, string arguments are marshaled as ANSI, so characters outside the
        /// system code page are altered before they reach native code.
        /// </summary>
        [DllImport("ReadKeyDll.dll")]
        public static extern int VerifyKey(string UserPin);     //passwordPinCode

        /// <summary>
        /// The native side writes into a buffer sized by the StringBuilder's capacity, so callers
        /// must set a large enough capacity before the call.
        /// </summary>
        [DllImport("ReadKeyDll.dll")]
        public static extern int WriteRegFile(System.Text.StringBuilder szUKeyName);

        [DllImport("ReadKeyDll.dll")]
        public static extern int ListHW(System.Text.StringBuilder szUKeyName);

        [DllImport("ReadKeyDll.dll")]
        public static extern int ConnectDevAndBeginTransaction(System.Text.StringBuilder UKeyName, ref IntPtr hCard);

        /// <summary>
        /// The byte array is pinned and passed as a pointer, so native code fills it in place; the
        /// caller must allocate it large enough first.
        /// </summary>
        [DllImport("ReadKeyDll.dll")]
        public static extern int GetSerialID(IntPtr hCard,byte[] SerialID);

        /// <summary>
        /// The ref uint length is passed in and can be overwritten by the native side.
        /// </summary>
        [DllImport("ReadKeyDll.dll")]
        public static extern int GetKeyContainerName(IntPtr hCard, System.Text.StringBuilder KeyContainerName, ref uint KeyContainerNameLen);

        [DllImport("ReadKeyDll.dll")]
        public static extern int DataEncrypt(IntPtr hCard, System.Text.StringBuilder szUKeyName, byte[] OriData, uint OriDataLen, byte[] EncryptData, ref uint EncyptDataLen);

        [DllImport("ReadKeyDll.dll")]
        public static extern int WriteFileToUKey(IntPtr hCard, string fileName, byte[] data, uint dataLen);    //fileName暂时定义为string

        [DllImport("ReadKeyDll.dll")]
        public static extern int GetFileSizeFromUKey(IntPtr hCard, string fileName, ref uint dataLen);  //fileName暂时定义为string

        [DllImport("ReadKeyDll.dll")]
        public static extern int ReadFileFromUKey(IntPtr hCard, string fileName, byte[] data, ref uint dataLen);

        [DllImport("ReadKeyDll.dll")]
        public static extern int DeleteFileFromUKey(IntPtr hCard, string fileName);

        [DllImport("ReadKeyDll.dll")]
        public static extern int DisconnectDevAndRelease(IntPtr hCard);

        [DllImport("ReadKeyDll.dll")]
        public static extern int ReadCertFromUKey(IntPtr hCard, System.Text.StringBuilder pszContainerName, byte[] Cert, ref uint CertLen);

        [DllImport("ReadKeyDll.dll")]
        public static extern int VerifyUserPincode(IntPtr hCard, string pin, ref uint dwRetryNum);

        [DllImport("ReadKeyDll.dll")]
        public static extern int ComputeRSASignature(IntPtr hCard, System.Text.StringBuilder pszContainerName, byte[] hashBytes, byte[] signature, ref uint sigLen);

        [DllImport("ReadKeyDll.dll")]
        public static extern int ComputeSM3(byte[] pbCert, int nbCert, byte[] strPdfText, int nPdfTextLen, byte[] hash);

        [DllImport("ReadKeyDll.dll")]
        public static extern int ComputeSM2Signature(IntPtr hCard, System.Text.StringBuilder pszContainerName, byte[] hashBytes, byte[] signature, ref uint sigLen);

        /// <summary>
        /// Declared Cdecl, unlike most entries here, which use the default Winapi convention. On
        /// 32-bit Windows the declared convention must match the export's, or the stack is left
        /// unbalanced.
        /// </summary>
        [DllImport("ReadKeyDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int VerifySM2Signature(byte[] signature, byte[] strPdfText, int nPdfTextLen, byte[] pbCert, int nbCert);
                
        [DllImport("ReadKeyDll.dll")]
        public static extern int VerifySM2Cert(byte[] pUKeyCert, int nUKeyCert, byte[] pRootCert, int nRootCert);

        [DllImport("ReadKeyDll.dll")]
        public static extern int GetDllHmodule();

        /// <summary>
        /// The bool return is marshaled as a 4-byte Win32 BOOL, where any nonzero value reads as
        /// true.
        /// </summary>
        [DllImport("ReadKeyDll.dll")]
        public static extern bool GetPicfromKey(byte[] pSealPicBuf, ref uint nSealPicBufLen, string strPassword);

        [DllImport("ReadKeyDll.dll")]
        public static extern bool isHaitaiKey();

        /*
         * 海泰UKey接口
         */
        [DllImport("ReadKeyDll.dll")]
        public static extern int Haitai_ListHW(System.Text.StringBuilder szUKeyName);

        [DllImport("ReadKeyDll.dll")]
        public static extern int Haitai_ConnectDevAndBeginTransaction(System.Text.StringBuilder UKeyName, ref IntPtr hCard);

        [DllImport("ReadKeyDll.dll")]
        public static extern int Haitai_DisconnectDevAndRelease(IntPtr hCard);

        /// <summary>
        /// Unlike WriteFileToUKey, this variant addresses the file by a numeric id instead of a
        /// name.
        /// </summary>
        [DllImport("ReadKeyDll.dll")]
        public static extern int Haitai_WriteFileToUKey(IntPtr hCard, uint fileID, byte[] data, uint dataLen);

        [DllImport("ReadKeyDll.dll")]
        public static extern int Haitai_GetSerialID(IntPtr hCard, byte[] SerialID);

        [DllImport("ReadKeyDll.dll")]
        public static extern int ComputeSM3_Z(byte[] pbCert, int nbCert, byte[] hash);

        [DllImport("ReadKeyDll.dll")]
        public static extern void SM3_Start();

        [DllImport("ReadKeyDll.dll")]
        public static extern void SM3_Update(byte[] input, int ilen);

        [DllImport("ReadKeyDll.dll")]
        public static extern void SM3_Finish(byte[] hash);

        [DllImport("ReadKeyDll.dll")]
        public static extern int VerifySM2SigWithSM3(byte[] signature, byte[] sm3, byte[] pbCert, int nbCert);

#endregion

        /// <summary>
        /// 返回'product'节点xml
        /// </summary>
        /// <param name="products"></param>
        [DllImport(@"PdfSign.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetProducts(System.Text.StringBuilder products);
    }
}
