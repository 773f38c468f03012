using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On-screen debug text, one block per screen corner, and debug lines.
/// </summary>
public class DebugInfo : MonoBehaviour {

	private Text[] m_texts = new Text[4];

	private void Awake()
	{
		// Each block is a Text child of the canvas named after its Position, e.g. "TopLeft".
		for( int i = 0; i < m_texts.Length; i++ )
		{
			m_texts[i] = transform.FindChild( ( (Position)i ).ToString() ).GetComponent<Text>();
		}
	}

	public void Write( Position pos, string text )
	{
		m_texts[(int)pos].text = text;
	}

	/// <summary>
	/// A duration of 0 draws the line for one frame.
	/// </summary>
	public void DrawLine( Vector3 start, Vector3 end, Color color, float duration )
	{
		Debug.DrawLine( start, end, color, duration );
	}

}
