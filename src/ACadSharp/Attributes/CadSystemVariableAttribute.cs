using System;

namespace ACadSharp.Attributes
{
	/// <summary>
	/// Marks a header property as a DXF system variable: its name, such as $INSBASE, and the group
	/// codes its value is written under, one per component (10, 20, 30 for a 3D point).
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class CadSystemVariableAttribute : Attribute
	{
		public string Name { get; }

		public int[] ReferenceCodes { get; }

		public CadSystemVariableAttribute(string name, params int[] referenceCodes)
		{
			this.Name = name;
			this.ReferenceCodes = referenceCodes;
		}
	}
}
