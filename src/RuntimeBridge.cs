/*
 * Shares one CallDispatcher built on first use, and hands out Stream.Null.
 */
using System.IO;

internal static class RuntimeBridge
{
	private static readonly CallDispatcher _dispatcher = new CallDispatcher();

	public static CallDispatcher me()
	{
		return _dispatcher;
	}

	public static Stream mf()
	{
		return Stream.Null;
	}
}
