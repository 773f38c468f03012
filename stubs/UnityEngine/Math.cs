// A plain stand-in for the Unity engine: the math types that the scripts compute with, written
// from their formulas.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Vector3.SmoothDamp runs Mathf.SmoothDamp per axis, each keeping its velocity by ref and
	/// stepping by Time.deltaTime.
	/// </summary>
	public struct Vector3
	{
		public float x, y, z;

		public Vector3( float x, float y, float z )
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3( 0, 0, 0 );
		public static Vector3 up => new Vector3( 0, 1, 0 );
		public static Vector3 forward => new Vector3( 0, 0, 1 );
		public static Vector3 right => new Vector3( 1, 0, 0 );

		public float magnitude => (float)Math.Sqrt( Dot( this, this ) );
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

		public static Vector3 operator +( Vector3 a, Vector3 b ) => new Vector3( a.x + b.x, a.y + b.y, a.z + b.z );
		public static Vector3 operator -( Vector3 a, Vector3 b ) => a + b * -1;
		public static Vector3 operator *( Vector3 a, float d ) => new Vector3( a.x * d, a.y * d, a.z * d );
		public static Vector3 operator /( Vector3 a, float d ) => a * ( 1 / d );

		public static float Dot( Vector3 a, Vector3 b ) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross( Vector3 a, Vector3 b ) => new Vector3( a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x );
		public static float Distance( Vector3 a, Vector3 b ) => ( a - b ).magnitude;
		public static Vector3 Lerp( Vector3 a, Vector3 b, float t ) => a + ( b - a ) * Math.Clamp( t, 0, 1 );
		public static Vector3 ProjectOnPlane( Vector3 v, Vector3 normal ) => v - normal * ( Dot( v, normal ) / Dot( normal, normal ) );

		/// <summary>
		/// Each axis moves as its own damped spring.
		/// </summary>
		public static Vector3 SmoothDamp( Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime )
		{
			return new Vector3( Mathf.SmoothDamp( current.x, target.x, ref velocity.x, smoothTime ),
								Mathf.SmoothDamp( current.y, target.y, ref velocity.y, smoothTime ),
								Mathf.SmoothDamp( current.z, target.z, ref velocity.z, smoothTime ) );
		}

		/// <summary>
		/// Trailing zeros are dropped, as (0, 1, 0); Unity prints a fixed count of decimals.
		/// </summary>
		public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion( float x, float y, float z, float w )
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion( 0, 0, 0, 1 );

		public static Quaternion AngleAxis( float angle, Vector3 axis )
		{
			var half = angle * Math.PI / 360;
			var v = axis.normalized * (float)Math.Sin( half );
			return new Quaternion( v.x, v.y, v.z, (float)Math.Cos( half ) );
		}

		/// <summary>
		/// The turn b, then a.
		/// </summary>
		public static Quaternion operator *( Quaternion a, Quaternion b )
		{
			return new Quaternion( a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
								   a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
								   a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
								   a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z );
		}

		public static Vector3 operator *( Quaternion q, Vector3 v )
		{
			// v + 2w(u x v) + 2u x (u x v), with u the vector part.
			var u = new Vector3( q.x, q.y, q.z );
			var t = Vector3.Cross( u, v ) * 2;
			return v + t * q.w + Vector3.Cross( u, t );
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;

		public static float Abs( float f ) => Math.Abs( f );
		public static float Min( float a, float b ) => Math.Min( a, b );
		public static float Max( float a, float b ) => Math.Max( a, b );
		public static float Pow( float f, float p ) => (float)Math.Pow( f, p );
		public static float Acos( float f ) => (float)Math.Acos( f );

		/// <summary>
		/// One frame of a critically damped spring toward target, stiff enough to arrive in about
		/// smoothTime.
		/// </summary>
		public static float SmoothDamp( float current, float target, ref float velocity, float smoothTime )
		{
			// Exact solution: x(t) = ( x0 + ( v0 + omega x0 ) t ) e^( -omega t ), x the offset from target.
			var omega = 2 / smoothTime;
			var change = current - target;
			var temp = ( velocity + omega * change ) * Time.deltaTime;
			// The exact exponential is used here; Unity approximates it by a polynomial, caps the
			// speed at maxSpeed and stops at the target instead of passing it.
			var decay = (float)Math.Exp( -omega * Time.deltaTime );
			velocity = ( velocity - omega * temp ) * decay;
			return target + ( change + temp ) * decay;
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color( float r, float g, float b, float a )
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red => new Color( 1, 0, 0, 1 );
		public static Color blue => new Color( 0, 0, 1, 1 );
		public static Color white => new Color( 1, 1, 1, 1 );

		/// <summary>
		/// Shortest floats, as RGBA(1, 0, 0, 1); Unity prints three decimals, as RGBA(1.000, 0.000,
		/// 0.000, 1.000).
		/// </summary>
		public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
	}
}
