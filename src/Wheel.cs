/*
 * Wraps one wheel object: its rigidbody, graphic, collision tracker, skidmark mesh and tyre smoke.
 * Init must run before any other method. It needs an OtherObjects scene object holding a Skidmarks
 * group and a TyreParticles template.
 */
using UnityEngine;

public class Wheel {

	/// <summary>
	/// The order matches the index VehicleController passes in, and names the child objects it
	/// looks up.
	/// </summary>
	public enum Pos{ None = -1, ReLe, ReRi, FrLe, FrRi };
	public Pos m_pos = Pos.None;

	public GameObject m_go;
	public Rigidbody m_rigidb;

	public Transform m_transf;
	public Transform m_graphic;

	public WheelCollision m_coll;


	public Skidmarks m_skidmarks;
	public int m_last_skid_index = -1;
	/// <summary>
	/// Starts far below any road, so the first distance check in VehicleController always opens a
	/// new segment.
	/// </summary>
	public Vector3 m_last_skid_pos = new Vector3( 0, -10000, 0 );

	public ParticleSystem m_tyre_smoke;

	public Wheel( int pos )
	{
		m_pos = (Pos)pos;
	}

	public void Init( GameObject wheel )
	{
		m_go = wheel;
		m_rigidb = m_go.GetComponent<Rigidbody>();
		m_transf = m_go.transform;
		m_graphic = m_go.transform.FindChild( "Graphic" );
		m_coll = m_go.GetComponent<WheelCollision>();

		var skid_go = new GameObject( m_go.name );
		var id = m_go.GetInstanceID().ToString();
		// Each wheel gets its own group under Skidmarks, named by instance id and created only if
		// absent.
		if( GameObject.Find( "OtherObjects" ).transform.FindChild( "Skidmarks/" + id ) == null )
		{
			var parent_go = new GameObject( id );
			parent_go.transform.SetParent( GameObject.Find( "OtherObjects" ).transform.FindChild( "Skidmarks" ) );
		}
		skid_go.transform.SetParent( GameObject.Find( "OtherObjects" ).transform.FindChild( "Skidmarks/" + id ) );

		m_skidmarks = skid_go.AddComponent<Skidmarks>();
		skid_go.GetComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>( "Materials/Effects/Skidmarks" );

		// A copy of the TyreParticles template is placed at the wheel's center and moves with it.
		var particles = Object.Instantiate( GameObject.Find( "OtherObjects" ).transform.FindChild( "TyreParticles" ) );
		particles.SetParent( m_transf );
		particles.localPosition = Vector3.zero;
		m_tyre_smoke = particles.GetComponent<ParticleSystem>();
	}

	public void EmitSmoke( int amount = 1 )
	{
		m_tyre_smoke.Emit( amount );
	}
		

	public void ApplyForce( Vector3 force )
	{
		m_rigidb.AddForce( force );
	}

	public float Speed()
	{
		return m_rigidb.velocity.magnitude;
	}

}
