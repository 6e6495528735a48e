#region References

using System;
using System.Collections;
using System.IO;

#endregion

namespace LR.IO
{
	/// <summary>
	/// Finds the files that match patterns such as *.txt or dir/part?.log.
	/// </summary>
	public class DirectoryScanner
	{
		private ArrayList m_files = new ArrayList();

		public DirectoryScanner(string[] patterns)
		{
			foreach (string pattern in patterns)
			{
				string dir = Path.GetDirectoryName(pattern);
				string[] found = Directory.GetFiles(dir == "" ? "." : dir, Path.GetFileName(pattern));
				Array.Sort(found, StringComparer.Ordinal);
				foreach (string fname in found)
					if (!m_files.Contains(fname))
						m_files.Add(fname);
			}
		}

		/// <summary>
		/// The matching files, each pattern's sorted by name.
		/// </summary>
		public string[] FileNames
		{
			get { return (string[])m_files.ToArray(typeof(string)); }
		}
	}
}
