// Stand-in for the host configuration tool's type Zallevia.Common.ArchivateSupport.Archivate.CArchivate,
// which cannot be had.
using System;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;

using Zallevia.FCT.Host;

namespace Zallevia.Common.ArchivateSupport.Archivate
{
	/// <summary>
	/// A ZIP archive: the file &lt;directory&gt;\&lt;archiveName&gt; if it exists, else
	/// &lt;directory&gt;\&lt;archiveName&gt;.zip, else the first ZIP file &lt;directory&gt;\&lt;archiveName&gt;.*
	/// (the plug-in passes the transferred file's name without its extension).
	/// </summary>
	public class CArchivate
	{
		private string	m_strArchiveName;
		private string	m_strDirectory;

		public CArchivate(string strArchiveName, string strDirectory)
		{
			m_strArchiveName = strArchiveName;
			m_strDirectory = CHostPath.Local(strDirectory);
		}

		/// <summary>
		/// Extracts the entries whose file name matches strPattern (wildcards * and ?, "*.*" = all)
		/// into strDirectory, keeping their folders; existing files are overwritten. Without
		/// bRecursive only the entries at the archive's top level are extracted.
		/// </summary>
		/// <returns>null on success, otherwise an error text</returns>
		public string ExtractFilesFromArchive(string strDirectory, string strPattern, bool bRecursive)
		{
			try
			{
				string strArchive = FindArchive();
				if (strArchive == null) return "Archive " + m_strArchiveName + " not found in " + m_strDirectory;
				string strTarget = Path.GetFullPath(CHostPath.Local(strDirectory)).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
				Regex oPattern = PatternToRegex(strPattern);
				using (ZipArchive oZip = ZipFile.OpenRead(strArchive))
				{
					foreach (ZipArchiveEntry oEntry in oZip.Entries)
					{
						string strEntry = oEntry.FullName.Replace('\\', '/');
						if (!bRecursive && (strEntry.TrimEnd('/').IndexOf('/') >= 0)) continue;
						string strPath = Path.GetFullPath(Path.Combine(strTarget, strEntry.Replace('/', Path.DirectorySeparatorChar)));
						if (!(strPath + Path.DirectorySeparatorChar).StartsWith(strTarget, StringComparison.Ordinal))
							return "Archive entry " + oEntry.FullName + " lies outside of " + strTarget;
						string strName = Path.GetFileName(strEntry);
						if (strName.Length == 0)
						{	// folder entry
							Directory.CreateDirectory(strPath);
							continue;
						}
						if (!oPattern.IsMatch(strName)) continue;
						Directory.CreateDirectory(Path.GetDirectoryName(strPath));
						oEntry.ExtractToFile(strPath, true);
					}
				}
				return null;
			}
			catch (Exception ex)
			{
				return ex.Message;
			}
		}

		private string FindArchive()
		{
			if ((m_strArchiveName == null) || (m_strArchiveName.Length == 0) || !Directory.Exists(m_strDirectory)) return null;
			string strFile = Path.Combine(m_strDirectory, m_strArchiveName);
			if (File.Exists(strFile) && IsZip(strFile)) return strFile;
			if (File.Exists(strFile + ".zip")) return strFile + ".zip";
			foreach (string strCandidate in Directory.GetFiles(m_strDirectory, m_strArchiveName + ".*"))
				if (IsZip(strCandidate)) return strCandidate;
			return null;
		}

		private static bool IsZip(string strFile)
		{
			byte[] abyHeader = new byte[4];
			using (FileStream oStream = new FileStream(strFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				if (oStream.Read(abyHeader, 0, 4) < 4) return false;
			return (abyHeader[0] == 'P') && (abyHeader[1] == 'K') && (((abyHeader[2] == 3) && (abyHeader[3] == 4)) || ((abyHeader[2] == 5) && (abyHeader[3] == 6)));
		}

		private static Regex PatternToRegex(string strPattern)
		{
			if ((strPattern == null) || (strPattern.Length == 0) || (strPattern == "*") || (strPattern == "*.*")) return new Regex(".*");
			return new Regex("^" + Regex.Escape(strPattern).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
		}
	}
}
