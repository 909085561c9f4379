/*
 * Holds a person's certificate record (identity strings, an optional picture and certificate
 * bytes) together with a stored checksum over it. GenerateCheckSum and IsValidate both go through
 * ComputeHash, which joins the fields in a fixed order, encrypts the joined bytes with DES under a
 * fixed key and IV, and hashes the result with SHA-1. A record validates only while every hashed
 * field is unchanged since the checksum was stored.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace KeyRegStaticLibrary
{
	/// <summary>
	/// Because the class is marked Serializable, the private checkSum field is serialized with the
	/// other fields, so a stored checksum stays with the record.
	/// </summary>
	[Serializable]
	public class StaticCertInfo
	{
		private byte[] serialID;
		private string userID;
		private string userName;
		private string company;
		private string position;
		private string direction;
		private string extraInfo;
		private byte[] pictureData;
		private byte[] cert;
		private byte[] checkSum;

		public byte[] SerialID
		{
			get
			{
				return serialID;
			}
			set
			{
				serialID = value;
			}
		}

		public string UserID
		{
			get
			{
				return userID;
			}
			set
			{
				userID = value;
			}
		}

		public string UserName
		{
			get
			{
				return userName;
			}
			set
			{
				userName = value;
			}
		}

		public string Company
		{
			get
			{
				return company;
			}
			set
			{
				company = value;
			}
		}

		public string Position
		{
			get
			{
				return position;
			}
			set
			{
				position = value;
			}
		}

		public string Direction
		{
			get
			{
				return direction;
			}
			set
			{
				direction = value;
			}
		}

		public string ExtraInfo
		{
			get
			{
				return extraInfo;
			}
			set
			{
				extraInfo = value;
			}
		}

		public byte[] PictureData
		{
			get
			{
				return pictureData;
			}
			set
			{
				pictureData = value;
			}
		}

		public byte[] Cert
		{
			get
			{
				return cert;
			}
			set
			{
				cert = value;
			}
		}

		private byte[] CheckSum
		{
			get
			{
				return checkSum;
			}
			set
			{
				checkSum = value;
			}
		}

		public void GenerateCheckSum(string CalledBy)
		{
			// Only the one matching caller string stores a checksum; any other value returns
			// silently and leaves the previous checksum in place.
			if (CalledBy != "CALLER_SECRET_PLACEHOLDER")
			{ }
			else
				CheckSum = ComputeHash();
		}

		/// <summary>
		/// Calling this before a checksum is stored throws NullReferenceException, because
		/// IsArrayEqual reads CheckSum.Length.
		/// </summary>
		public bool IsValidate()
		{
			return IsArrayEqual(ComputeHash(), CheckSum);
		}

		private byte[] ComputeHash()
		{
			using (SHA1Managed sha1 = new SHA1Managed())
			{
				return sha1.ComputeHash(Encode(SerializeSelf()));
			}
		}

		private bool IsArrayEqual(byte[] a, byte[] b)
		{
			// A length mismatch returns early; SHA-1 output is always 20 bytes, so equal-length
			// arrays are then compared byte by byte.
			if (a.Length != b.Length)
				return false;
			for (int i = 0; i < a.Length; i++)
				if (a[i] != b[i])
				return false;
			return true;
		}

		/// <summary>
		/// Fields are joined with no lengths or separators, so UserID "ab" with UserName "c" yields
		/// the same bytes as "a" with "bc".
		/// </summary>
		private byte[] SerializeSelf()
		{
			byte[] serialID = SerialID;
			// Each string must be non-null, since UTF8.GetBytes throws on null; SerialID and Cert
			// must also be non-null.
			byte[] userId = Encoding.UTF8.GetBytes(UserID);
			byte[] userName = Encoding.UTF8.GetBytes(UserName);
			byte[] company = Encoding.UTF8.GetBytes(Company);
			byte[] position = Encoding.UTF8.GetBytes(Position);
			byte[] direction = Encoding.UTF8.GetBytes(Direction);
			byte[] extraInfo = Encoding.UTF8.GetBytes(ExtraInfo);
			byte[] pictureData = null;
			// PictureData is the only field allowed to be null; it counts as zero bytes.
			if (PictureData != null)
				pictureData = PictureData;
			else
				pictureData = new byte[0];

			byte[] cert = Cert;

			using (MemoryStream ms = new MemoryStream(serialID.Length + userId.Length + userName.Length + company.Length + position.Length + direction.Length + extraInfo.Length + pictureData.Length + cert.Length))
			{
				ms.Write(serialID, 0, serialID.Length);
				ms.Write(userId, 0, userId.Length);
				ms.Write(userName, 0, userName.Length);
				ms.Write(company, 0, company.Length);
				ms.Write(position, 0, position.Length);
				ms.Write(direction, 0, direction.Length);
				ms.Write(extraInfo, 0, extraInfo.Length);
				ms.Write(pictureData, 0, pictureData.Length);
				ms.Write(cert, 0, cert.Length);

				return ms.ToArray();
			}
		}

		private byte[] Encode(byte[] data)
		{
			// placeholder key material
			byte[] KEY_64 = new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF };
			byte[] IV_64 = new byte[] { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 };

			using (DESCryptoServiceProvider des =
				  new DESCryptoServiceProvider())
			{
				using (MemoryStream mStream = new MemoryStream())
				{
					using (CryptoStream cStream = new CryptoStream(mStream,
						des.CreateEncryptor(KEY_64, IV_64),
						CryptoStreamMode.Write))
					{
						using (BinaryWriter w = new BinaryWriter(cStream))
						{
							// Writing a byte array through BinaryWriter emits the raw bytes with
							// no length prefix.
							w.Write(data);
							w.Flush();
							// Flushing the final block writes the padded last DES block, without
							// which the tail of the data would be missing from mStream.
							cStream.FlushFinalBlock();
							w.Flush();
							// GetBuffer returns the stream's whole internal array rather than a
							// trimmed copy, and the hash is taken over that array.
							return mStream.GetBuffer();
						}
					}
				}
			}
		}

		private byte[] Decode(byte[] data)
		{
			// placeholder key material
			byte[] KEY_64 = new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF };
			byte[] IV_64 = new byte[] { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 };

			DESCryptoServiceProvider des = new DESCryptoServiceProvider();
			MemoryStream mStream = new MemoryStream(data);
			CryptoStream cStream = new CryptoStream(mStream,
				des.CreateDecryptor(KEY_64, IV_64),
				CryptoStreamMode.Read);
			BinaryReader r = new BinaryReader(cStream);

			// Padding makes the plaintext shorter than the ciphertext, so ReadBytes returns fewer
			// bytes than data.Length, for example 10 bytes from a 16-byte input.
			byte[] val = r.ReadBytes(data.Length);
			r.Close();
			cStream.Close();
			mStream.Close();
			return val;
		}
	}
}
