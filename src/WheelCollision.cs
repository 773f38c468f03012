/*
 * Tracks whether a wheel touches anything. A counter rises on each collision enter and falls on
 * each exit, and IsContact reads it. The contact arrays store the entering collision and the
 * latest stay.
 */
using UnityEngine;

public class WheelCollision : MonoBehaviour {

	private ContactPoint[] m_new_contact;
	private ContactPoint[] m_current_contact;

	private int m_contact_count;

	private void OnCollisionEnter( Collision collision )
	{
		m_new_contact = collision.contacts;
		m_current_contact = m_new_contact;
		m_contact_count++;
	}

	private void OnCollisionStay( Collision collision )
	{
		// Exit leaves both arrays alone, so reads after leaving return the last contact; the
		// closing skidmark relies on this.
		m_current_contact = collision.contacts;
	}

	private void OnCollisionExit( Collision collision )
	{
		// Contact lasts while any other collider still touches.
		m_contact_count--;
	}

	public ContactPoint GetNewContact( int index = 0 )
	{
		return m_new_contact[index];
	}

	public ContactPoint GetCurrentContact( int index = 0 )
	{
		return m_current_contact[index];
	}

	public bool IsContact()
	{
		return m_contact_count > 0;
	}
}
