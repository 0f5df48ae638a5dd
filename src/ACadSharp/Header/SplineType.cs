namespace ACadSharp.Header
{
	/// <summary>
	/// The curve a spline-fit polyline gets ($SPLINETYPE): 5 quadratic, 6 cubic B-spline.
	/// </summary>
	public enum SplineType
	{
		CubicBSpline = 6,
	}
}
