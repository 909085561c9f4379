/*
 * A serializable StaticCertInfo with no members of its own. The Serializable attribute is not
 * inherited, so it is needed here.
 */
using System;
using KeyRegStaticLibrary;

namespace UKeyInfo
{
	[Serializable]
	public class UserInfo : StaticCertInfo
	{
	}
}
