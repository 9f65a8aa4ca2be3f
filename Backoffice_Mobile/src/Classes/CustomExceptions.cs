using System;
using System.Runtime.Serialization;

namespace Backoffice_Mobile.Classes
{
	/// <summary>
	/// The base for the app's own exceptions, so callers can catch them apart from system ones.
	/// </summary>
	public class CustomException : Exception
	{
		// No message for the exception
		public CustomException()
			: base()
		{
		}

		// Provide a message for the exception
		public CustomException(string msg)
			: base(msg)
		{
		}

		// Provide a message and an inner exception
		public CustomException(string msg, Exception innerException)
			: base(msg, innerException)
		{
		}

		// Provide an object serialization constructor
		public CustomException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// Offers only the empty and message constructors. To wrap an inner exception, use
	/// CustomException directly.
	/// </summary>
	public class UnsupportedMessageType : CustomException
	{
		public UnsupportedMessageType()
			: base()
		{
		}

		public UnsupportedMessageType(string msg)
			: base(msg)
		{
		}
	}
}
