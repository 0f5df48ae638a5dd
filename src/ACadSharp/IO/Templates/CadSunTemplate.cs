/*
 * Links a Sun to the object named by its stored owner handle and adds the Sun to the document
 * being built.
 */
using ACadSharp.Objects;
using System;

namespace ACadSharp.IO.Templates
{
	internal class CadSunTemplate : CadTemplate<Sun>
	{
		public CadSunTemplate(Sun sun) : base(sun)
		{
		}

		protected override void build(CadDocumentBuilder builder)
		{
			base.build(builder);

			// A missing owner throws, which stops the build.
			if (!builder.TryGetCadObject<CadObject>(OwnerHandle, out CadObject owner))
				throw new InvalidOperationException("SUN owner missing");
			CadObject.Owner = owner;
			builder.DocumentToBuild.AddCadObject(CadObject);
		}
	}
}
