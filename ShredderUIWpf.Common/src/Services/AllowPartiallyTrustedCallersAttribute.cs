/*
 * Declares a data-free attribute that may be placed once on an assembly and is not inherited.
 */
namespace ShredderUIWpf.Common.Services
{
	using System;
	using System.Runtime.InteropServices;
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = false), ComVisible(true)]
	public sealed class AllowPartiallyTrustedCallersAttribute : Attribute
	{
		public AllowPartiallyTrustedCallersAttribute()
		{
		}
	}
}
