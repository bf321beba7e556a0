using System;

namespace Brarovo.Data
{
	/// <summary>A prepared call to a back-office service; nothing is sent until it is run.</summary>
	public class ServiceCall<T>
	{
		private readonly Func<T> send;

		public ServiceCall(Func<T> send)
		{
			this.send = send;
		}

		/// <summary>Sends the call and waits for the server's answer; an error answer is thrown.</summary>
		public T CallSync()
		{
			return send();
		}
	}
}
