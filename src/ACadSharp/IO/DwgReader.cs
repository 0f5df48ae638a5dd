/*
 * Reads a pre-R13 DWG drawing from the stream into a new CadDocument. It checks the version text
 * first, then reads the file header, the header variables and the objects in that order, all
 * through one shared stream reader. The header handles and the objects read go to a document
 * builder. The builder resolves references only when BuildDocument runs. Its notifications are
 * raised again as this reader's own event.
 */
using ACadSharp.IO.DWG;
using System;
using System.IO;

namespace ACadSharp.IO
{
	/// <summary>
	/// Reads a DWG drawing older than R13 (AC1012) into a CadDocument.
	/// </summary>
	public class DwgReader : IDisposable
	{
		public DwgReaderConfiguration Configuration { get; set; } = new DwgReaderConfiguration();

		public event NotificationEventHandler OnNotification;

		private readonly Stream _stream;

		public DwgReader(string path) : this(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
		{
		}

		public DwgReader(Stream stream)
		{
			this._stream = stream;
		}

		/// <summary>
		/// Throws a NotSupportedException naming the version for AC1012 and later drawings and for
		/// an unknown version string.
		/// </summary>
		public CadDocument Read()
		{
			// The version is the first six characters, so reading always restarts at position 0.
			this._stream.Position = 0;
			DwgStreamReaderAC09 reader = new DwgStreamReaderAC09(this._stream);
			ACadVersion version = this.getVersion(reader.ReadFixedText(6));

			if (version >= ACadVersion.AC1012)
			{
				throw new NotSupportedException($"The DWG version {version} is not supported: only drawings before AC1012 are read");
			}

			DwgFileHeaderAC09 fileHeader = new DwgFileHeaderAC09();
			fileHeader.Read(reader);

			CadDocument document = new CadDocument();
			DwgDocumentBuilder builder = new DwgDocumentBuilder(document, this.Configuration);
			builder.OnNotification += this.onNotification;

			new DwgHeaderReaderAC09(version, reader, fileHeader, document.Header).Read(out DwgHeaderHandlesCollection handles);
			builder.HeaderHandles = handles;

			new DwgObjectReaderAC09(version, builder, reader, fileHeader).Read();

			builder.BuildDocument();

			return document;
		}

		public void Dispose()
		{
			this._stream.Dispose();
		}

		private ACadVersion getVersion(string text)
		{
			// Enum.TryParse also accepts numeric text such as "12", so the AC prefix check rejects
			// it. A prefixed name that no defined member matches is rejected too.
			if (text.StartsWith("AC", StringComparison.Ordinal) && Enum.TryParse(text, out ACadVersion version) && Enum.IsDefined(version))
			{
				return version;
			}

			throw new NotSupportedException($"The DWG version {text} is not supported");
		}

		private void onNotification(object sender, NotificationEventArgs e)
		{
			this.OnNotification?.Invoke(this, e);
		}
	}
}
