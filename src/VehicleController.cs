/*
 * Drives a four-wheeled rigidbody car. Update reads the input axes, steers the front wheel
 * graphics, and lays skidmarks and smoke under the rear wheels while sliding. FixedUpdate measures
 * speed and slide, then applies throttle through the rear axle, a steering push and a grip force.
 * Update reads m_slide from the last FixedUpdate. Start must run before both, because it builds
 * the wheels and axles from named child objects.
 */
using UnityEngine;

public class VehicleController : MonoBehaviour {

	private const int m_num_wheels = 4;
	private const int m_num_axles = 2;

	private Wheel[] m_wheels;
	private Axle[] m_axles;

	private Vector3 m_prev_pos;
	private float m_speed;

	private float m_wheel_steering_velocity;
	private float m_wheel_steering;
	private float m_grip;
	private float m_grip_anim;
	private float m_slide;

	private float m_throttle;
	private float m_brake;
	private float m_steering;

	private float m_max_power = 25000;
	private float m_max_speed = 40;

	private Transform m_transf;
	private Rigidbody m_rigidb;
	private DebugInfo m_debug;

	private void Awake()
	{
		m_transf = transform;
		m_rigidb = GetComponent<Rigidbody>();
		m_debug = GameObject.Find( "Canvas" ).GetComponent<DebugInfo>();
		m_wheels = new Wheel[m_num_wheels];
		m_axles = new Axle[m_num_axles];
		m_prev_pos = m_transf.position;
	}

	private void Start( )
	{
		m_rigidb.centerOfMass = m_transf.FindChild( "CenterOfMass" ).localPosition;
		for( int i = 0; i < m_num_wheels; i++ )
		{
			// Wheel i gets Pos i, so the children must be named Wheel_ReLe, Wheel_ReRi, Wheel_FrLe
			// and Wheel_FrRi.
			m_wheels[i] = new Wheel( i );
			m_wheels[i].Init( m_transf.FindChild( "Wheel_" + m_wheels[i].m_pos.ToString() ).gameObject );
		}

		// Indices 0 and 1 are the rear wheels and 2 and 3 the front, so axle 0 is driven and axle
		// 1 is steered.
		m_axles[0] = new Axle( m_wheels[0], m_wheels[1] );
		m_axles[1] = new Axle( m_wheels[2], m_wheels[3] );

		m_debug.Write( Position.BottomLeft, "Lines:\nRed | steering direction\nBlue | throttle force\nWhite | body direction" );
	}

	private void Update()
	{
		m_throttle = Input.GetAxis( "Throttle" );
		m_brake = Input.GetAxis( "Brake" );
		m_steering = Input.GetAxis( "Steering" );

		if( Input.GetKeyUp( "f1" ) )
		{
			// F1 resets the car: both velocities are cleared and the body moves to one unit above
			// the world origin.
			m_rigidb.velocity = Vector3.zero;
			m_rigidb.angularVelocity = Vector3.zero;
			m_rigidb.MovePosition( Vector3.up );
		}

		if( Input.GetKeyUp( "q" ) )
		{
			var normal = Vector3.up;
			// Q adds three fixed black marks to the first wheel's skidmarks, passing -1, 0 and 1
			// in the slot the loop fills with the previous mark's index.
			m_wheels[0].m_skidmarks.AddSkidMark( Vector3.zero, normal, new Skidmarks.Colour( 0, 0, 0, 1 ), -1 );
			m_wheels[0].m_skidmarks.AddSkidMark( Vector3.forward * 5, normal, new Skidmarks.Colour( 0, 0, 0, 1 ), 0 );
			m_wheels[0].m_skidmarks.AddSkidMark( Vector3.forward * 5 + Vector3.right, normal, new Skidmarks.Colour( 0, 0, 0, 1 ), 1 );
		}

		// The input axis is scaled by 45 for the wheel angle and smoothed over 0.15 seconds.
		m_wheel_steering = Mathf.SmoothDamp( m_wheel_steering, m_steering * 45, ref m_wheel_steering_velocity, 0.15f );

		m_axles[1].Direction( m_wheel_steering );

		foreach( var wheel in m_axles[0].m_wheels )
		{
			// Alpha follows slide: at the 0.2 threshold it is 0.01, and at slide 0.5 it is 0.31.
			var alpha = m_slide - 0.19f;
			// After the wheel leaves the ground during a mark chain, one closing mark is added at
			// the last stored contact, and -1 is passed as the previous index.
			if( !wheel.m_coll.IsContact() && wheel.m_last_skid_index > -1 )
			{
				wheel.m_last_skid_index = wheel.m_skidmarks.AddSkidMark( wheel.m_coll.GetCurrentContact().point, wheel.m_coll.GetCurrentContact().normal, new Skidmarks.Colour( 0, 0, 0, alpha ), -1 );
			}
			if( wheel.m_coll.IsContact() && m_slide > 0.2f )
			{
				// A new segment starts only after the contact has moved more than one unit; until
				// then the last mark is moved to follow the contact.
				if( Vector3.Distance( wheel.m_last_skid_pos, wheel.m_coll.GetCurrentContact().point ) > 1 )
				{
					wheel.m_last_skid_index = wheel.m_skidmarks.AddSkidMark( wheel.m_coll.GetCurrentContact().point, wheel.m_coll.GetCurrentContact().normal, new Skidmarks.Colour( 0, 0, 0, alpha ), wheel.m_last_skid_index );
					wheel.m_last_skid_pos = wheel.m_coll.GetCurrentContact().point;
				}
				else
				{
					wheel.m_skidmarks.UpdatePos( wheel.m_coll.GetCurrentContact().point, wheel.m_last_skid_index );
				}
				wheel.EmitSmoke();
			}
			else
			{
				// Setting -1 ends the chain, so the next slide starts a fresh mark.
				wheel.m_last_skid_index = -1;
			}
		}

		// debug
		m_debug.DrawLine( m_transf.position, m_transf.position + Quaternion.AngleAxis( m_steering*45, Vector3.up ) * m_transf.forward * 2, Color.red, 0 );
	}

	private void FixedUpdate()
	{
		// One wheel without contact is enough to count as airborne, and that turns off every
		// driving and grip force below.
		bool airborne = false;
		foreach( var wheel in m_wheels )
		{
			if( !wheel.m_coll.IsContact() )
			{
				airborne = true;
			}
		}

		// BASICS
		m_speed = ( m_transf.position - m_prev_pos ).magnitude / Time.deltaTime;
		// Time.deltaTime inside FixedUpdate gives the fixed step, so m_speed is the distance moved
		// per second over the last step.
		m_prev_pos = m_transf.position;

		// DIRECTIONS
		var motion_dir = Vector3.ProjectOnPlane( m_rigidb.velocity, m_transf.up );
		// Slide is the angle between heading and planar motion divided by PI. Update uses it for
		// skidmarks, and it also feeds grip and angular drag.
		m_slide = God.DeNaN( God.Angle( m_transf.forward, motion_dir ) ) / Mathf.PI;

		// Example: slide 0.25 at speed 40 gives 1, so the push follows the motion fully. At speed
		// 20 it gives 0.25. Lerp clamps values above 1.
		var slideToDo = m_slide * 4 * Mathf.Pow( m_speed / m_max_speed, 2 );
		var throttleDir = Quaternion.AngleAxis( m_steering*45, Vector3.up ) * m_transf.forward;
		var slipFixedDir = Vector3.Lerp( m_transf.forward, motion_dir.normalized, slideToDo );

		// MEASURES
		float power = 0;

		// POWER
		if( !airborne )
		{
			// Power falls as the square root of the remaining speed headroom. Speed 10 gives about
			// 0.87; speed 40 or more gives 0.
			power = Mathf.Pow( Mathf.Max( 0, 1 - ( m_speed / m_max_speed ) ), 0.5f );
			// Each rear wheel receives this whole force, so the total pushed is twice the product.
			m_axles[0].ApplyForce( slipFixedDir * ( m_throttle * power * m_max_power ) );
		}

		float drift = m_steering * 0.5f;
		if( !airborne )
		{
			// A sideways velocity change at a point 2 units ahead turns the body. A backward
			// change of the same size costs speed; full steering gives 0.5 of each.
			m_rigidb.AddForceAtPosition( m_transf.right * drift, m_transf.position + m_transf.forward * 2, ForceMode.VelocityChange );
			m_rigidb.AddForce( m_transf.forward * Mathf.Abs( drift ) * -1, ForceMode.VelocityChange );
		}

		var momentum = m_rigidb.mass * motion_dir.magnitude;
		// Grip scales with momentum and slide. It removes acceleration along the motion and adds
		// the same amount along the heading, which swings the motion toward where the car points.
		m_grip = momentum * m_slide * 0.0125f;
		if( !airborne )
		{
			m_rigidb.AddForce( motion_dir.normalized * m_grip * -1, ForceMode.Acceleration );
			m_rigidb.AddForce( m_transf.forward * m_grip, ForceMode.Acceleration );
		}
		// Drag is applied even when airborne. Throttle 1 with no slide gives 4.5; full slide with
		// no throttle gives 0.
		m_rigidb.angularDrag = 0.5f * m_throttle + (1-m_slide) * 4;

		m_debug.Write( Position.TopLeft, "Throttle: " + m_throttle +
										"\nBrake: " + m_brake +
										"\nSpeed: " + m_rigidb.velocity.magnitude +
										"\nSped2: " + motion_dir.magnitude +
										"\nPower: " + power +
										"\nDiff: " + m_axles[0].RotationDiff() +
										"\nSlide: " + God.Round( m_slide, 2 ) +
										"\nSlid2: " + God.Round( slideToDo, 2 ) +
										"\nGrip: " + God.Round( m_grip, 2 ) +
										"\nAirborne: " + airborne );

		// debug
		m_debug.DrawLine( m_transf.position, m_transf.position + slipFixedDir * 4, Color.blue, 0 );
		m_debug.DrawLine( m_transf.position, m_transf.position + motion_dir.normalized * 5, Color.white, 0 );
	}
}
