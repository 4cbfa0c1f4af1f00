/*
 * Raises events only when a handler is attached, and runs delegates on the thread that owns an
 * ISynchronizeInvoke object. The Call overloads null-check the handler and invoke it directly,
 * while every BeginInvoke overload packs its arguments into an object array and passes them to
 * DoBeginInvoke.
 */
using System;


using System.ComponentModel; // ISynchronizeInvoke

namespace Shredder.Misc {
	/// <summary>
	/// Утилиты для обработки событий (c Sharp Utils) <br/>
	/// CALL для вызова событий  <br/>
	/// BEGINNVOKE для вызова делегатов
	/// </summary>
	public static class CSU {

		public static void Call(object sender, EventHandler handler) {
			Call(sender, handler, EventArgs.Empty);
		}

		public static void Call(object sender, EventHandler handler, EventArgs argument) {
			if (handler != null) {
				handler(sender, argument);
			}
		}

		public static void Call<T>(object sender, EventHandler<T> handler, T argument) where T : EventArgs {
			if (handler != null) {
				handler(sender, argument);
			}
		}

		/// <summary>
		/// Wraps the argument in ContainingEventArgs&lt;T&gt;, so T does not have to derive from
		/// EventArgs.
		/// </summary>
		public static void Call<T>(object sender, ContainingEventHandler<T> handler, T argument) {
			if (handler != null) {
				handler(sender, new ContainingEventArgs<T>(argument));
			}
		}

		public static void BeginInvoke<T>(Action<T> del, T param) {
			BeginInvoke<T>(null, del, param);
		}

		public static void BeginInvoke(Action del) {
			// A null argument array matches the parameterless Action.
			DoBeginInvoke(null, del, null);
		}

		public static void BeginInvoke(ISynchronizeInvoke synchronize, Action del) {
			DoBeginInvoke(synchronize, del, null);
		}

		public static void BeginInvoke<T>(ISynchronizeInvoke synchronize, Action<T> del, T param) {
			DoBeginInvoke(synchronize, del, new object[] { param });
		}

		public static void BeginInvoke<T1, T2>(ISynchronizeInvoke synchronize, Action<T1, T2> del, T1 param1, T2 param2) {
			DoBeginInvoke(synchronize, del, new object[] { param1, param2 });
		}

		public static void DoBeginInvoke(ISynchronizeInvoke synchronize, Delegate del, object[] args) {
			if (del != null) {
				// When no synchronizer is given, the delegate's target is tried, so an instance
				// method of a control marshals to that control's thread.
				if (synchronize == null)
					synchronize = del.Target as ISynchronizeInvoke;
				// Marshals asynchronously only when the caller is on another thread. Otherwise the
				// delegate runs synchronously through DynamicInvoke, and its exceptions reach the
				// caller.
				if (synchronize != null && synchronize.InvokeRequired) {
					synchronize.BeginInvoke(del, args);
				} else {
					del.DynamicInvoke(args);
				}
			}
		}
	}
}
