using System;
using System.IO;
using System.Reflection;
using Xunit;

// The programs write to the global Console, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ACadSharp.Tests
{
	/// <summary>
	/// Runs a console program through its entry point, as its users do, capturing its output.
	/// </summary>
	public static class ProgramRun
	{
		public static (int Code, string Out, string Error) Run(string assembly, params string[] args)
		{
			TextWriter oldOut = Console.Out;
			TextWriter oldError = Console.Error;
			StringWriter output = new StringWriter();
			StringWriter error = new StringWriter();
			Console.SetOut(output);
			Console.SetError(error);
			try
			{
				object code = Assembly.Load(assembly).EntryPoint.Invoke(null, new object[] { args });
				return ((int)code, output.ToString(), error.ToString());
			}
			finally
			{
				Console.SetOut(oldOut);
				Console.SetError(oldError);
			}
		}
	}
}
