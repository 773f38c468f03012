/*
 * Each test starts with Game.Build, which removes every game object and clears the started set, so
 * it plays a fresh scene. Play feeds lines through Game.Run and returns the text of Game.Screen.
 * The checks read that text, mostly through Hud, or reach the objects through Game.m_car and
 * FindObjectsOfType. Values written between Play calls, such as a velocity or a position, are used
 * by the next frame's scripts and Physics.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A test for each job, played through the start's loop as input lines. They share the engine's
/// static state, so they stay in this one class, which runs them one at a time.
/// </summary>
public class JobTests {

	private static string Play( params string[] lines )
	{
		foreach( var line in lines )
		{
			Assert.True( Game.Run( line ) );
		}
		return Game.Screen();
	}

	/// <summary>
	/// Parses what follows the first line starting with "name: ", e.g. "Power: 0.5" gives 0.5; a
	/// missing line makes First throw.
	/// </summary>
	private static float Hud( string screen, string name ) => float.Parse( screen.Split( '\n' ).First( l => l.StartsWith( name + ": " ) ).Substring( name.Length + 2 ) );

	private static Transform Part( string path ) => Game.m_car.transform.FindChild( path );

	private static Skidmarks Marks( string wheel ) => Object.FindObjectsOfType<Skidmarks>().First( s => s.name == wheel );

	[Fact]
	public void ThrottlePushesForwardWithPowerFallingToZeroAtTopSpeed()
	{
		Game.Build();
		var screen = Play( "20 1 0 0" );
		Assert.True( Game.m_car.transform.position.z > 1 );
		Assert.InRange( Hud( screen, "Power" ), 0.01f, 0.99f );
		// Physics only adds the wheels' changes to the body's velocity, so this speed, set past
		// the throttle, holds into the next two frames.
		Game.m_car.GetComponent<Rigidbody>().velocity = Vector3.forward * 45;
		Assert.Equal( 0, Hud( Play( "2 1 0 0" ), "Power" ) );
	}

	[Fact]
	public void SteeringTurnsTheFrontWheelsTo45DegreesAndPushesTheBody()
	{
		Game.Build();
		var screen = Play( "50 0 0 1" );
		Assert.InRange( Part( "Wheel_FrLe/Graphic" ).localEulerAngles.y, 44.5f, 45.5f );
		Assert.Equal( 0, Part( "Wheel_ReLe/Graphic" ).localEulerAngles.y );
		Assert.True( Game.m_car.transform.position.x > 1 );
		Assert.True( Hud( screen, "Grip" ) > 0 );
		Assert.InRange( Game.m_car.GetComponent<Rigidbody>().angularDrag, 0.1f, 3.9f );
	}

	[Fact]
	public void OneWheelOffTheGroundCutsPowerDriftAndGrip()
	{
		Game.Build();
		// Local y -0.5 becomes 0.5, so with the body at y 1 this wheel sits at 1.5, above the 0.5
		// radius, and gets no contact, while the other three rest at 0.5.
		Part( "Wheel_FrRi" ).localPosition += Vector3.up;
		var screen = Play( "10 1 0 1" );
		Assert.Contains( "Airborne: True", screen );
		Assert.Equal( Vector3.zero, Game.m_car.GetComponent<Rigidbody>().velocity );
		// A wheel on two ground pieces that leaves one still touches the other.
		var coll = Part( "Wheel_ReLe" ).GetComponent<WheelCollision>();
		Game.Send( new[]{ coll }, "OnCollisionEnter", new Collision() );
		Game.Send( new[]{ coll }, "OnCollisionExit", new Collision() );
		Assert.True( coll.IsContact() );
	}

	[Fact]
	public void SlidingRearWheelsLayMarksAndSmokeUntilTheyLift()
	{
		Game.Build();
		var screen = Play( "100 0 0 1" );
		Assert.Matches( "Wheel_ReLe: skid quads [1-9]\\d*, smoke [1-9]", screen );
		Assert.Matches( "Wheel_ReRi: skid quads [1-9]\\d*, smoke [1-9]", screen );
		Assert.Contains( "Wheel_FrLe: skid quads 0, smoke 0", screen );
		Assert.Contains( "Wheel_FrRi: skid quads 0, smoke 0", screen );
		// Body y 1 to 2 puts each wheel at 1.5, above the radius, so Physics sends
		// OnCollisionExit; after that one frame, the rear lines must not change over 20 more.
		Game.m_car.transform.position += Vector3.up;
		var lifted = Play( "1 0 0 1" ).Split( '\n' ).Where( l => l.StartsWith( "Wheel_Re" ) );
		Assert.Equal( lifted, Play( "20 0 0 1" ).Split( '\n' ).Where( l => l.StartsWith( "Wheel_Re" ) ) );
	}

	[Fact]
	public void KeyQLaysTestMarksFiveForwardThenOneRight()
	{
		Game.Build();
		Assert.Contains( "Wheel_ReLe: skid quads 2,", Play( "1 0 0 0 q" ) );
		// A quad's opposite corners meet halfway along its segment.
		var vertices = Marks( "Wheel_ReLe" ).GetComponent<MeshFilter>().mesh.vertices;
		// Vertices 0 and 3 are from+side and to−side, so their mean is the segment's midpoint: (0,
		// 0, 2.5) fits a segment from the origin to z 5, and (0.5, 0, 5) one from there to x 1.
		Assert.InRange( Vector3.Distance( ( vertices[0] + vertices[3] ) / 2, new Vector3( 0, 0, 2.5f ) ), 0, 1e-4f );
		Assert.InRange( Vector3.Distance( ( vertices[4] + vertices[7] ) / 2, new Vector3( 0.5f, 0, 5 ) ), 0, 1e-4f );
	}

	[Fact]
	public void F1StopsTheCarAtTheStart()
	{
		Game.Build();
		var screen = Play( "20 1 0 1", "2 0 0 0 f1" );
		// Build puts the car at (0, 1, 0), so f1 must bring it back there.
		Assert.Contains( "Car (0, 1, 0)", screen );
		Assert.Equal( 0, Hud( screen, "Speed" ) );
	}

	[Fact]
	public void TheHudShowsTelemetryLegendAndDebugLines()
	{
		Game.Build();
		var screen = Play( "1 0 0 0" );
		Assert.Contains( "[BottomLeft]\nLines:\nRed | steering direction\nBlue | throttle force\nWhite | body direction", screen );
		foreach( var name in new[]{ "Throttle", "Brake", "Speed", "Sped2", "Power", "Diff", "Slide", "Slid2", "Grip", "Airborne" } )
		{
			Assert.Contains( "\n" + name + ": ", screen );
		}
		Assert.Equal( 0, Hud( screen, "Slide" ) );
		Assert.Equal( 3, new[]{ "RGBA(1, 0, 0, 1)", "RGBA(0, 0, 1, 1)", "RGBA(1, 1, 1, 1)" }.Count( screen.Contains ) );
	}

	[Fact]
	public void TheCameraFollowsPartOfTheWayAndWidensWithSpeed()
	{
		Game.Build();
		Play( "100 1 0 0" );
		var cam = Object.FindObjectsOfType<Camera>()[0];
		// The camera starts at z -20, so z + 20 is how far it has moved: at least 1 and at most
		// three quarters of the car's z.
		Assert.InRange( cam.transform.position.z + 20, 1, Game.m_car.transform.position.z * 0.75f );
		Assert.InRange( cam.fieldOfView, 36, 40 );
	}

	[Theory]
	[InlineData( 6, 4, "1.5" )]
	[InlineData( 6, 0, "0" )]
	[InlineData( 0, 4, "0" )]
	public void TheHudShowsTheRearAxleDiff( float left, float right, string diff )
	{
		Game.Build();
		Play( "1 0 0 0" );
		// Physics sets each wheel's velocity back to the body's, so these speeds last only until
		// the next frame's FixedUpdate; the expected text is left over right, 6 / 4 = 1.5, and 0
		// when either is 0.
		Part( "Wheel_ReLe" ).GetComponent<Rigidbody>().velocity = Vector3.forward * left;
		Part( "Wheel_ReRi" ).GetComponent<Rigidbody>().velocity = Vector3.forward * right;
		Assert.Contains( "\nDiff: " + diff + "\n", Play( "1 0 0 0" ) );
	}

	[Fact]
	public void AStripStartsOnMinusOneAndOnlyItsOpenEndMoves()
	{
		Game.Build();
		Play( "1 0 0 0" );
		var marks = Marks( "Wheel_FrLe" );
		var colour = new Skidmarks.Colour( 0, 0, 0, 1 );
		// With an empty ring these marks take indices 0, 1 and 2: 1 is joined to 0, while 0 and 2
		// start strips, so one quad is built; UpdatePos with -1 changes nothing, and moving 1 to z
		// 3 moves that quad's far end, vertices 2 and 3.
		var end = marks.AddSkidMark( Vector3.forward, Vector3.up, colour, marks.AddSkidMark( Vector3.zero, Vector3.up, colour, -1 ) );
		marks.AddSkidMark( Vector3.right * 5, Vector3.up, colour, -1 );
		marks.UpdatePos( Vector3.right, -1 );
		marks.UpdatePos( Vector3.forward * 3, end );
		var mesh = marks.GetComponent<MeshFilter>().mesh;
		Assert.Equal( 6, mesh.triangles.Length );
		Assert.Equal( new Vector3( 0, 0, 3 ), ( mesh.vertices[2] + mesh.vertices[3] ) / 2 );
	}

}
