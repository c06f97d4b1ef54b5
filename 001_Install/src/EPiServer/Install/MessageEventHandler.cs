using System;

namespace EPiServer.Install
{
	/// <summary>
	/// Handles message events.
	/// </summary>
	[Serializable]
	public delegate void MessageEventHandler(object sender, MessageEventArgs e);
}
