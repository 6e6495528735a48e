/*
 * Rewrites text files from the command line: it drops a given number of leading and trailing lines
 * and puts the contents of one file before what remains and another after it. The constructor
 * registers the options, AdjustCmdLineOptions copies them into the fields, and Main sends each
 * file matched by the pattern through the line filter. In stdout mode the filtered files are
 * printed in turn and left unchanged. Otherwise each file is filtered into a temp file that is
 * then passed to MoveFiles. With no pattern, standard input is filtered to standard output.
 */
#region References

using System;
using System.Collections;
using System.IO;
using LR.App;
using LR.IO;

#endregion

namespace Shell.NET.TextMerge
{
	/// <summary>
	/// Summary description for App.
	/// </summary>
	public class App : CmdLineApp 
	{
        /// <summary>
        /// Line counts to drop from the top and bottom of each input. The default of 0 disables
        /// each cut.
        /// </summary>
        private int m_cuthead;
        private int m_cuttail;
        private string m_append;
        private string m_prepend;
        private bool m_optBackup;
        private bool m_optStdOut;

        [STAThread]
		static void Main(string[] args)
		{
			CmdLineApp app = new App();
			Environment.Exit(app.Enter(args));
		}

		protected App() : base()
		{
            // define commandline options
            AddCmdLineOption("append", 'a', true, false, "", "-a file", "append file to input files.");
            AddCmdLineOption("create-bak", 'b', false, false, "false", "-b", "create backup file.");
            AddCmdLineOption("stdout", 'o', false, false, "false", "-o", "writes output to stdout.");
            AddCmdLineOption("prepend", 'p', true, false, "", "-p file", "prepend file to input files.");
            // The default value strings are read back with int.Parse, so a non-numeric value after
            // these flags throws in AdjustCmdLineOptions.
            AddCmdLineOption("cut-tail", '-', true, false, "0", "-number", "number of lines to display from bottom of file.");
            AddCmdLineOption("cut-head", '+', true, false, "0", "+number", "number of lines to display from top of file.");
		}

		#region CmdLineApp abstract members

		protected override string[] UsageLines
		{
			get
			{
				return new string[] {"usage: TextMerge [options] filepattern*"};
			}
		}

		protected override bool AdjustCmdLineOptions()
		{
			if (!base.AdjustCmdLineOptions()) return false;

			// Perform additional setup of options etc. here
            m_cuttail = int.Parse(GetOption('-'));
            m_cuthead = int.Parse(GetOption('+'));
            m_optStdOut = IsOptionSet('o');
            m_optBackup = IsOptionSet('b');
            m_append = GetOption('a');
            m_prepend = GetOption('p');

			return true;
		}

		protected override int Main()
		{
			// this is where the action happens...

            if (m_opttail != null && m_opttail.Length > 0)
            {
                DirectoryScanner fileFinder = new DirectoryScanner(m_opttail);
                foreach (string fname in fileFinder.FileNames)
                {
                    // The stdout branch reads every file in turn into the same writer, so the
                    // results are joined together and the sources are never touched.
                    if (m_optStdOut)
                        using (StreamReader reader = new StreamReader(fname))
                            TextMerge(reader, StdOut);
                    else
                        TextMerge(fname);
                }
            }
            else
                TextMerge(StdIn, StdOut);

			return 0;
		}
		#endregion CmdLineApp abstract members



        // private methods

        private void TextMerge(string fname)
        {
            // Output goes to a temp file first, so a failure part-way never truncates the
            // original.
            string TempFile = Path.GetTempFileName();

            StreamReader reader = new StreamReader(fname);
            StreamWriter writer = new StreamWriter(TempFile, false);
            try
            {
                TextMerge(reader, writer);
            }
            catch
            {
                // A failed merge leaves the file as it was and no temp file behind.
                reader.Close();
                writer.Close();
                File.Delete(TempFile);
                throw;
            }

            // Both streams are closed before MoveFiles so that the temp file is fully flushed and
            // neither file is still held open.
            reader.Close();
            writer.Close();

            MoveFiles(TempFile, fname, m_optBackup);
        }

        /// <summary>
        /// The head cut runs before the prepend file is written, so prepended lines are never cut.
        /// Reaching end of file during the head cut still writes the prepend and append files.
        /// </summary>
        private void TextMerge(TextReader reader, TextWriter writer)
        {
            string input;
            int i;
            
            // cut head
            if (m_cuthead > 0)
                for (i = 0; i < m_cuthead; i++)
                    if (reader.ReadLine() == null)
                        break;

            // prepend file if applicable
            WriteFile(m_prepend, writer);

            // write lines into output stream
            Queue tail = new Queue();
            while((input = reader.ReadLine()) != null)
            {
                // cut tail
                if (m_cuttail > 0)
                {
                    // The queue delays output by m_cuttail lines. With a cut of 2 and lines A, B,
                    // C, D, the code holds A and B, writes A when C arrives and B when D arrives,
                    // and drops C and D at the end. An input no longer than the cut writes none of
                    // its own lines.
                    tail.Enqueue(input);
                    if (tail.Count <= m_cuttail)
                        continue;

                    input = (string)tail.Dequeue();
                }

                // write line
                writer.WriteLine("{0}", input);
            }

            // append file if applicable
            WriteFile(m_append, writer);
        }

        /// <summary>
        /// An empty name, the default for -a and -p, means no file, and nothing is written.
        /// </summary>
        private void WriteFile(string fname, TextWriter writer)
        {
            // copy file contents if applicable
            if (!fname.Equals(""))
            {
                StreamReader reader = new StreamReader(fname);
                string line;

                while((line = reader.ReadLine()) != null)
                    writer.WriteLine("{0}", line);
                reader.Close();
            }
        }
	}

}
