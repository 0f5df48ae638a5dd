using System;

namespace ACadSharp.Attributes
{
	/// <summary>
	/// The DXF name of a class, such as LINE.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DxfNameAttribute : Attribute
	{
		public string Name { get; }

		public DxfNameAttribute(string name)
		{
			this.Name = name;
		}
	}
}
