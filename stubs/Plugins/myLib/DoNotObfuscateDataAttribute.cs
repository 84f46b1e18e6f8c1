// Stand-in for the obfuscator library's marker attribute (myLib.Utils): keeps a member's name; it does nothing at run time.
namespace myLib.Utils
{
	[System.AttributeUsage(System.AttributeTargets.All)]
	public class DoNotObfuscateDataAttribute : System.Attribute
	{
	}
}
