/*
 * Pairs a left and a right wheel so callers can push both with one force, compare their speeds,
 * and turn both wheel graphics to one steering angle.
 */
using UnityEngine;

class Axle {

	public enum Side{ Left, Right };
	public enum Pos{ Rear, Front };

	public Wheel[] m_wheels;

	public Axle( Wheel wheelLeft, Wheel wheelRight )
	{
		// Index 0 is the left wheel and 1 the right; RotationDiff divides the first by the second,
		// so this order matters.
		m_wheels = new Wheel[]{ wheelLeft, wheelRight };
	}

	public void ApplyForce( Vector3 force )
	{
		foreach( var wheel in m_wheels )
		{
			wheel.ApplyForce( force );
		}
	}

	/// <summary>
	/// Left speed over right speed, e.g. 6 and 4 give 1.5. Both zero gives 1; one alone moving
	/// gives 0.
	/// </summary>
	public float RotationDiff()
	{
		float left = m_wheels[0].Speed();
		float right = m_wheels[1].Speed();
		float val = 1;
		if( left == 0 && right > 0 )
		{
			val = 0;
		}
		else if( left > 0 && right == 0 )
		{
			val = 0;
		}
		else if( left > 0 && right > 0 )
		{
			val = left/right;
		}
		return val;
	}

	public void Direction( float angle )
	{
		// Only the graphic turns. Y takes the steering angle, Z stays at 90, and the physics
		// bodies are not rotated.
		var dir = new Vector3( 0, angle, 90 );
		foreach( var wheel in m_wheels )
		{
			wheel.m_graphic.localEulerAngles = dir;
		}
	}

}
