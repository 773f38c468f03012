using UnityEngine;

/// <summary>
/// Small math helpers shared by the scripts.
/// </summary>
public static class God {

	/// <summary>
	/// The point t of the way from min to max, e.g. 0.5 between 35 and 40 gives 37.5.
	/// </summary>
	public static float Between( float t, float min, float max )
	{
		return min + ( max - min ) * t;
	}

	/// <summary>
	/// Angle between a and b in radians; NaN when either is zero.
	/// </summary>
	public static float Angle( Vector3 a, Vector3 b )
	{
		// Rounding can push the cosine of parallel vectors just past 1; a NaN passes the clamp.
		return Mathf.Acos( Mathf.Min( 1, Mathf.Max( -1, Vector3.Dot( a, b ) / ( a.magnitude * b.magnitude ) ) ) );
	}

	public static float DeNaN( float v )
	{
		return float.IsNaN( v ) ? 0 : v;
	}

	public static float Round( float v, int digits )
	{
		return (float)System.Math.Round( v, digits );
	}

}
