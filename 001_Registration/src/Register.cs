/*
 * Writes the current time, scaled, as the Install value under the subkey named by the first
 * argument.
 */
using Microsoft.Win32;

namespace Registration
{
	class Register
	{
		[System.STAThread]
		static void Main(string[] args)
		{
			RegistryKey key = Registry.LocalMachine.OpenSubKey("Software");
			key = key.OpenSubKey("CenterSpace Software");
			key = key.OpenSubKey(args[0],true);
			// Ticks/10000 gives whole milliseconds, truncated before multiplying by 1969.
			key.SetValue("Install",System.DateTime.Now.Ticks/10000*1969);
		}
	}
}
