// Stand-in for the host configuration tool, which cannot be had: path helper of the stand-in types.
using System.IO;

namespace Zallevia.FCT.Host
{
	/// <summary>
	/// The plug-in builds its paths with backslashes; on a system with another directory separator
	/// they are turned into local paths.
	/// </summary>
	internal static class CHostPath
	{
		internal static string Local(string strPath)
		{
			if ((strPath == null) || (Path.DirectorySeparatorChar == '\\')) return strPath;
			return strPath.Replace('\\', Path.DirectorySeparatorChar);
		}
	}
}
