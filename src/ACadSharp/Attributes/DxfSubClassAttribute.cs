using System;

namespace ACadSharp.Attributes
{
	/// <summary>
	/// The DXF subclass marker of a class, such as AcDbLine.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DxfSubClassAttribute : Attribute
	{
		public string ClassName { get; }

		public DxfSubClassAttribute(string className)
		{
			this.ClassName = className;
		}
	}
}
