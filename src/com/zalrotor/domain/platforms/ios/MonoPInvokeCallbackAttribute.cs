/*
 * Empty marker attribute, recognized by its name, that tags methods native code calls back into.
 */
using System;

namespace com.zalrotor.domain.platforms.ios {
	public sealed class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute (Type type)
		{
		}
	}
}
