/*
 * Makes a camera trail a target from above. Awake records the starting pose as the neutral view,
 * so the camera's placement in the scene sets the framing. Each LateUpdate then shifts that view
 * by a scaled part of the target's offset, widens the field of view as the target speeds up, and
 * aims at a point partway toward the target. Each of the three values is smoothed with its own
 * SmoothDamp velocity.
 */
using UnityEngine;

public class BirdeyeFollowCamera : MonoBehaviour {

	public Transform m_follow_target;

	private Transform m_transf;
	private Camera m_cam;
	private Rigidbody m_target_rigidb;

	private Vector3 m_normal_pos;
	private Vector3 m_normal_look_at;
	private Vector3 m_normal_forward;

	private Vector3 m_look_at_smoothed;
	private Vector3 m_pos_smoothed;
	private float m_fov_smoothed;
	private float m_fov_smoothing_current_velocity = 0;

	private bool m_enabled = true;

	private Vector3 m_look_at_smoothing_current_velocity = Vector3.zero;
	private float m_look_at_speed = 0.05f;
	private float m_look_at_movement_amount = 0.15f;

	private Vector3 m_pos_smoothing_current_velocity = Vector3.zero;
	private float m_pos_speed = 0.05f;
	private float m_pos_amount = 0.25f;
	private float m_pos_movement_x = 0.25f;
	private float m_pos_movement_z_pos = 0.5f;
	private float m_pos_movement_z_neg = 0.75f;

	private float m_fov_speed = 0.5f;
	private float m_top_speed = 40;
	private float m_max_fov = 40;
	private float m_min_fov = 35;


	private void Awake()
	{
		m_transf = transform;
		m_cam = GetComponent<Camera>();
		m_target_rigidb = m_follow_target.GetComponent<Rigidbody>();
		
		m_normal_pos = m_transf.position;
		// The neutral look-at point lies along the camera's forward ray, as far out as the camera
		// is from the world origin.
		m_normal_look_at = m_normal_pos + m_transf.forward*m_normal_pos.magnitude;
		m_normal_forward = m_transf.forward;
		
		m_pos_smoothed = m_normal_pos;
		m_look_at_smoothed = m_follow_target.position;
		m_fov_smoothed = m_cam.fieldOfView;
	}

	private void Start()
	{
	}
	
	private void LateUpdate()
	{
		if( m_enabled )
		{
			Vector3 pos_target = m_follow_target.position - m_normal_look_at;
			pos_target.x *= m_pos_movement_x;
			// Movement is damped unevenly: a target 4 units ahead in positive z moves the camera
			// 2, while 4 units in negative z moves it 3.
			pos_target.z *= pos_target.z > 0 ? m_pos_movement_z_pos : m_pos_movement_z_neg;
			pos_target = m_normal_pos + pos_target;
			m_pos_smoothed = Vector3.SmoothDamp( m_pos_smoothed, pos_target, ref m_pos_smoothing_current_velocity, m_pos_speed );
			m_transf.position = m_pos_smoothed;

			// The speed ratio is capped at 1, so any speed from 40 up gives the same target. For
			// example, speed 20 passes 0.5 with the 35 and 40 bounds.
			var fovTarget = God.Between( Mathf.Min( 1, m_target_rigidb.velocity.magnitude / m_top_speed ), m_min_fov, m_max_fov );
			m_fov_smoothed = Mathf.SmoothDamp( m_fov_smoothed, fovTarget, ref m_fov_smoothing_current_velocity, m_fov_speed );
			m_cam.fieldOfView = m_fov_smoothed;

			Vector3 neutral_aim = m_transf.position + m_normal_forward * m_transf.position.magnitude;
			var dir_to_target = ( m_follow_target.position - neutral_aim );
			// Normalized times magnitude is the vector itself, so the aim moves 15% of the way
			// from the neutral aim point to the target.
			dir_to_target = neutral_aim + dir_to_target.normalized * dir_to_target.magnitude * m_look_at_movement_amount;
			m_look_at_smoothed = Vector3.SmoothDamp( m_look_at_smoothed, dir_to_target, ref m_look_at_smoothing_current_velocity, m_look_at_speed );
			m_transf.LookAt( m_look_at_smoothed );
		}
	}

}
