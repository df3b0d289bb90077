namespace FenteNo
{
	/// <summary>
	/// Receiver of a TcpModule's events. They are raised on the socket's own thread, so an
	/// implementation only records what happened and leaves game objects to the frame loop.
	/// </summary>
	public interface INetDelegate
	{
		void OnNetJsonRead(object sender, NetReadJsonEventArgs arg);
		void OnNetConnected(object sender, NetConnectedEventArgs arg);
		void OnNetConnectedError(object sender, NetConnectedErrorEventArgs arg);
		void OnNetDisConnected(object sender, NetDisConnectedEventArgs arg);
	}
}
