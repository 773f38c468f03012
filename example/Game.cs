using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The start: does the engine's part for the scripts and no more. It builds the scene in code, runs
/// the loop at 50 steps a second with a plain physics step, and reads input lines of
/// "frames throttle brake steering [key]" from standard input.
/// </summary>
public static class Game {

	public static GameObject m_car;
	private static Rigidbody[] m_wheels;
	private static Vector3 m_last_velocity;
	private static HashSet<MonoBehaviour> m_started = new HashSet<MonoBehaviour>();
	private const float m_wheel_radius = 0.5f;
	private static readonly string[] m_wheel_names = { "Wheel_ReLe", "Wheel_ReRi", "Wheel_FrLe", "Wheel_FrRi" };

	public static void Main()
	{
		Build();
		string line;
		while( ( line = Console.ReadLine() ) != null )
		{
			Console.WriteLine( Run( line ) ? Screen() : "Cannot read: " + line );
		}
	}

	/// <summary>
	/// The scene the scripts look up by name; the public fields are set before any Awake.
	/// </summary>
	public static void Build()
	{
		foreach( var old in Object.FindObjectsOfType<Transform>() )
		{
			Object.Destroy( old.gameObject );
		}
		var canvas = new GameObject( "Canvas" );
		canvas.AddComponent<DebugInfo>();
		foreach( var corner in Enum.GetNames( typeof( Position ) ) )
		{
			Child( canvas, corner ).AddComponent<Text>();
		}
		var other = new GameObject( "OtherObjects" );
		Child( other, "Skidmarks" );
		Child( other, "TyreParticles" ).AddComponent<ParticleSystem>();

		m_car = new GameObject( "Car" );
		m_car.transform.position = Vector3.up;
		m_car.AddComponent<Rigidbody>().mass = 500;
		Child( m_car, "CenterOfMass" );
		m_wheels = m_wheel_names.Select( name => Child( m_car, name ).AddComponent<Rigidbody>() ).ToArray();
		foreach( var wheel in m_wheels )
		{
			// Left wheels at x -1, rear ones at z -1.5; resting, each touches the ground.
			wheel.transform.localPosition = new Vector3( wheel.name.EndsWith( "Le" ) ? -1 : 1, -0.5f, wheel.name.Contains( "Re" ) ? -1.5f : 1.5f );
			wheel.mass = 20;
			wheel.gameObject.AddComponent<WheelCollision>();
			Child( wheel.gameObject, "Graphic" );
		}
		m_car.AddComponent<VehicleController>();
		m_last_velocity = Vector3.zero;
		m_started.Clear();

		var cam = new GameObject( "Camera" );
		cam.transform.position = new Vector3( 0, 30, -20 );
		cam.transform.LookAt( m_car.transform.position );
		cam.AddComponent<Camera>().fieldOfView = 35;
		cam.AddComponent<BirdeyeFollowCamera>().m_follow_target = m_car.transform;
	}

	private static GameObject Child( GameObject parent, string name )
	{
		var child = new GameObject( name );
		child.transform.SetParent( parent.transform );
		return child;
	}

	/// <summary>
	/// Runs one input line; false when it cannot be read.
	/// </summary>
	public static bool Run( string line )
	{
		var parts = line.Split( ' ', StringSplitOptions.RemoveEmptyEntries );
		var axes = new float[3];
		if( parts.Length < 4 || parts.Length > 5 || !int.TryParse( parts[0], out int frames ) || frames < 1
			|| Enumerable.Range( 0, 3 ).Any( i => !float.TryParse( parts[i + 1], out axes[i] ) ) )
		{
			return false;
		}
		Input.m_axes["Throttle"] = axes[0];
		Input.m_axes["Brake"] = axes[1];
		Input.m_axes["Steering"] = axes[2];
		for( int frame = 0; frame < frames; frame++ )
		{
			// The key is released in the first frame only.
			Input.m_key_up = frame == 0 && parts.Length == 5 ? parts[4] : null;
			Step();
		}
		return true;
	}

	private static void Step()
	{
		Debug.m_lines.Clear();
		// Awake, then Start, for each behaviour not yet started, as well as those added meanwhile.
		MonoBehaviour[] fresh;
		while( ( fresh = Object.FindObjectsOfType<MonoBehaviour>().Where( m_started.Add ).ToArray() ).Length > 0 )
		{
			Send( fresh, "Awake" );
			Send( fresh, "Start" );
		}
		var started = Object.FindObjectsOfType<MonoBehaviour>();
		Send( started, "FixedUpdate" );
		Physics();
		Send( started, "Update" );
		Send( started, "LateUpdate" );
	}

	public static void Send( Component[] targets, string message, params object[] args )
	{
		foreach( var target in targets )
		{
			target.GetType().GetMethod( message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic )?.Invoke( target, args );
		}
	}

	/// <summary>
	/// The wheels are fixed to the body: what forces gave a wheel passes to the body by momentum,
	/// then the body moves and each wheel takes its velocity. Ground is the plane y = 0.
	/// </summary>
	private static void Physics()
	{
		var body = m_car.GetComponent<Rigidbody>();
		foreach( var wheel in m_wheels )
		{
			body.velocity += ( wheel.velocity - m_last_velocity ) * ( wheel.mass / body.mass );
		}
		m_last_velocity = body.velocity;
		body.transform.position += body.velocity * Time.fixedDeltaTime;
		foreach( var wheel in m_wheels )
		{
			wheel.velocity = body.velocity;
			var coll = wheel.GetComponent<WheelCollision>();
			var ground = wheel.transform.position;
			ground.y = 0;
			var hit = new Collision { contacts = new[]{ new ContactPoint { point = ground, normal = Vector3.up } } };
			if( wheel.transform.position.y <= m_wheel_radius )
			{
				Send( new[]{ coll }, coll.IsContact() ? "OnCollisionStay" : "OnCollisionEnter", hit );
			}
			else if( coll.IsContact() )
			{
				Send( new[]{ coll }, "OnCollisionExit", hit );
			}
		}
	}

	/// <summary>
	/// What the screen shows: the HUD blocks with text, and where things are.
	/// </summary>
	public static string Screen()
	{
		var screen = new StringBuilder();
		foreach( var block in Object.FindObjectsOfType<Text>().Where( t => t.text != null ) )
		{
			screen.AppendLine( "[" + block.name + "]\n" + block.text );
		}
		var cam = Object.FindObjectsOfType<Camera>()[0];
		screen.AppendLine( "Car " + m_car.transform.position + ", camera " + cam.transform.position + " fov " + cam.fieldOfView );
		foreach( var wheel in m_wheels )
		{
			var marks = Object.FindObjectsOfType<Skidmarks>().First( s => s.name == wheel.name ).GetComponent<MeshFilter>().mesh;
			var smoke = wheel.transform.FindChild( "TyreParticles(Clone)" ).GetComponent<ParticleSystem>();
			screen.AppendLine( wheel.name + ": skid quads " + marks.triangles.Length / 6 + ", smoke " + smoke.particleCount + ", angle " + wheel.transform.FindChild( "Graphic" ).localEulerAngles.y );
		}
		foreach( var line in Debug.m_lines )
		{
			screen.AppendLine( "Line " + line.color + " " + line.start + " to " + line.end );
		}
		return screen.ToString();
	}

}
