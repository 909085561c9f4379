/*
 * Deserialises key bytes into a UserInfo with a BinaryFormatter limited by
 * RegisterInformationBinder; a root object that is not a UserInfo throws InvalidCastException.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using RegisterInformationV2;
using UKeyInfo;

namespace Gallera.Licence
{
	public static class RegisterInformationParser
	{
		public static UserInfo Parse(byte[] bytes)
		{
			var binFmt = new BinaryFormatter { Binder = new RegisterInformationBinder() };
			using (var stream = new MemoryStream(bytes))
			{
				return (UserInfo)binFmt.Deserialize(stream);
			}
		}
	}
}
