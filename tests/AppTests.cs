/*
 * Drives TextMerge end to end by calling the inherited Enter with command-line arguments, as a
 * user would. Each test builds its input files in a fresh temporary directory and runs Enter with
 * console input and output redirected. It then checks the captured text, the exit code and the
 * files on disk.
 */
#region References

using System;
using System.IO;
using Xunit;

#endregion

namespace Shell.NET.TextMerge.Tests
{
	/// <summary>
	/// Runs TextMerge's jobs through App.Enter, as its Main does.
	/// </summary>
	public class AppTests : App
	{
		/// <summary>
		/// xUnit builds a new instance per test, so each test gets its own empty directory.
		/// </summary>
		private string m_dir = Directory.CreateTempSubdirectory().FullName;
		private int m_exit;

		private string MakeFile(string name, string text)
		{
			string path = Path.Combine(m_dir, name);
			// Creates the parent folders so that nested names such as d/part1.log can be written.
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text);
			return path;
		}

		private string Run(string input, params string[] args)
		{
			StringWriter output = new StringWriter();
			Console.SetIn(new StringReader(input));
			Console.SetOut(output);
			// Errors and normal output share one writer, so a test sees both in one string.
			Console.SetError(output);
			m_exit = Enter(args);
			return output.ToString();
		}

		[Fact]
		public void MergesEveryMatchingFileInPlace()
		{
			string a = MakeFile("a.txt", "a\n");
			MakeFile("b.txt", "b\n");
			MakeFile("d/part1.log", "c\n");
			MakeFile("d/c.log", "x\n");
			// The part?.log pattern matches part1.log but not c.log, which must stay untouched.
			Run("", "-p", MakeFile("h", "H\n"), "--append", MakeFile("t", "T\n"), m_dir + "/*.txt", m_dir + "/d/part?.log");
			Assert.Equal("H\na\nT\n", File.ReadAllText(a));
			Assert.Equal("H\nb\nT\n", File.ReadAllText(m_dir + "/b.txt"));
			Assert.Equal("H\nc\nT\n", File.ReadAllText(m_dir + "/d/part1.log"));
			Assert.Equal("x\n", File.ReadAllText(m_dir + "/d/c.log"));
			Assert.False(File.Exists(a + ".bak"));
		}

		[Fact]
		public void CutsHeadAndTail()
		{
			// Five lines, with one cut from the head and two from the tail, leave only 2 and 3.
			Assert.Equal("2\n3\n", Run("1\n2\n3\n4\n5\n", "+1", "-2"));
		}

		[Fact]
		public void BackupKeepsOldText()
		{
			string a = MakeFile("a.txt", "old\n");
			Run("", "-b", "-a", MakeFile("t", "T\n"), a);
			Assert.Equal("old\n", File.ReadAllText(a + ".bak"));
			Assert.Equal("old\nT\n", File.ReadAllText(a));
		}

		[Fact]
		public void StdOutPrintsEachFileAndLeavesIt()
		{
			MakeFile("a.txt", "a\n");
			MakeFile("b.txt", "b\n");
			// With -o, each file's result goes to output in file order and the files stay
			// unchanged.
			Assert.Equal("H\na\nH\nb\n", Run("", "-o", "-p", MakeFile("h", "H\n"), m_dir + "/*.txt"));
			Assert.Equal("a\n", File.ReadAllText(m_dir + "/a.txt"));
		}

		[Fact]
		public void FiltersStdIn()
		{
			Assert.Equal("H\nin\nT\n", Run("in\n", "-p", MakeFile("h", "H\n"), "-a", MakeFile("t", "T\n")));
			Assert.Equal(0, m_exit);
		}

		[Theory]
		[InlineData("usage:", "-x")]
		[InlineData("usage:", "--nope")]
		[InlineData("usage:", "-p")]
		[InlineData("nope", "-p", "nope")]
		[InlineData("'x'", "--cut-head", "x")]
		public void MistakesPrintAMessageAndFail(string message, params string[] args)
		{
			Assert.Contains(message, Run("in\n", args));
			Assert.Equal(1, m_exit);
		}
	}
}
