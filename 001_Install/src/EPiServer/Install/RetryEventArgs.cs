using System;
using System.Net;

namespace EPiServer.Install
{
	/// <summary>
	/// Event data for a retry after a failed web request.
	/// </summary>
	[Serializable]
	public class RetryEventArgs : EventArgs
	{
		/// <summary>
		/// Retry count
		/// </summary>
		public int RetryCount;

		/// <summary>
		/// The cause for the exception
		/// </summary>
		public WebException ExceptionCause;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="retryCount"></param>
		/// <param name="e"></param>
		public RetryEventArgs(int retryCount, WebException e)
		{
			this.RetryCount		= retryCount;
			this.ExceptionCause	= e;
		}
	}
}
