/*
 * Typed view of the template's object; the getter casts, so an object of another type throws.
 */
namespace ACadSharp.IO.Templates
{
	internal abstract class CadTemplate<T> : CadTemplate where T : CadObject
	{
		public new T CadObject
		{
			get { return (T)base.CadObject; }
			set { base.CadObject = value; }
		}

		protected CadTemplate(T cadObject) : base(cadObject)
		{
		}
	}
}
