/*
 * Names the group codes of extended data records, all in the 1000 to 1071 range.
 */
namespace ACadSharp
{
	/// <summary>
	/// Group codes of the extended data records.
	/// </summary>
	public enum DxfCode
	{
		ExtendedDataAsciiString = 1000,
		ExtendedDataRegAppName = 1001,
		ExtendedDataControlString = 1002,
		ExtendedDataLayerName = 1003,
		ExtendedDataBinaryChunk = 1004,
		ExtendedDataHandle = 1005,
		/// <summary>
		/// Point records are named by their X code only; Y and Z follow 10 and 20 higher.
		/// </summary>
		ExtendedDataXCoordinate = 1010,
		ExtendedDataWorldXCoordinate = 1011,
		ExtendedDataWorldXDisp = 1012,
		ExtendedDataWorldXDir = 1013,
		ExtendedDataReal = 1040,
		ExtendedDataDist = 1041,
		ExtendedDataScale = 1042,
		ExtendedDataInteger16 = 1070,
		ExtendedDataInteger32 = 1071,
	}
}
