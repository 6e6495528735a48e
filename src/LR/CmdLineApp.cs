#region References

using System;
using System.Collections;
using System.IO;

#endregion

namespace LR.App
{
	/// <summary>
	/// Base of a command-line program: parses its options, then runs Main.
	/// </summary>
	public abstract class CmdLineApp
	{
		private class Option
		{
			public string LongName, DefaultValue, Usage, Description;
			public char ShortName;
			public bool HasArgument, Required;
		}

		private ArrayList m_options = new ArrayList();
		private Hashtable m_values = new Hashtable();
		/// <summary>
		/// The arguments that are not options.
		/// </summary>
		protected string[] m_opttail;

		protected CmdLineApp()
		{
		}

		protected abstract string[] UsageLines { get; }

		protected abstract int Main();

		protected TextReader StdIn { get { return Console.In; } }

		protected TextWriter StdOut { get { return Console.Out; } }

		/// <summary>
		/// Parses args and runs Main; returns its exit code, or 1 on a bad command line or an error.
		/// </summary>
		public int Enter(string[] args)
		{
			try
			{
				if (ParseCmdLine(args) && AdjustCmdLineOptions())
					return Main();
				foreach (string line in UsageLines)
					Console.Error.WriteLine(line);
				foreach (Option opt in m_options)
					Console.Error.WriteLine("  {0,-10} {1}", opt.Usage, opt.Description);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e.Message);
			}
			return 1;
		}

		protected void AddCmdLineOption(string longName, char shortName, bool hasArgument, bool required, string defaultValue, string usage, string description)
		{
			Option opt = new Option();
			opt.LongName = longName;
			opt.ShortName = shortName;
			opt.HasArgument = hasArgument;
			opt.Required = required;
			opt.DefaultValue = defaultValue;
			opt.Usage = usage;
			opt.Description = description;
			m_options.Add(opt);
		}

		/// <summary>
		/// Returns false when a required option was not given.
		/// </summary>
		protected virtual bool AdjustCmdLineOptions()
		{
			foreach (Option opt in m_options)
				if (opt.Required && !IsOptionSet(opt.ShortName))
					return false;
			return true;
		}

		protected string GetOption(char shortName)
		{
			if (IsOptionSet(shortName))
				return (string)m_values[shortName];
			return Find(null, shortName).DefaultValue;
		}

		protected bool IsOptionSet(char shortName)
		{
			return m_values.ContainsKey(shortName);
		}

		/// <summary>
		/// Moves source over dest, keeping the old dest as dest.bak when backup is set.
		/// </summary>
		protected void MoveFiles(string source, string dest, bool backup)
		{
			if (backup)
				File.Copy(dest, dest + ".bak", true);
			// Writes over dest rather than moving, so dest keeps its own permissions.
			File.WriteAllBytes(dest, File.ReadAllBytes(source));
			File.Delete(source);
		}

		private Option Find(string longName, char shortName)
		{
			foreach (Option opt in m_options)
				if (opt.LongName == longName || opt.ShortName == shortName)
					return opt;
			return null;
		}

		/// <summary>
		/// Reads --name value, -x value, -x, and the sign-keyed -number and +number.
		/// </summary>
		private bool ParseCmdLine(string[] args)
		{
			ArrayList tail = new ArrayList();
			for (int i = 0; i < args.Length; i++)
			{
				string arg = args[i];
				string value = null;
				Option opt = null;
				if (arg.StartsWith("--"))
					opt = Find(arg.Substring(2), '\0');
				else if (arg.Length > 1 && (arg[0] == '-' || arg[0] == '+') && Char.IsDigit(arg[1]))
				{
					opt = Find(null, arg[0]);
					value = arg.Substring(1);
				}
				else if (arg.Length == 2 && arg[0] == '-')
					opt = Find(null, arg[1]);
				else
				{
					tail.Add(arg);
					continue;
				}
				if (opt == null)
					return false;
				if (opt.HasArgument && value == null)
				{
					if (++i >= args.Length)
						return false;
					value = args[i];
				}
				m_values[opt.ShortName] = value == null ? "true" : value;
			}
			m_opttail = (string[])tail.ToArray(typeof(string));
			return true;
		}
	}
}
