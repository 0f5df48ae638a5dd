using System;
using System.IO;

namespace ACadSharp.Tests
{
	/// <summary>
	/// A folder of its own under the temp path for one test, deleted with its content on dispose.
	/// </summary>
	public sealed class TempFolder : IDisposable
	{
		public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "acad-tests-" + Guid.NewGuid().ToString("N"));

		public TempFolder()
		{
			Directory.CreateDirectory(this.Path);
		}

		public string File(string name)
		{
			return System.IO.Path.Combine(this.Path, name);
		}

		public void Dispose()
		{
			Directory.Delete(this.Path, true);
		}
	}
}
