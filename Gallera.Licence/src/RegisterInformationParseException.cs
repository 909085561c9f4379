/*
 * Exception for registration parse failures, optionally wrapping the exception that caused them.
 */
using System;

namespace Gallera.Licence
{
	public class RegisterInformationParseException : Exception
	{
		public RegisterInformationParseException(string message, Exception ex = null)
			: base(message, ex)
		{

		}
	}
}
