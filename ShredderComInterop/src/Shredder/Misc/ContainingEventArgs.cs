using System;

namespace Shredder.Misc {
	/// <summary>
	/// Event arguments that carry one value.
	/// </summary>
	public class ContainingEventArgs<T> : EventArgs {

		public ContainingEventArgs(T data) {
			Data = data;
		}

		public T Data { get; private set; }
	}

	public delegate void ContainingEventHandler<T>(object sender, ContainingEventArgs<T> e);
}
