/*
 * Wraps one connected USB key through CardApi. The constructor opens a handle to the single device
 * that is detected; read methods then pull named files, the key container name and the certificate
 * from it, and write and delete methods change those files. Most writes also copy the data to
 * numbered slots through a separate connection made with the Haitai_ calls, and failures there are
 * mostly ignored. Validate checks the licence file against a SHA1 hash of the registration data.
 * TriggerPassword is static, opens its own connection, and uses static fields to remember which
 * key serial has already had its PIN accepted.
 */
#region 程序包含的名字空间
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Forms;
using Gallera.Utility;
using RegisterInformationV2;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Gallera.Licence.Properties;
using UKeyInfo;
#endregion

namespace Gallera.Licence
{
	public class Ukey : IDisposable
	{
		     
		#region 自定义成员
		//用户PINCODE验证：一旦PIN码验证成功后，不在弹出验证窗口
		public static String lastUserPinCode = null;
		/// <summary>
		/// Together with hasVerifyPinCode, this records which key serial last had its PIN accepted.
		/// Both fields are shared by all instances, so the PIN is asked again only when the key's
		/// serial differs or a check has failed.
		/// </summary>
		public static String lastSerialID = null;
		public static bool hasVerifyPinCode = false;

		/// <summary>
		/// Thrown by Open and the read paths. ReadImageBytes, ReadBitmap and ReadUserInfo rethrow
		/// it unchanged and wrap other exceptions in it.
		/// </summary>
		public class ReadError : Exception
		{
			public ReadError(string message, Exception ex = null)
				: base(message, ex)
			{

			}
		}

		/// <summary>
		/// Thrown by the write and delete methods; ThrowWriteError adds CardApi's last error code
		/// and detail to the message.
		/// </summary>
		internal class WriteError : Exception
		{
			public WriteError(string message)
				: base(message)
			{

			}
		}

		/// <summary>
		/// Numeric file slots passed to Haitai_WriteFileToUKey; the string ids below name the files
		/// used on the main handle.
		/// </summary>
		public const uint SecretFileNum = 0x02; //文件编号
		public const uint UserInfoFileNum = 0x03; //文件编号
		public const uint StampPictureFileNum = 0x04; //文件编号
		public const uint RegisterInformationXmlFileNum = 0x05; //文件编号

		/// <summary>
		/// File ids passed to the main CardApi read, write and delete calls.
		/// </summary>
		public const string SecretFileId = "_BRITETOR_GXLICENCE_";
		public const string UserInfoFileId = "_BRITETOR_USERINFO_";
		public const string StampPictureFileId = "_BRITETOR_SEALNAME_";
		public const string RegisterInformationXmlFileId = "_BRITETOR_REGISTERINFO_";
		/// <summary>
		/// Buffer size for GetSerialID; only the byte count it returns is hex-encoded.
		/// </summary>
		public const int UkeySerialIdLength = 65;

		/// <summary>
		/// Returns true when a key is present and its user PIN is accepted now, or was already
		/// accepted for the same serial. It returns false when the driver check fails, no serial is
		/// read, the user cancels, retries run out, or any call throws, and it disconnects the
		/// handle it opened on each of these paths.
		/// </summary>
		public static bool TriggerPassword(X509Certificate2 certificate)
		{
			IntPtr ukeyHandle = IntPtr.Zero;
			try
			{
				// A nonzero result means the driver or device check failed; Open maps 4012 to
				// several keys found and 4013 to no key found.
				if (CardApi.GetDllHmodule() != 0)
				{
					return false;
				}
				StringBuilder outputHwInfo = new StringBuilder(128);
				CardApi.ListHW(outputHwInfo);
				CardApi.ConnectDevAndBeginTransaction(outputHwInfo, ref ukeyHandle);
				var SerialIDBytes = new byte[UkeySerialIdLength];
				int serialIDBytesLength = CardApi.GetSerialID(ukeyHandle, SerialIDBytes);
				if (serialIDBytesLength == 0)
				{
					CardApi.DisconnectDevAndRelease(ukeyHandle);
					hasVerifyPinCode = false;
					return false;
				}
				// Copies only the bytes GetSerialID reported (for example 16 of the 65-byte
				// buffer) before hex-encoding them, so the result can be compared with
				// lastSerialID.
				var SerialIDBytesNew = new byte[serialIDBytesLength];
				for (int i = 0; i < serialIDBytesLength; ++i)
				{
					SerialIDBytesNew[i] = SerialIDBytes[i];
				}
				String SerialID = SerialIDBytesNew.ToHexForKeyId();
				uint retryCount = 0;
				// Skips the prompt when this same serial has already passed.
				if (!hasVerifyPinCode || lastSerialID != SerialID)
				{
					do
					{
						using (InputPinCodeForm inputPinCodeForm = new InputPinCodeForm())
						{
							if (inputPinCodeForm.ShowDialog() != DialogResult.OK)
							{
								CardApi.DisconnectDevAndRelease(ukeyHandle);
								hasVerifyPinCode = false;
								return false;
							}
							lastUserPinCode = inputPinCodeForm.LastUserPinCode;
						}
						// A zero return means the PIN was rejected. retryCount then holds the
						// attempts the device reports as left, and the loop asks again unless the
						// user cancels or the count is zero.
						if (0 == CardApi.VerifyUserPincode(ukeyHandle, lastUserPinCode, ref retryCount))
						{
							DialogResult result = MessageBox.Show("PIN码输入错误，剩余次数：" + retryCount + "!\n是否重新输入？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
							if (result == DialogResult.Cancel || retryCount == 0)
							{
								CardApi.DisconnectDevAndRelease(ukeyHandle);
								hasVerifyPinCode = false;
								return false;
							}
						}
						else
						{
							break;
						}
					} while (retryCount != 0);
					// Reached only after a verify succeeds and breaks out, since every failed exit
					// from the loop returns false.
					lastSerialID = SerialID;
					hasVerifyPinCode = true;
				}
				CardApi.DisconnectDevAndRelease(ukeyHandle);
			}
			catch (System.Exception ex)
			{
				if (ukeyHandle != IntPtr.Zero)
				{
					CardApi.DisconnectDevAndRelease(ukeyHandle);
				}
				return false;
			}
			return true;
		}
		#endregion
		#region 自定义属性
		/// <summary>
		/// Device handle; IntPtr.Zero means not open or already closed, which Close checks.
		/// </summary>
		private IntPtr _handle = IntPtr.Zero;
		public IntPtr Handle
		{
			get { return _handle;}
		}
		/// <summary>
		/// Handed out through ContainerName so callers can fill it before ReadCertificate passes it
		/// to ReadCertFromUKey; ReadKeyContainerName uses its own builder instead.
		/// </summary>
		private StringBuilder _ContainerName = new StringBuilder(1024);
		public StringBuilder ContainerName
		{
			get { return _ContainerName; }
		}
		#endregion

		#region 构造函数
		/// <summary>
		/// With autoOpen true, an Open failure is swallowed, leaving Handle zero and, for the
		/// checks Open makes, KeyErrorMessage set to the cause. With autoOpen false, the failure
		/// propagates to the caller.
		/// </summary>
		public Ukey(bool autoOpen = true)
		{
			if (autoOpen)
			{
				try
				{
					this.Open();
				}
				catch (System.Exception)
				{

				}
			}
			else
			{
				this.Open();
			}
		}
		#endregion
		
		#region Open,Close函数
		/// <summary>
		/// Hardware description text from ListHW, set only after a successful connect.
		/// </summary>
		private string _name;

		//专门定义个错误信息字符串
		public string KeyErrorMessage;
		
		/// <summary>
		/// Checks the driver, requires ListHW to report exactly one device, then connects and
		/// stores the handle in _handle. Each failing check sets KeyErrorMessage and throws
		/// ReadError, so a later step runs only when every earlier one has passed.
		/// </summary>
		public void Open()
		{
			int errorCode = CardApi.GetDllHmodule();
			if (errorCode != 0)
			{
				//4012:检测到多个UKEY;4013:未检测到UKEY
				if (errorCode == 4012)
				{
					KeyErrorMessage = "检测到多个UKEY，请拔去多余的UKEY";
					ThrowReadError("检测到多个UKEY，请拔去多余的UKEY");
				}
				else if (errorCode == 4013)
				{
					KeyErrorMessage = "未检测到UKEY";
					ThrowReadError("未检测到UKEY");
				}
				else
				{
					KeyErrorMessage = "未能加载UKEY驱动";
					ThrowReadError("未能加载UKEY驱动");
				}
			}
			//获取设备信息并连接设备	
			StringBuilder outputHwInfo = new StringBuilder(128);
			// The return value is the number of devices found; both 0 and more than 1 are
			// rejected.
			int numOfHwInfo = CardApi.ListHW(outputHwInfo);
			if (numOfHwInfo == 0)
			{
				KeyErrorMessage = "未检测到UKEY";
				ThrowReadError("未检测到UKEY");
			}
			if (numOfHwInfo > 1)
			{
				KeyErrorMessage = "检测到多个UKEY，请拔去多余的UKEY";
				ThrowReadError("检测到多个UKEY，请拔去多余的UKEY");
			}
			if (CardApi.ConnectDevAndBeginTransaction(outputHwInfo, ref _handle) == 0)
			{
				KeyErrorMessage = "连接设备失败";
				ThrowReadError("连接设备失败");
			}
			_name = outputHwInfo.ToString();
		}

		/// <summary>
		/// A second call, or a call after a failed Open, does nothing because the handle is zero.
		/// </summary>
		public void Close()
		{
			if (_handle == IntPtr.Zero)
				return;
			CardApi.DisconnectDevAndRelease(_handle);
			_handle = IntPtr.Zero;
		}
		#endregion

		#region ReadSerialId函数
		/// <summary>
		/// 读取序列号
		/// </summary>
		/// <returns>返回序列号</returns>
		public string ReadSerialId()
		{
			// Same trimming as in TriggerPassword: only the reported number of bytes is
			// hex-encoded, and a zero count throws ReadError.
			byte[] SerialIDBytes = new byte[UkeySerialIdLength];
			int serialIDBytesLength = CardApi.GetSerialID(_handle, SerialIDBytes);
			if (serialIDBytesLength == 0)
			{
				ThrowReadError("读取UKEY失败");
			}
			var SerialIDBytesNew = new byte[serialIDBytesLength];
			for (int i = 0; i < serialIDBytesLength; ++i)
			{
				SerialIDBytesNew[i] = SerialIDBytes[i];
			}
			return SerialIDBytesNew.ToHexForKeyId();
		}

		/// <summary>
		/// 读取序列号（海泰读卡器专用）
		/// </summary>
		/// <returns>返回序列号</returns>
		public string Haitai_ReadSerialId()
		{
			// Uses a separate, short-lived connection through the Haitai_ calls, reads an 8-byte
			// serial and hex-encodes all 8 bytes. Any failure, including the ReadError thrown
			// below, returns null instead.
			try
			{
				StringBuilder outputHwInfo = new StringBuilder(128);
				CardApi.Haitai_ListHW(outputHwInfo);
				IntPtr ReaderHandle = IntPtr.Zero;
				CardApi.Haitai_ConnectDevAndBeginTransaction(outputHwInfo, ref ReaderHandle);
				byte[] SerialIDBytes = new byte[8];
				if (CardApi.Haitai_GetSerialID(ReaderHandle, SerialIDBytes) == 0)
				{
					ThrowReadError("读取UKEY序列号失败");
				}
				CardApi.Haitai_DisconnectDevAndRelease(ReaderHandle);
				return SerialIDBytes.ToHex();
			}
			catch (System.Exception)
			{
				return null;
			}
		}
		#endregion


		/// <summary>
		/// Lets Open and the read methods report every failure as ReadError.
		/// </summary>
		private void ThrowReadError(string message)
		{
			throw new ReadError(message);
		}

		#region ReadKeyContainerName函数
		/// <summary>
		/// 读取UKEY里的密钥容器名
		/// </summary>
		/// <returns>成功返回密钥容器名，失败抛出异常</returns>
		public string ReadKeyContainerName()
		{
			// The builder's capacity of 1024 is passed by reference as the buffer length to
			// GetKeyContainerName; a zero return throws ReadError.
			StringBuilder containerName = new StringBuilder(1024);
			uint containerNameLength = (uint)containerName.Capacity;
			if (CardApi.GetKeyContainerName(_handle, containerName, ref containerNameLength) == 0)
			{
				ThrowReadError("读取容器名称失败");
			}
			return containerName.ToString();
		}
		#endregion

		#region ReadImageBytes，ReadBitmap，ReadSecret，ReadCertificate函数
		/// <summary>
		/// 读取UKEY软加密的图片
		/// </summary>
		/// <returns>成功返回图片</returns>
		public byte[] ReadImageBytes()
		{
			// A ReadError from ReadFile passes through unchanged; any other exception becomes a
			// ReadError whose message includes the full exception text.
			try
			{
				return ReadFile(StampPictureFileId, "签章图片");
			}
			catch (ReadError)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new ReadError(string.Format("读取签章图片失败，请确认UKEY已正确注册：{0}", ex));
			}
		}
		public Bitmap ReadBitmap()
		{
			try
			{
				// Bytes that do not decode as an image make the Bitmap constructor throw, and that
				// exception is wrapped in ReadError below.
				using (System.IO.MemoryStream stream = new System.IO.MemoryStream(ReadImageBytes()))
				{
					return new System.Drawing.Bitmap(stream);
				}
			}
			catch (ReadError)
			{
				throw;
			}
			catch (System.Exception ex)
			{
				throw new ReadError(string.Format("读取签章图片失败，请确认UKEY已正确注册：{0}", ex));
			}
		}
		/// <summary>
		/// Returns the raw licence file that Validate checks against the registration hash.
		/// </summary>
		public byte[] ReadSecret()
		{
			return ReadFile(Ukey.SecretFileId, "许可证文件");
		}
		public X509Certificate2 ReadCertificate()
		{
			Debug.Assert(_handle != IntPtr.Zero);
			// The buffer starts at 10240 bytes, and ReadCertFromUKey writes the actual length back
			// into certificateLength. Only that many bytes are copied, for example 1200 of the
			// 10240.
			UInt32 certificateLength = 10240;
			byte[] certificateBuffer = new byte[certificateLength];
			if (CardApi.ReadCertFromUKey(_handle, _ContainerName, certificateBuffer, ref certificateLength) == 0)
			{
				ThrowReadError("读取证书失败，请确认UKEY已正确注册");
			}
			try
			{
				System.Byte[] ret = new System.Byte[certificateLength];
				System.Array.Copy(certificateBuffer, ret, certificateLength);
				return new X509Certificate2(ret);
			}
			catch (System.Exception ex)
			{
				throw new ReadError(string.Format("读取证书失败，请确认UKEY已正确注册：{0}", ex));
			}
		}
		#endregion

		#region ReadFromXml，ReadUserInfo，ReadRegisterInformationXml，TryReadFile，ReadFile函数
		/// <summary>
		/// Returns null only when the registration XML file cannot be read, which lets ReadUserInfo
		/// fall back to the binary user-info file; errors from FromXml propagate.
		/// </summary>
		private RegisterInformationV2.RegisterInformationV2 ReadFromXml()
		{
			string xml;
			try
			{
				xml = ReadRegisterInformationXml();
			}
			catch (Ukey.ReadError)
			{
				return null;
			}
			return RegisterInformationV2.RegisterInformationV2.FromXml(xml);
		}
		/// <summary>
		/// Prefers the XML registration file and falls back to the BinaryFormatter user-info file,
		/// so the result may be a RegisterInformationV2. A ReadError propagates as it is; any other
		/// failure, such as bad XML or a rejected type, becomes a ReadError carrying the inner
		/// message.
		/// </summary>
		public UserInfo ReadUserInfo()
		{
			try
			{
				var userInfoFromXml = ReadFromXml();
				if (userInfoFromXml != null)
					return userInfoFromXml;
				else
					return RegisterInformationParser.Parse(ReadFile(UserInfoFileId, "用户信息"));
			}
		   catch (ReadError)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new ReadError("读取用户信息失败，请确认UKEY已注册 [" + ex.Message + "]");
			}
		}
		/// <summary>
		/// Decodes the file bytes as UTF-8; Validate re-encodes this same string as UTF-8 to hash
		/// it.
		/// </summary>
		public string ReadRegisterInformationXml()
		{
			return System.Text.Encoding.UTF8.GetString(ReadFile(RegisterInformationXmlFileId, "注册信息文件"));
		}
		/// <summary>
		/// Returns null instead of throwing on any failure, including a file that is missing.
		/// </summary>
		public byte[] TryReadFile(string fileId, string filename = "UKEY文件")
		{
			try
			{
				return ReadFile(fileId, filename);
			}
			catch (System.Exception)
			{
				return null;
			}
		}
		/// <summary>
		/// Makes two calls: the first asks the key for the file size, and the second reads into a
		/// buffer of exactly that size. The whole buffer of the queried size is returned. The first
		/// argument is the file id; the second is used only in the error message.
		/// </summary>
		public byte[] ReadFile(string filename, string fileinfo)
		{
			Debug.Assert(_handle != IntPtr.Zero);
			UInt32 filelength = 0;
			if (CardApi.GetFileSizeFromUKey(_handle, filename, ref filelength) == 0)
			{
				ThrowReadError(string.Format("读取{0}失败，请确认UKEY已正确注册", fileinfo));
			}
			byte[] fileBuffer = new byte[filelength];
			UInt32 len = filelength;
			if (CardApi.ReadFileFromUKey(_handle, filename, fileBuffer, ref len) == 0)
			{
				ThrowReadError(string.Format("读取{0}失败，请确认UKEY已正确注册", fileinfo));
			}
			return fileBuffer;
		}
		#endregion

		#region Validate,ComputeHash,IsEqual函数
		/// <summary>
		/// Hashes the registration XML text with SHA1, or, if that file cannot be read, hashes the
		/// fields of a RegisterInformationV2 from ReadUserInfo; a plain UserInfo ends the check
		/// without error. The hash is then verified against the licence file as an RSA SHA1
		/// signature using the resource public key. If that fails, the licence file is decrypted
		/// with the resource private key and compared byte for byte, and a mismatch throws
		/// ReadError. A decrypt failure propagates as CryptographicException.
		/// </summary>
		public void Validate()
		{
			byte[] hashBytes = null;
			try
			{
				hashBytes = SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(ReadRegisterInformationXml()));
			}
			catch (Ukey.ReadError)
			{
			}
			if (hashBytes == null)
			{
				var userInfo = ReadUserInfo();
				if (!(userInfo is RegisterInformationV2.RegisterInformationV2))
				{
					return;
				}
				hashBytes = ComputeHash(userInfo as RegisterInformationV2.RegisterInformationV2);
			}
			RSACryptoServiceProvider PubRsaCryptoService = new RSACryptoServiceProvider();
			PubRsaCryptoService.FromXmlString(Resources.ValidationPublicKey);
			byte[] secret = ReadSecret();
			bool ret = PubRsaCryptoService.VerifyHash(hashBytes, CryptoConfig.MapNameToOID("SHA1"), secret);
			if (!ret)
			{
				//如果验证公钥失败，验证私钥
				RSACryptoServiceProvider PriRsaCryptoService = new RSACryptoServiceProvider();
				PriRsaCryptoService.FromXmlString(Resources.ValidationPrivateKey);
				byte[] secret2 = ReadSecret();
				var newHashBytes = PriRsaCryptoService.Decrypt(secret2, false);
				if (!IsEqual(hashBytes, newHashBytes))
				{
					ThrowReadError("UKEY未通过许可证验证，请确认UKEY已正确注册");
				}
			}
		}
		/// <summary>
		/// Writes the six text fields and then the product list joined by "|", one per line with
		/// AppendLine, so field order and line endings both change the hash; for example, products
		/// A and B give a last line of A|B.
		/// </summary>
		private byte[] ComputeHash(RegisterInformationV2.RegisterInformationV2 registerInformation)
		{
			StringBuilder builder = new StringBuilder();
			builder.AppendLine(registerInformation.UserID);
			builder.AppendLine(registerInformation.UserName);
			builder.AppendLine(registerInformation.Company);
			builder.AppendLine(registerInformation.Position);
			builder.AppendLine(registerInformation.Direction);
			builder.AppendLine(registerInformation.ExtraInfo);
			builder.AppendLine(string.Join("|", registerInformation.RegisteredProducts.ToArray()));
			return SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(builder.ToString()));
		}
		/// <summary>
		/// Compares byte by byte and returns at the first difference; arrays of different lengths
		/// are unequal.
		/// </summary>
		private bool IsEqual(byte[] hashBytes, byte[] secret)
		{
			if (hashBytes.Length != secret.Length)
			{
				return false;
			};
			for (int i = 0; i < hashBytes.Length; ++i)
			{
				if (hashBytes[i] != secret[i])
				{
					return false;
				}
			}
			return true;
		}
		#endregion

		#region WriteSecret，WriteBitmap，WriteUserInfo，WriteRegisterInformationXml，DeleteSecret，DeleteBitmap，DeleteUserInfo函数
		/// <summary>
		/// Appends CardApi's last error code and detail, so it must run right after the failing
		/// call, before another CardApi call replaces them.
		/// </summary>
		private void ThrowWriteError(string message)
		{
			throw new Ukey.WriteError(string.Format("{0}: [{1}] {2}", message, CardApi.QueryLastError(), CardApi.QueryLastErrorDetail()));
		}
		/// <summary>
		/// Writes secret to the main handle, then HaiTai_secret to slot 2 through a separate
		/// Haitai_ connection. HaiTai_secret must hold at least secret.Length bytes, because that
		/// length is passed for the second write. Unlike the other write methods, an exception in
		/// the second write also becomes a WriteError.
		/// </summary>
		public void WriteSecret(byte[] secret,byte[] HaiTai_secret)
		{
			Debug.Assert(_handle != IntPtr.Zero);
			if (CardApi.WriteFileToUKey(_handle, SecretFileId, secret, (uint)secret.Length) == 0)
			{
				ThrowWriteError("写入认证文件错误");
			}
			/*HaiTai_secret是为海泰读卡器添加的代码:以保证兼容性*/
			try
			{
				StringBuilder outputHwInfo = new StringBuilder(128);
				int numeOfHwInfo = CardApi.Haitai_ListHW(outputHwInfo);
				IntPtr ReaderHandle = IntPtr.Zero;
				int returnCode = CardApi.Haitai_ConnectDevAndBeginTransaction(outputHwInfo, ref ReaderHandle);
				int unknown = CardApi.Haitai_WriteFileToUKey(ReaderHandle, 2, HaiTai_secret, (uint)secret.Length);
				CardApi.Haitai_DisconnectDevAndRelease(ReaderHandle);
			}
			catch (System.Exception e)
			{
				ThrowWriteError("写入认证文件错误");
			}
		}
		/// <summary>
		/// Only the main write can fail this call; the copy to StampPictureFileNum is best effort,
		/// and its exceptions are ignored.
		/// </summary>
		public void WriteBitmap(byte[] imageData)
		{
			Debug.Assert(_handle != IntPtr.Zero);
			if (CardApi.WriteFileToUKey(_handle, StampPictureFileId, imageData, (uint)imageData.Length) == 0)
			{
				ThrowWriteError("写入图片错误");
			}
			/*image.DATA是为海泰读卡器添加的代码:以保证兼容性*/
			try
			{
				StringBuilder outputHwInfo = new StringBuilder(128);
				CardApi.Haitai_ListHW(outputHwInfo);
				IntPtr ReaderHandle = IntPtr.Zero;
				CardApi.Haitai_ConnectDevAndBeginTransaction(outputHwInfo, ref ReaderHandle);
				CardApi.Haitai_WriteFileToUKey(ReaderHandle, StampPictureFileNum, imageData, (uint)imageData.Length);
				CardApi.Haitai_DisconnectDevAndRelease(ReaderHandle);
			}
			catch (System.Exception e)
			{
			}
		}
		/// <summary>
		/// Serialises userInfo with BinaryFormatter. RegisterInformationParser later reads it back
		/// through RegisterInformationBinder, so the object graph may use only types that binder
		/// permits.
		/// </summary>
		internal void WriteUserInfo(UserInfo userInfo)
		{
			Debug.Assert(_handle != IntPtr.Zero);
			using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
			{
				var binFmt = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				binFmt.Serialize(stream, userInfo);
				var buffer = stream.ToArray();
				if (CardApi.WriteFileToUKey(_handle, UserInfoFileId, buffer, (uint)buffer.Length) == 0)
				{
					ThrowWriteError("写入用户信息出错");
				}
				/*用户信息是为海泰读卡器添加的代码:以保证兼容性*/
				try
				{
					StringBuilder outputHwInfo = new StringBuilder(128);
					CardApi.Haitai_ListHW(outputHwInfo);
					IntPtr ReaderHandle = IntPtr.Zero;
					CardApi.Haitai_ConnectDevAndBeginTransaction(outputHwInfo, ref ReaderHandle);
					CardApi.Haitai_WriteFileToUKey(ReaderHandle, UserInfoFileNum, buffer, (uint)buffer.Length);
					CardApi.Haitai_DisconnectDevAndRelease(ReaderHandle);
				}
				catch (System.Exception e)
				{
				}
			}
		}
		/// <summary>
		/// Both strings are stored as UTF-8. xml goes to the file that ReadRegisterInformationXml
		/// and Validate read, and Haitai_xml goes best effort to RegisterInformationXmlFileNum.
		/// </summary>
		public void WriteRegisterInformationXml(string xml, string Haitai_xml)
		{
			Debug.Assert(_handle != IntPtr.Zero);
			var buffer = System.Text.Encoding.UTF8.GetBytes(xml);
			if (CardApi.WriteFileToUKey(_handle, RegisterInformationXmlFileId, buffer, (uint)buffer.Length) == 0)
			{
				ThrowWriteError("写入注册信息错误");
			}
			/*注册信息的XML是为海泰读卡器添加的代码:以保证兼容性*/
			try
			{
				byte[] HaiTai_buffer = System.Text.Encoding.UTF8.GetBytes(Haitai_xml);
				StringBuilder outputHwInfo = new StringBuilder(128);
				CardApi.Haitai_ListHW(outputHwInfo);
				IntPtr ReaderHandle = IntPtr.Zero;
				CardApi.Haitai_ConnectDevAndBeginTransaction(outputHwInfo, ref ReaderHandle);
				CardApi.Haitai_WriteFileToUKey(ReaderHandle, RegisterInformationXmlFileNum, HaiTai_buffer, (uint)HaiTai_buffer.Length);
				CardApi.Haitai_DisconnectDevAndRelease(ReaderHandle);
			}
			catch (System.Exception e)
			{
			}
		}
		/// <summary>
		/// These delete methods act only on the main handle; copies written through the Haitai_
		/// calls are left in place.
		/// </summary>
		public void DeleteSecret()
		{
			Debug.Assert(_handle != IntPtr.Zero);
			if (CardApi.DeleteFileFromUKey(_handle, SecretFileId) == 0)
			{
				ThrowWriteError("删除UKEY许可证文件失败");
			}
		}
		public void DeleteBitmap()
		{
			Debug.Assert(_handle != IntPtr.Zero);
			if (CardApi.DeleteFileFromUKey(_handle, StampPictureFileId) == 0)
			{
				ThrowWriteError("删除签章图片文件失败");
			}
		}
		public void DeleteUserInfo()
		{
			Debug.Assert(_handle != IntPtr.Zero);
			if (CardApi.DeleteFileFromUKey(_handle, UserInfoFileId) == 0)
			{
				ThrowWriteError("删除用户信息文件失败");
			}
		}
		#endregion

		/// <summary>
		/// Only closes the handle, so calling it more than once does nothing further.
		/// </summary>
		public void Dispose()
		{
			this.Close();
		}

		/// <summary>
		/// Releases the device handle if the object is collected without Dispose being called.
		/// </summary>
		~Ukey()
		{
			this.Dispose();
		}

		private bool _disposed;





		#region 公共属性
		/// <summary>
		/// Null until Open succeeds.
		/// </summary>
		public string Name
		{
			get { return _name; }
		}
		/// <summary>
		/// Same read as ReadImageBytes, but exceptions other than ReadError are not wrapped.
		/// </summary>
		public byte[] ReadStampBytes()
		{
			return ReadFile(StampPictureFileId, "签章图片");
		}
		#endregion



		/// <summary>
		/// After this delete, ReadUserInfo falls back to the binary user-info file and Validate
		/// falls back to hashing the fields.
		/// </summary>
		public void DeleteRegisterInformationXml()
		{
			Debug.Assert(_handle != IntPtr.Zero);
			if (CardApi.DeleteFileFromUKey(_handle, RegisterInformationXmlFileId) == 0)
			{
				ThrowWriteError("删除注册信息文件失败");
			}
		}
	}
}
