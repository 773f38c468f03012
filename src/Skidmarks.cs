using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Skid mark strips of one wheel in a mesh of its own. Marks are kept in a fixed ring, the oldest
/// overwritten; each mark may be joined to an earlier one by a quad.
/// </summary>
[RequireComponent( typeof( MeshFilter ), typeof( MeshRenderer ) )]
public class Skidmarks : MonoBehaviour {

	/// <summary>
	/// Colour of a mark; the alpha fades it in.
	/// </summary>
	public class Colour {

		public Color m_color;

		public Colour( float r, float g, float b, float a )
		{
			m_color = new Color( r, g, b, a );
		}
	}

	private const int m_max_marks = 1024;
	private const float m_width = 0.35f;

	private Vector3[] m_positions = new Vector3[m_max_marks];
	private Vector3[] m_normals = new Vector3[m_max_marks];
	private Color[] m_colors = new Color[m_max_marks];
	/// <summary>
	/// The mark each mark is joined to, or -1 where a strip starts.
	/// </summary>
	private int[] m_joined_to = new int[m_max_marks];
	private int m_next = 0;
	private Mesh m_mesh;

	private void Awake()
	{
		m_mesh = new Mesh();
		GetComponent<MeshFilter>().mesh = m_mesh;
		for( int i = 0; i < m_max_marks; i++ )
		{
			m_joined_to[i] = -1;
		}
	}

	/// <summary>
	/// Stores a mark joined to lastIndex (-1 starts a new strip) and returns its index.
	/// </summary>
	public int AddSkidMark( Vector3 pos, Vector3 normal, Colour colour, int lastIndex )
	{
		int index = m_next;
		m_next = ( m_next + 1 ) % m_max_marks;
		m_positions[index] = pos;
		m_normals[index] = normal;
		m_colors[index] = colour.m_color;
		m_joined_to[index] = lastIndex;
		Rebuild();
		return index;
	}

	/// <summary>
	/// Moves the open end of a strip; -1 means there is none.
	/// </summary>
	public void UpdatePos( Vector3 pos, int index )
	{
		if( index > -1 )
		{
			m_positions[index] = pos;
			Rebuild();
		}
	}

	private void Rebuild()
	{
		var vertices = new List<Vector3>();
		var colors = new List<Color>();
		var triangles = new List<int>();
		for( int i = 0; i < m_max_marks; i++ )
		{
			if( m_joined_to[i] > -1 )
			{
				// The quad lies on the surface, its width across the segment.
				var from = m_positions[m_joined_to[i]];
				var side = Vector3.Cross( m_positions[i] - from, m_normals[i] ).normalized * ( m_width / 2 );
				int first = vertices.Count;
				vertices.AddRange( new[]{ from + side, from - side, m_positions[i] + side, m_positions[i] - side } );
				colors.AddRange( new[]{ m_colors[i], m_colors[i], m_colors[i], m_colors[i] } );
				triangles.AddRange( new[]{ first, first + 2, first + 1, first + 1, first + 2, first + 3 } );
			}
		}
		m_mesh.Clear();
		m_mesh.vertices = vertices.ToArray();
		m_mesh.colors = colors.ToArray();
		m_mesh.triangles = triangles.ToArray();
	}

}
