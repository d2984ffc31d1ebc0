// Stand-in for the HPS wrapper's MonoPInvokeCallback attribute that marks static callbacks handed to the renderer.
using System;

namespace HPS
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class MonoPInvokeCallbackAttribute : Attribute
	{
		/// <summary>The delegate type the method is handed to the renderer as.</summary>
		public MonoPInvokeCallbackAttribute(System.Type type) { }
	}
}
