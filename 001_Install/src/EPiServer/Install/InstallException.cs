using System;

namespace EPiServer.Install
{
	/// <summary>
	/// Used to report an error during an installation
	/// </summary>
	public class InstallException : ApplicationException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="InstallException"/> class.
		/// </summary>
		public InstallException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InstallException"/> class.
		/// </summary>
		/// <param name="message">A <see cref="String"/> containing an error message</param>
		public InstallException(string message) : base(message)
		{}

	}
}
