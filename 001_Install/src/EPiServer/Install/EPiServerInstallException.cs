using System;

namespace EPiServer.Install
{
	/// <summary>
	/// Marked serializable, with the deserialization constructor, so the exception can cross
	/// remoting or app-domain boundaries during installation.
	/// </summary>
	[Serializable]
	public class EPiServerInstallException : Exception
	{
		/// <summary>
		/// Constructs the exception.
		/// </summary>
		/// <param name="msg">Exception message.</param>
		public EPiServerInstallException (string msg) : base(msg)
		{
		}

		/// <summary>
		/// Special constructor used for deserialization.
		/// </summary>
		/// <param name="info">Serialization info.</param>
		/// <param name="context">Streaming context.</param>
		public EPiServerInstallException (
			System.Runtime.Serialization.SerializationInfo info, 
			System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
