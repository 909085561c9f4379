/*
 * Defines a plain property bag for a registration record and a SerializationBinder that limits
 * which types a BinaryFormatter may create while deserialising. For each type name it is given,
 * the binder looks first in the assembly of UserInfo or RegisterInformationV2, then tries the
 * assembly-qualified name, and rejects any type IsPermitted does not accept.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace Gallera.Licence
{
	public class RegisterInformation
	{
		public RegisterInformation()
		{
		}

		public string SerialNumber { get; set; }
		public string UserId { get; set; }
		public string UserName { get; set; }
		public string Company { get; set; }
		public string Position { get; set; }
		public string Direction { get; set; }
		public string ExtraInfo { get; set; }
		public byte[] Certificate { get; set; }
		public string[] SupportedProducts { get; set; }
	}

	internal class RegisterInformationBinder : SerializationBinder
	{
		public override System.Type BindToType(string assemblyName, string typeName)
		{
			try
			{
				System.Type type;
				// A type name containing "UserInfo" is looked up in the UKeyInfo assembly and any
				// other name in the RegisterInformationV2 assembly; a name found in neither gives
				// null here and falls through to the next lookup.
				if (typeName.Contains("UserInfo"))
				{
					type = typeof(UKeyInfo.UserInfo).Assembly.GetType(typeName);
				}
				else
				{
					type = typeof(RegisterInformationV2.RegisterInformationV2).Assembly.GetType(typeName);
				}
				if (type == null)
				{
					type = System.Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
				}
				if (!IsPermitted(type))
				{
					throw new SerializationException(string.Format("不支持的类型: {0}", typeName));
				}
				return type;
			}
			catch (System.Exception e)
			{
				// The error is shown to the user in a message box and then rethrown unchanged, so
				// the Deserialize call still fails.
				MessageBox.Show(e.ToString());
				throw;
			}

		}

		/// <summary>
		/// Recurses through array element types and generic arguments: string[] passes through its
		/// element type, and List&lt;UserInfo&gt; passes through its argument. Any other
		/// non-primitive type is accepted only if it lives in one of the two registration
		/// assemblies; null is rejected.
		/// </summary>
		private static bool IsPermitted(System.Type type)
		{
			if (type == null)
				return false;
			if (type.IsArray)
				return IsPermitted(type.GetElementType());
			if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime))
				return true;
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
				return type.GetGenericArguments().All(IsPermitted);
			if (type.IsGenericType && !type.GetGenericArguments().All(IsPermitted))
				return false;
			return type.Assembly == typeof(UKeyInfo.UserInfo).Assembly
				|| type.Assembly == typeof(RegisterInformationV2.RegisterInformationV2).Assembly;
		}
	}
}
