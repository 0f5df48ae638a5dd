namespace ACadSharp.Header
{
	/// <summary>
	/// How shading draws faces and edges ($SHADEDGE), 0 to 3.
	/// </summary>
	public enum ShadeEdgeType
	{
		/// <summary>
		/// Faces in the entity color, edges in black.
		/// </summary>
		FacesInEntityColorEdgesInBlack = 3,
	}
}
