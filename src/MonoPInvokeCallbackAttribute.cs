/*
 * Declares a marker attribute that stores nothing; only its presence on a method matters.
 */
using System;

// This attribute helps with IL2CPP optimization. See terminal logs when building, it says:
// "To optimize unity engine code stripping when IL2CPP is used on Android, add the MonoPInvokeCallback
// attribute to any methods that may be called from java before this point. If the attribute is
// not present, the method may be stripped because native code stripping cannot detect calls
// from java."
public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    /// <summary>
    /// The Type argument is accepted and discarded.
    /// </summary>
    public MonoPInvokeCallbackAttribute(Type type) {}
}
