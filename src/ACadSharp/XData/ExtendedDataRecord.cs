namespace ACadSharp.XData
{
	/// <summary>
	/// One value of an application's extended data, with its group code.
	/// </summary>
	public abstract class ExtendedDataRecord
	{
		public DxfCode Code { get; }

		public abstract object RawValue { get; }

		protected ExtendedDataRecord(DxfCode code)
		{
			this.Code = code;
		}
	}

	public abstract class ExtendedDataRecord<T> : ExtendedDataRecord
	{
		public T Value { get; set; }

		public override object RawValue { get { return this.Value; } }

		protected ExtendedDataRecord(DxfCode code, T value) : base(code)
		{
			this.Value = value;
		}
	}
}
