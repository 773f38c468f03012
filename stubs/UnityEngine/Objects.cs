// A plain stand-in for the Unity engine: the scene's objects, with only the members that the
// scripts and the start call. Every game object lives in one list until it is destroyed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Base of everything the scene holds.
	/// </summary>
	public class Object
	{
		private static int m_next_id;
		private int m_id = ++m_next_id;

		public virtual string name { get; set; }

		public int GetInstanceID() => m_id;

		public static T Instantiate<T>( T original ) where T : Object
		{
			// A component is copied with its game object and that object's other components.
			var source = ( original as Component ).gameObject;
			var copy = new GameObject( source.name + "(Clone)" );
			copy.transform.position = source.transform.position;
			foreach( var component in source.m_components.Skip( 1 ) )
			{
				var clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				copy.m_components.Add( clone );
			}
			return (T)(Object)copy.m_components.First( c => c.GetType() == original.GetType() );
		}

		public static T[] FindObjectsOfType<T>() where T : Object => GameObject.m_all.SelectMany( go => go.m_components ).OfType<T>().ToArray();

		public static void Destroy( Object obj ) => GameObject.m_all.Remove( obj as GameObject ?? ( (Component)obj ).gameObject );
	}

	/// <summary>
	/// A part of a game object.
	/// </summary>
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	/// <summary>
	/// A script; the start sends its messages (Awake, Start, FixedUpdate, ...) by name.
	/// </summary>
	public class MonoBehaviour : Component
	{
	}

	/// <summary>
	/// Names the components that AddComponent puts on the object first.
	/// </summary>
	[AttributeUsage( AttributeTargets.Class, AllowMultiple = true )]
	public class RequireComponent : Attribute
	{
		internal Type[] m_types;

		public RequireComponent( params Type[] types )
		{
			m_types = types;
		}
	}

	/// <summary>
	/// A named object of the scene; its first component is its Transform.
	/// </summary>
	public class GameObject : Object
	{
		internal static List<GameObject> m_all = new List<GameObject>();
		internal List<Component> m_components = new List<Component>();

		public GameObject( string name )
		{
			this.name = name;
			m_all.Add( this );
			AddComponent<Transform>();
		}

		public Transform transform => (Transform)m_components[0];

		public static GameObject Find( string name ) => m_all.FirstOrDefault( go => go.name == name );

		public T GetComponent<T>() => m_components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component => (T)AddComponent( typeof( T ) );

		private Component AddComponent( Type type )
		{
			var required = type.GetCustomAttributes( typeof( RequireComponent ), true ).SelectMany( r => ( (RequireComponent)r ).m_types );
			foreach( var need in required.Where( t => !m_components.Any( t.IsInstanceOfType ) ) )
			{
				AddComponent( need );
			}
			var component = (Component)Activator.CreateInstance( type );
			component.gameObject = this;
			m_components.Add( component );
			return component;
		}
	}

	/// <summary>
	/// Place and turn of an object. A child follows its parent's position; turns are not passed
	/// down, as nothing in the plain physics turns a parent.
	/// </summary>
	public class Transform : Component
	{
		private List<Transform> m_children = new List<Transform>();

		public Transform parent { get; private set; }
		public Vector3 localPosition;
		public Vector3 localEulerAngles;
		public Quaternion rotation = Quaternion.identity;

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public Transform FindChild( string path )
		{
			var found = this;
			foreach( var part in path.Split( '/' ) )
			{
				found = found?.m_children.FirstOrDefault( c => c.name == part );
			}
			return found;
		}

		public void SetParent( Transform parent )
		{
			var keep = position;
			this.parent?.m_children.Remove( this );
			this.parent = parent;
			parent.m_children.Add( this );
			position = keep;
		}

		public void LookAt( Vector3 point )
		{
			// Turn about up to the point's heading, then tilt about right to its height.
			var dir = ( point - position ).normalized;
			var yaw = Quaternion.AngleAxis( (float)( Math.Atan2( dir.x, dir.z ) * 180 / Math.PI ), Vector3.up );
			rotation = yaw * Quaternion.AngleAxis( (float)( -Math.Asin( dir.y ) * 180 / Math.PI ), Vector3.right );
		}
	}
}
