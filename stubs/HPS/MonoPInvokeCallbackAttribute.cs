// Stand-in for the HPS wrapper's MonoPInvokeCallback attribute that marks static callbacks handed to the renderer.
using System;

namespace HPS
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(System.Type type) { DelegateType = type; }

		public System.Type DelegateType { get; }
	}
}
