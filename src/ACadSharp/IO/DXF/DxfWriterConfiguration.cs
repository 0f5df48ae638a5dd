namespace ACadSharp.IO
{
	public class DxfWriterConfiguration
	{
		/// <summary>
		/// Writes every header variable the document holds; otherwise only those a DXF needs.
		/// </summary>
		public bool WriteAllHeaderVariables { get; set; }
	}
}
