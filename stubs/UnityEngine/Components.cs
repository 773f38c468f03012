// A plain stand-in for the Unity engine: components, physics, input and debug output, with only
// the members that the scripts and the start call. The start sets Time and Input and reads Debug.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode{ Force, Acceleration, Impulse, VelocityChange };

	/// <summary>
	/// A body whose velocity changes at once with each force; the start's physics step moves it.
	/// </summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public Vector3 centerOfMass;
		public float mass = 1;
		public float angularDrag;

		public void AddForce( Vector3 force, ForceMode mode = ForceMode.Force )
		{
			// Force and Acceleration act for one physics step; Force and Impulse move the mass.
			bool over_time = mode == ForceMode.Force || mode == ForceMode.Acceleration;
			bool by_mass = mode == ForceMode.Force || mode == ForceMode.Impulse;
			velocity += force * ( over_time ? Time.fixedDeltaTime : 1 ) / ( by_mass ? mass : 1 );
		}

		/// <summary>
		/// Only the linear part: no plain physics step turns a body.
		/// </summary>
		public void AddForceAtPosition( Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force ) => AddForce( force, mode );

		public void MovePosition( Vector3 position ) => transform.position = position;
	}

	public class Camera : Component
	{
		public float fieldOfView = 60;
	}

	public class ParticleSystem : Component
	{
		public int particleCount;

		public void Emit( int count ) => particleCount += count;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			colors = new Color[0];
			triangles = new int[0];
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class MeshRenderer : Component
	{
		public Material sharedMaterial;
	}

	public class Material : Object
	{
	}

	/// <summary>
	/// There is no asset database: a load gives a blank asset named after its path.
	/// </summary>
	public static class Resources
	{
		public static T Load<T>( string path ) where T : Object, new() => new T { name = path };
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
	}

	public class Collision
	{
		public ContactPoint[] contacts;
	}

	public static class Time
	{
		public static float deltaTime = 0.02f;
		public static float fixedDeltaTime = 0.02f;
	}

	/// <summary>
	/// Answers what the start has set: the axes, and the one key released in this frame.
	/// </summary>
	public static class Input
	{
		public static Dictionary<string, float> m_axes = new Dictionary<string, float>();
		public static string m_key_up;

		public static float GetAxis( string name ) => m_axes.TryGetValue( name, out var value ) ? value : 0;

		public static bool GetKeyUp( string name ) => name == m_key_up;
	}

	/// <summary>
	/// Keeps the lines drawn in this frame; the start reads them and clears them each frame.
	/// </summary>
	public static class Debug
	{
		public static List<(Vector3 start, Vector3 end, Color color)> m_lines = new List<(Vector3 start, Vector3 end, Color color)>();

		public static void DrawLine( Vector3 start, Vector3 end, Color color, float duration ) => m_lines.Add( ( start, end, color ) );
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}
}
