/*
 * Hashes a string's UTF-8 bytes with the framework MD5 provider and returns the 16-byte digest as
 * lowercase hex.
 */
using UnityEngine;

[UnityEngine.NotRenamedAttribute]
[UnityEngine.NotConvertedAttribute]
public static class MD5Wrapper
{
	[UnityEngine.NotRenamedAttribute]
	public static string GetHashManaged(string s)
	{
		System.Text.UTF8Encoding ueco = new System.Text.UTF8Encoding();
		byte[] bytes = ueco.GetBytes(s);
		var csp = new System.Security.Cryptography.MD5CryptoServiceProvider();
		byte[] hash = csp.ComputeHash(bytes);
		
		string ret = string.Empty;
		for (int i = 0; i < hash.Length; i++)
		{
			// Each byte becomes two hex digits, so 0x0a gives "0a" and 16 bytes give 32
			// characters.
			ret += System.Convert.ToString(hash[i], 16).PadLeft(2, '0');
		}
		
		return ret.PadLeft(32, '0');
	}
}
