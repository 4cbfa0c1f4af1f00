/*
 * Holds a notification's vertical and horizontal offsets and whether it is shown.
 */
using System;

namespace ShredderUIWpf.Common.Args
{
	public class ShowNotifyArgs
	{
		public Double VerticalOffset { get; set; }
		public Double HorizontalOffset { get; set; }
		public Boolean IsShown { get; set; }
	}
}
