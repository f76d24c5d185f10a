// Stand-in for the original build's hidden string table, which is neither shipped nor decoded:
// it answers the key's own digits.
internal static class ResourceKeys
{
	public static string acp(int key)
	{
		return key.ToString();
	}
}
