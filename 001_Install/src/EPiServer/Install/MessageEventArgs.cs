using System;

namespace EPiServer.Install
{
	/// <summary>
	/// Custom EventArgs class for the MessageChanged event in the Install class
	/// </summary>
	[Serializable()]
	public class MessageEventArgs : EventArgs 
	{
		/// <summary>
		/// Message and MessageCount are both settable, so a handler can change the args after the
		/// event is raised.
		/// </summary>
		private string _message= string.Empty;
		private int _messageCount = 0;

		/// <summary>
		/// Initializes a new instance of the <see cref="MessageEventArgs"/> class.
		/// </summary>
		/// <param name="message">The message emitted by the install class</param>
		/// <param name="count">A class internal message count</param>
		public MessageEventArgs(string message, int count) : base()
		{
			_message = message;
			// count is a running number supplied by the caller and is not checked or incremented
			// here.
			_messageCount = count;
		}

		/// <summary>
		/// Provides the message text
		/// </summary>
		public string Message
		{
			get{return _message;}
			set { _message = value; }
		}

		/// <summary>
		/// Provides a internal running number of messages
		/// </summary>
		public int MessageCount
		{
			get{return _messageCount;}
			set { _messageCount = value; }
		}

	}
}
