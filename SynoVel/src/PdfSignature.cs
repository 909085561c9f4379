/*
 * Represents one stored PDF signature: its certificate, a document signature, a self-signature
 * over its own serialized form, an optional stamp and the signing time. NewInstance creates it by
 * signing a supplied hash and then the object's own bytes on a hardware key through CardApi.
 * ToBytes serializes it with BinaryFormatter, ToBytesWithLength appends a magic string and length
 * that ParseTailBytes reads back, and FromBytes restores it. Verification follows Parent links, so
 * a child's data is checked with an ancestor's certificate, using SM2/SM3 through CardApi or RSA
 * with SHA1. Parent, Children and the validation results live only in memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using Gallera.Licence;

using SynoVel.Providers;

namespace SynoVel
{
	[Serializable]
	[System.Runtime.InteropServices.ComVisible(false)]
	public class PdfSignature
	{
		/// <summary>
		///     魔術字符串
		/// </summary>
		public const string MagicString = "SignatureV02LeN:";

        /// <summary>
        ///     标签的长度
        /// </summary>
        public const int TailLength = 20;

		/// <summary>
		/// Serves as the capacity of the native signature, hash and container-name buffers and as
		/// the chunk size when streaming data into SM3; certificate buffers take ten times this,
		/// 10240 bytes.
		/// </summary>
		public const int MAX_SIGNATURE_LENTH = 1024;

		private DateTimeType _dateTimeType = DateTimeType.Local;

		/// <summary>
		/// BinaryFormatter runs no field initializers on deserialization, so after FromBytes these
		/// NonSerialized fields hold their type defaults rather than the values written here;
		/// IsCounterSignature is recomputed in FromBytes from Number.
		/// </summary>
		[NonSerialized]
		private bool _isCounterSignature = false;

		[NonSerialized]
		private Signature _signature;

		[NonSerialized]
		private bool _isDrawed;

		[NonSerialized]
		private PdfSignature _parent;

		[NonSerialized]
		private List<PdfSignature> _children;

		/// <summary>
		/// Validation results are kept only in memory and never enter the signed bytes; IsValid
		/// needs both this and SelfValidation to be Valid.
		/// </summary>
		[NonSerialized]
		private SignatureValidation _validation = SignatureValidation.Unknown;

		[NonSerialized]
		private SignatureValidation _selfValidation = SignatureValidation.Unknown;

		/// <summary>
		///     签章的次序
		/// </summary>
		public int Number { get; set; }

		/// <summary>
		///     是否已经验证
		/// </summary>
		public bool IsLastVerified { get; set; }

		/// <summary>
		///     证书DER格式的字节数组
		/// </summary>
		public byte[] CertificateBytes { get; set; }

		/// <summary>
		///     签名的字节数组
		/// </summary>
		public byte[] SignatureBytes { get; set; }

		/// <summary>
		///     标识签名的时间是否来自互联网
		/// </summary>
		public bool IsTimeFromInternet { get; set; }

		/// <summary>
		///     签名时间
		/// </summary>
		public DateTime SignTime { get; set; }

		/// <summary>
		///     显示的印章, 不显示印章时为 null
		/// </summary>
		public PdfStamp Stamp { get; set; }

		/// <summary>
		///     UKEY用户信息
		/// </summary>
		public UKeyInfo.UserInfo UserInformation { get; set; }

		/// <summary>
		///     签名前一条签名版本与当前签名信息进行签名之后的Bytes
		/// </summary>
		public byte[] SelfSignatureBytes { get; set; }

		public HostInformation HostInformation { get; set; }

		public int ParentSignatureNumber { get; set; }

		/// <summary>
		///     被父签名验证的状态
		/// </summary>
		public SignatureValidation ValidationByParent { get; set; }

		/// <summary>
		///     自签名被父签名验证的状态
		/// </summary>
		public SignatureValidation SelfValidationByParent { get; set; }

		/// <summary>
		///     时间戳签名
		/// </summary>
		public byte[] Timestamp { get; set; }

		/// <summary>
		///     获取签名时间的方式
		/// </summary>
		public DateTimeType DateTimeType
		{
			get { return _dateTimeType; }
			internal set { _dateTimeType = value; }
		}

		/// <summary>
		///     仅用于验证
		/// </summary>
		public byte[] OriginalDocHash { get; set; }

		/// <summary>
		///     仅用于填PDF中的/M字段
		/// </summary>
		public bool IsCounterSignature
		{
			get { return _isCounterSignature; }
			set { _isCounterSignature = value; }
		}

		public Signature Sig
		{
			// Created on first access with a back reference to this signature, then the same
			// instance is returned each time; ToComObject hands it out.
			get { return _signature ?? (_signature = new Signature {PdfSignature = this}); }
		}

		public bool IsDrawed
		{
			get { return _isDrawed; }
			set { _isDrawed = value; }
		}

		public PdfSignature Parent
		{
			get { return _parent; }
			set { _parent = value; }
		}

		public List<PdfSignature> Children
		{
			get { return _children; }
		}

		/// <summary>
		/// The list stays null until the first child is added, which is why Children can return
		/// null and HasChild checks for it.
		/// </summary>
		public void AddChild(PdfSignature signature)
		{
			if (_children == null)
			{
				_children = new List<PdfSignature>();
			}
			_children.Add(signature);
		}


		/// <summary>
		///     获得签章的类型
		/// </summary>
		public SignatureType Type
		{
			// A signature without a stamp counts as an export signature.
			get { return Stamp != null ? SignatureType.NormalSignature : SignatureType.ExportSignature; }
		}

		public bool HasChild()
		{
			return _children != null && _children.Count > 0;
		}

		public bool CanDelete()
		{
			// Only a signature with no children may be deleted, since children are verified
			// through their parent's certificate.
			return !HasChild();
		}

		public bool ShouldDrawStamp()
		{
			return Stamp != null;
		}

		public SignatureValidation Validation
		{
			get { return _validation; }
			set { _validation = value; }
		}

		public SignatureValidation SelfValidation
		{
			get { return _selfValidation; }
			set { _selfValidation = value; }
		}

		/// <summary>
		/// Reverses ToBytes. On any deserialization failure it shows a message box with the error
		/// and the calling assembly and returns null instead of throwing, so callers must check for
		/// null.
		/// </summary>
		public static PdfSignature FromBytes(byte[] bytes)
		{
			var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			formatter.Binder = new PdfSignatureBind();
			var stream = new MemoryStream(bytes);

			try
			{
				var signature = (PdfSignature) formatter.Deserialize(stream);

                // The flag itself is not serialized; ToBytes writes Number 0 for
                // counter-signatures, so reading back 0 restores it.
                signature.IsCounterSignature = signature.Number == 0;
				return signature;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message + "  \r\n" + System.Reflection.Assembly.GetCallingAssembly(), "读取错误");
				return null;
			}
			finally
			{
				if (stream != null)
					stream.Dispose();
			}
		}

		/// <summary>
		///     两步验证都通过
		/// </summary>
		public bool IsValid
		{
			get { return Validation == SignatureValidation.Valid && SelfValidation == SignatureValidation.Valid; }
		}

		/// <summary>
		/// The result is what gets stored, what SignSelf signs with SelfSignatureBytes cleared, and
		/// what VerifySelf rebuilds, so changing any serialized field alters the signed bytes.
		/// </summary>
		public byte[] ToBytes()
		{
			var safeNumber = Number;

            // A counter-signature is written with Number 0 and the real number is put back
            // afterwards, so the object is unchanged after the call.
            if (IsCounterSignature)
			{
				Number = 0;
			}

			byte[] bytes;
			var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			
			using (var stream = new MemoryStream())
			{
				formatter.Serialize(stream, this);
				bytes= stream.ToArray();
				
			}

			if (IsCounterSignature)
			{
				Number = safeNumber;
			}

            //做一个微处理，如果签名中包含这段文字：
            //[[System.Int32, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089]]
            //需要引用System.Int32，在.Net4.0下时是共存的，在Net4.5下时是冲突的。
            //这里做一个替换，在程序内部处理。
            int indexOf = IndexOf(bytes, Encoding.ASCII.GetBytes("[[System.Int32, mscorlib, Version="));
            // The search pattern is 34 ASCII bytes long, so indexOf + 34 is the first byte after
            // "Version=", which is overwritten with 32, an ASCII space. Only the first match is
            // patched, and a match at offset 0 is left alone.
            if (indexOf > 0)
            {
                bytes[indexOf + 34] = 32;
            }

			return bytes ;
        }

        /// <summary>
        /// Byte search that tests each start offset below srcBytes.Length - searchBytes.Length and
        /// returns the first full match, or -1 when either array is null or empty, the pattern is
        /// longer than the source, or nothing matches.
        /// </summary>
        private int IndexOf(byte[] srcBytes, byte[] searchBytes)
        {
            if ((srcBytes == null) || (srcBytes.Length == 0))
                return -1;
            if ((searchBytes == null) || (searchBytes.Length == 0))
                return -1;
            if (srcBytes.Length < searchBytes.Length)
                return -1;


            for (int i = 0; i < srcBytes.Length - searchBytes.Length; i++)
            {
                if (srcBytes[i]==searchBytes[0])
                {
                    if (searchBytes.Length == 1) return i;
                    bool ok = true;
                    for (int j = 1; j < searchBytes.Length; j++)
                    {
                        if (srcBytes[i + j] != searchBytes[j])
                        {
                            ok = false;
                            break;
                        }
                    }
                    if (ok)
                    {
                        return i;
                    }
                }

            }
            return -1;
        }

		/// <summary>
		///     计算未签名时的静态边界
		/// </summary>
		private byte[] ToBytesWithoutSelfSignature()
		{
			// Clearing and restoring around the call makes the signer in SignSelf and the checker
			// in VerifySelf serialize the same state, whether or not a self-signature is already
			// present.
			var bytes = SelfSignatureBytes;
			// 重要, 计算自己的签名字符串时, 不能包含原有的签名
			SelfSignatureBytes = null;
			var temp = ToBytes();
			SelfSignatureBytes = bytes;
			return temp;
		}

		/// <summary>
		/// Appends a 20-byte tail (TailLength): the 16 ASCII bytes of MagicString, then the 4-byte
		/// Int32 payload length from BitConverter. A 1000-byte payload yields 1020 bytes ending in
		/// the magic string and the value 1000, which ParseTailBytes returns when given those last
		/// bytes.
		/// </summary>
		public byte[] ToBytesWithLength()
		{
			var temp = ToBytes();
			var magicString = Encoding.ASCII.GetBytes(MagicString);
			var length = BitConverter.GetBytes(temp.Length);
			var newBytes = new byte[temp.Length + magicString.Length + length.Length];
			temp.CopyTo(newBytes, 0);
			magicString.CopyTo(newBytes, temp.Length);
			length.CopyTo(newBytes, temp.Length + magicString.Length);
			return newBytes;
		}

		public X509Certificate2 Certificate
		{
			// Each get parses CertificateBytes into a new X509Certificate2, so every access in the
			// verify methods builds one; the setter stores RawData.
			get { return new X509Certificate2(CertificateBytes); }
			set { CertificateBytes = value.RawData; }
		}

		/// <summary>
		/// A signature already marked invalid by its parent fails at once. Otherwise the call
		/// climbs the Parent chain, so the stream is checked against the topmost ancestor's
		/// SignatureBytes and certificate, and an Invalid ValidationByParent anywhere on the way
		/// fails the whole check.
		/// </summary>
		public bool VerifyStream(Stream s)
		{
			if (ValidationByParent == SignatureValidation.Invalid)
			{
				return false;
			}

			return Parent == null ? VerifyStream(s, SignatureBytes) : Parent.VerifyStream(s);
		}

		private bool VerifyStream(Stream s, byte[] signedBytes)
		{
			//如果是SM2
            if (Certificate.SignatureAlgorithm.Value == "1.2.156.10197.1.501")
            {
                // The 32-byte Z value computed from the certificate is fed to SM3 ahead of the
                // data, which is read from the stream's current position in 1024-byte chunks.
                byte[] zValue = new byte[32];

                CardApi.ComputeSM3_Z(Certificate.RawData, Certificate.RawData.Length, zValue);

                byte[] buffer = new byte[MAX_SIGNATURE_LENTH];
                byte[] sm3Hash = new byte[32];
                
                int readNum = 0;

                CardApi.SM3_Start();
                CardApi.SM3_Update(zValue,32);

                while((readNum=s.Read(buffer,0,MAX_SIGNATURE_LENTH))>0)
                {
                    CardApi.SM3_Update(buffer, readNum);
                }

                CardApi.SM3_Finish(sm3Hash);

                // This branch leaves the stream rewound to the start, whereas the RSA branch's
                // ComputeHash restores the caller's position.
                s.Seek(0, SeekOrigin.Begin);
                int ret = CardApi.VerifySM2SigWithSM3(signedBytes, sm3Hash, Certificate.RawData, Certificate.RawData.Length);
                // Only a return of 1 counts as a valid signature; any other value is a failure.
                if (ret == 1)
                    return true;

                return false;
            }
            else
            {
				var rsaCsp = new RSAPKCS1SignatureDeformatter(Certificate.PublicKey.Key);
				rsaCsp.SetHashAlgorithm("SHA1");
				return rsaCsp.VerifySignature(ComputeHash(s), signedBytes);
			}
		}

		private bool VerifyBytes(byte[] needVerifyByte, byte[] signedBytes)
		{
            if (Certificate.SignatureAlgorithm.Value == "1.2.156.10197.1.501")
            {
                // The raw bytes and the certificate go to CardApi with no hash computed here; on
                // the RSA side the bytes are first hashed with SHA1.
                int ret = CardApi.VerifySM2Signature(signedBytes, needVerifyByte, needVerifyByte.Length, Certificate.RawData, Certificate.RawData.Length);
                if (ret == 1)
                    return true;

                return false;
            }
            else
            {
				var rsaCsp = new RSAPKCS1SignatureDeformatter(Certificate.PublicKey.Key);
				rsaCsp.SetHashAlgorithm("SHA1");
				return rsaCsp.VerifySignature(ComputeHash(needVerifyByte), signedBytes);
			}
		}

		/// <summary>
		/// Checks this signature's own SignatureBytes against a hash the caller supplies, with this
		/// signature's certificate rather than the parent chain. For RSA the value is verified as a
		/// SHA1 digest; for SM2 it goes to the same CardApi call VerifyStream feeds with its SM3
		/// result.
		/// </summary>
		public bool VerifyHashBytes(byte[] hashByte)
		{
            //如果是SM2
            if (Certificate.SignatureAlgorithm.Value == "1.2.156.10197.1.501")
            {
                int ret = CardApi.VerifySM2SigWithSM3(SignatureBytes, hashByte, Certificate.RawData, Certificate.RawData.Length);
                if (ret == 1)
                    return true;

                return false;
            }
            else
            {
				var rsaCsp = new RSAPKCS1SignatureDeformatter(Certificate.PublicKey.Key);
				rsaCsp.SetHashAlgorithm("SHA1");
				return rsaCsp.VerifySignature(hashByte, SignatureBytes);
			}
		}

		public bool VerifySelf()
		{
			// A root verifies its self-signature with its own certificate; a child's is verified
			// with its immediate parent's certificate and also requires SelfValidationByParent to
			// be exactly Valid. A null SelfSignatureBytes fails in both cases.
			if (SelfValidationByParent == SignatureValidation.Invalid)
			{
				return false;
			}

			return Parent == null
				? SelfSignatureBytes != null && VerifyBytes(ToBytesWithoutSelfSignature(), SelfSignatureBytes)
				: SelfSignatureBytes != null && SelfValidationByParent == SignatureValidation.Valid &&
				  Parent.VerifyBytes(ToBytesWithoutSelfSignature(), SelfSignatureBytes);
		}

		/// <summary>
		///     打上印章的签名
		/// </summary>
		public void SignBytes(AsymmetricAlgorithm privateKey, byte[] bytes)
		{
		}

		/// <summary>
		///     打上印章的签名
		/// </summary>
		public void SignStream(AsymmetricAlgorithm privateKey, FileStream stream)
		{
		}

		/// <summary>
		///     根据前一条签名版本与证书进行签名
		/// </summary>
		public bool SignSelf(X509Certificate2 certificate)
		{
            //尝试连接硬件
            if (CardApi.GetDllHmodule() != 0)
            {
                // A nonzero GetDllHmodule result ends signing before any device is opened.
                return false; 
            }

            // Opens the first listed device, reads its certificate, checks the stored PIN, hashes
            // the serialized object (including SignatureBytes, excluding SelfSignatureBytes) and
            // signs it on the key, so NewInstance must call SignHashValue first. Every failure
            // after connecting disconnects and returns false.
            StringBuilder devName = new StringBuilder(128);
            int ret = CardApi.ListHW(devName);
            IntPtr cardApp = System.IntPtr.Zero;
            ret = CardApi.ConnectDevAndBeginTransaction(devName, ref cardApp);
            if (ret == 0) return false;


            byte[] certBytes = new byte[10 * MAX_SIGNATURE_LENTH];
            uint certLen = 10 * MAX_SIGNATURE_LENTH;
            StringBuilder containerName = new StringBuilder(MAX_SIGNATURE_LENTH);
            // containerName goes in empty and is then passed to the signing call; certLen enters
            // as the 10240-byte capacity.
            ret = CardApi.ReadCertFromUKey(cardApp, containerName, certBytes,ref certLen);
            if (ret == 0) { CardApi.DisconnectDevAndRelease(cardApp); return false; }

            uint totalLength = MAX_SIGNATURE_LENTH;
            byte[] signature = new byte[MAX_SIGNATURE_LENTH];
            byte[] hash = new byte[MAX_SIGNATURE_LENTH];


            uint retryCount = 0;
            ret = CardApi.VerifyUserPincode(cardApp, Gallera.Licence.Ukey.lastUserPinCode, ref retryCount);


            //如果是SM2
            if (certificate.SignatureAlgorithm.Value == "1.2.156.10197.1.501")
            {
                byte[] thisByte = ToBytesWithoutSelfSignature();

                // The SM2 path hashes the certificate and serialized bytes with
                // CardApi.ComputeSM3, where -1 aborts; the RSA path computes SHA1 locally.
                ret = CardApi.ComputeSM3(certificate.RawData, certificate.RawData.Length, thisByte, thisByte.Length, hash);


                if (ret == -1) { CardApi.DisconnectDevAndRelease(cardApp); return false; }
                ret = CardApi.ComputeSM2Signature(cardApp, containerName, hash, signature, ref totalLength);
            }
            else
            {
				hash = ComputeHash(ToBytesWithoutSelfSignature());
				ret = CardApi.ComputeRSASignature(cardApp, containerName, hash, signature, ref totalLength);
            }
            if (ret == 0) { CardApi.DisconnectDevAndRelease(cardApp); return false; }


			// totalLength enters as the 1024-byte buffer capacity and comes back as the
			// signature's real length, so exactly that many bytes are copied out.
			SelfSignatureBytes = new byte[totalLength];
            for (int i = 0; i < totalLength; i++)
            {
                SelfSignatureBytes[i] = signature[i];
            }


            // SelfSignatureBytes is already set here, so a false result from a failed disconnect
            // still leaves the new self-signature on the object.
            ret = CardApi.DisconnectDevAndRelease(cardApp);
            if (ret == 0) return false;

            return true;
		}

		/// <summary>
		///     计算带长度值的签名的长度,若没有包含,返回0
		/// </summary>
		public static int ParseTailBytes(byte[] tailBytes)
		{
			// Reads the first 16 bytes as ASCII and, when they equal MagicString, returns the
			// Int32 at offset 16, so a matching array needs at least 20 bytes; any other prefix
			// yields 0.
			return Encoding.ASCII.GetString(tailBytes, 0, MagicString.Length).Equals(MagicString)
				? BitConverter.ToInt32(tailBytes, MagicString.Length)
				: 0;
		}

		/// <summary>
		///     用证书对哈希值进行签名
		/// </summary>
		public bool SignHashValue(X509Certificate2 certificate, byte[] hashBytes)
		{

            //尝试连接硬件
            if (CardApi.GetDllHmodule() != 0)
            {
                // Same precondition as SignSelf: a nonzero GetDllHmodule result aborts.
                return false;
            }

            // Follows SignSelf's device sequence, but a failed PIN check aborts here, and
            // hashBytes are signed as given with no hashing in this method; the result replaces
            // SignatureBytes.
            StringBuilder devName = new StringBuilder(128);
            int ret = CardApi.ListHW(devName);
            IntPtr cardApp = System.IntPtr.Zero;
            ret = CardApi.ConnectDevAndBeginTransaction(devName, ref cardApp);
            if (ret == 0) return false;


            byte[] certBytes = new byte[10 * MAX_SIGNATURE_LENTH];
            uint certLen = 10 * MAX_SIGNATURE_LENTH;
            StringBuilder containerName = new StringBuilder(MAX_SIGNATURE_LENTH);

            ret = CardApi.ReadCertFromUKey(cardApp, containerName, certBytes, ref certLen);
            if (ret == 0) { CardApi.DisconnectDevAndRelease(cardApp); return false; }

            uint retryCount = 0;
            ret = CardApi.VerifyUserPincode(cardApp, Gallera.Licence.Ukey.lastUserPinCode, ref retryCount);
            if (ret == 0) { CardApi.DisconnectDevAndRelease(cardApp); return false; }

            uint totalLength = MAX_SIGNATURE_LENTH;
            byte[] signature = new byte[MAX_SIGNATURE_LENTH];
            if (certificate.SignatureAlgorithm.Value == "1.2.156.10197.1.501")
            {
                ret = CardApi.ComputeSM2Signature(cardApp, containerName, hashBytes, signature,ref totalLength);
            }
            else
            {
                ret = CardApi.ComputeRSASignature(cardApp, containerName, hashBytes, signature, ref totalLength);
            }
            if (ret == 0) { CardApi.DisconnectDevAndRelease(cardApp); return false; }

            // Copied at the returned length, as in SignSelf.
            SignatureBytes = new byte[totalLength];
            for (int i = 0; i < totalLength; i++)
            {
                SignatureBytes[i] = signature[i];
            }

         
             ret = CardApi.DisconnectDevAndRelease(cardApp);
            if (ret == 0) return false;


            return true;
        }

		private byte[] ComputeSignature(AsymmetricAlgorithm privateKey, byte[] hashBytes)
		{
			var rsaCsp = new RSAPKCS1SignatureFormatter(privateKey);
			rsaCsp.SetHashAlgorithm("SHA1");
			return rsaCsp.CreateSignature(hashBytes);
        }



		/// <summary>
		/// Bounds are strict, so a point on an edge is outside: with Left 100 and Width 50, x = 100
		/// misses and x = 120 hits. Single stamps match one page, Multi stamps any page in
		/// PageList, and Cross stamps use a per-page rectangle, where null means no hit.
		/// </summary>
		public bool IsUnderPoint(int pageNumber, double x, double y)
		{
			if (Stamp == null)
			{
				return false;
			}

			switch (Stamp.Type)
			{
				case StampType.Single:
					if (Stamp.PageNumber == pageNumber &&
						x > Stamp.Left && x < Stamp.Left + Stamp.Width && y > Stamp.Bottom &&
						y < Stamp.Bottom + Stamp.Height)
					{
						return true;
					}
					break;
				case StampType.Multi:
					if (Stamp.PageList.Contains(pageNumber) &&
						x > Stamp.Left && x < Stamp.Left + Stamp.Width && y > Stamp.Bottom &&
						y < Stamp.Bottom + Stamp.Height)
					{
						return true;
					}
					break;
				case StampType.Cross:
					var rect = Stamp.GetStampRectangleByPageNumber(pageNumber);
					if (rect != null)
					{
						if (x > rect.Left && x < rect.Left + rect.Width && y > rect.Bottom && y < rect.Bottom + rect.Height)
						{
							return true;
						}
					}
					break;
			}
			return false;
		}

		/// <summary>
		///     计算印章文件Hash值
		/// </summary>
		public static byte[] ComputeHash(byte[] bytes)
		{
			// Produces the 20-byte SHA1 digest used by the RSA signing and verification paths.
			return new SHA1Managed().ComputeHash(bytes);
		}


		/// <summary>
		///     计算印章文件Hash值
		/// </summary>
		public static byte[] ComputeHash(Stream s)
		{
			// Hashes the whole stream from offset 0 whatever its current position, then restores
			// that position, so the stream must be seekable.
			var position = s.Position;
			s.Position = 0;
            byte[] hash = new SHA1Managed().ComputeHash(s);
            s.Position = position;
			return hash;
		}

		public ISignature ToComObject()
		{
			return Sig;
		}

		/// <summary>
		/// True only when the certificates are equal and this signature has a stamp equal to the
		/// other's; time, number and signature bytes are ignored.
		/// </summary>
		public bool Similar(PdfSignature signature)
		{
			return
				Certificate.Equals(signature.Certificate)
				&& Stamp != null
				&& Stamp.Equals(signature.Stamp);
		}

		/// <summary>
		/// Builds a signature already marked Valid and self-valid, loads host information from the
		/// system, links the parent when given, then signs. SignHashValue must run before SignSelf
		/// because the self-signature covers SignatureBytes. Returns null if either step fails;
		/// number 0 makes a counter-signature.
		/// </summary>
		public static PdfSignature NewInstance(int number, X509Certificate2 certificate, byte[] hashBytes,
											   PdfStamp stamp, UKeyInfo.UserInfo userInfo, DateTimeValue value, PdfSignature parentSignature = null)
		{
			var hostInformation = new HostInformation();
			hostInformation.LoadFromSystem();

			var pdfSignature = new PdfSignature
			{
				Number = number,
				Certificate = certificate,
				IsLastVerified = true,
				Stamp = stamp,
				Validation = SignatureValidation.Valid,
				SelfValidation = SignatureValidation.Valid,
				UserInformation = userInfo,
				HostInformation = hostInformation,
				IsCounterSignature = number == 0,
				SignTime = value.DateTime,
				Timestamp = value.Data,
				DateTimeType = value.Type,
				OriginalDocHash =hashBytes
			};


			if (parentSignature != null)
			{
				pdfSignature.Parent = parentSignature;
				// ParentSignatureNumber is serialized while Parent is not, so only the number
				// survives a round trip.
				pdfSignature.ParentSignatureNumber = parentSignature.Number;
			}

			if (!pdfSignature.SignHashValue(certificate,hashBytes))
			{
				return null;
			}
			if (!pdfSignature.SignSelf(certificate))
			{
				return null;
			}
			return pdfSignature;
		}

		/// <summary>
		/// Compares the serialized state, leaving out Parent, Children, Sig, IsDrawed and the
		/// in-memory validation fields. Byte arrays go through object.Equals and so compare by
		/// reference; Stamp and the info objects use their own Equals.
		/// </summary>
		protected bool Equals(PdfSignature other)
		{
			return _dateTimeType == other._dateTimeType && _isCounterSignature.Equals(other._isCounterSignature) && Number == other.Number && IsLastVerified.Equals(other.IsLastVerified) && Equals(CertificateBytes, other.CertificateBytes) && Equals(SignatureBytes, other.SignatureBytes) && IsTimeFromInternet.Equals(other.IsTimeFromInternet) && SignTime.Equals(other.SignTime) && Equals(Stamp, other.Stamp) && Equals(UserInformation, other.UserInformation) && Equals(SelfSignatureBytes, other.SelfSignatureBytes) && Equals(HostInformation, other.HostInformation) && ParentSignatureNumber == other.ParentSignatureNumber && ValidationByParent == other.ValidationByParent && SelfValidationByParent == other.SelfValidationByParent && Equals(Timestamp, other.Timestamp) && Equals(OriginalDocHash, other.OriginalDocHash);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((PdfSignature) obj);
		}

		/// <summary>
		/// Mixes the same fields as Equals with the multiply-by-397-and-XOR pattern; unchecked lets
		/// the products wrap instead of throwing, and arrays contribute their reference hash,
		/// consistent with Equals.
		/// </summary>
		public override int GetHashCode()
		{
			unchecked
			{
				var hashCode = (int) _dateTimeType;
				hashCode = (hashCode*397) ^ _isCounterSignature.GetHashCode();
				hashCode = (hashCode*397) ^ Number;
				hashCode = (hashCode*397) ^ IsLastVerified.GetHashCode();
				hashCode = (hashCode*397) ^ (CertificateBytes != null ? CertificateBytes.GetHashCode() : 0);
				hashCode = (hashCode*397) ^ (SignatureBytes != null ? SignatureBytes.GetHashCode() : 0);
				hashCode = (hashCode*397) ^ IsTimeFromInternet.GetHashCode();
				hashCode = (hashCode*397) ^ SignTime.GetHashCode();
				hashCode = (hashCode*397) ^ (Stamp != null ? Stamp.GetHashCode() : 0);
				hashCode = (hashCode*397) ^ (UserInformation != null ? UserInformation.GetHashCode() : 0);
				hashCode = (hashCode*397) ^ (SelfSignatureBytes != null ? SelfSignatureBytes.GetHashCode() : 0);
				hashCode = (hashCode*397) ^ (HostInformation != null ? HostInformation.GetHashCode() : 0);
				hashCode = (hashCode*397) ^ ParentSignatureNumber;
				hashCode = (hashCode*397) ^ (int) ValidationByParent;
				hashCode = (hashCode*397) ^ (int) SelfValidationByParent;
				hashCode = (hashCode*397) ^ (Timestamp != null ? Timestamp.GetHashCode() : 0);
				hashCode = (hashCode*397) ^ (OriginalDocHash != null ? OriginalDocHash.GetHashCode() : 0);
				return hashCode;
			}
		}
	}
}
