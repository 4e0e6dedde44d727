/*
 * Serializable pair of ints with a copy constructor and a component-wise Equals that treats null
 * as unequal.
 */
using System;
using UnityEngine;

[Serializable]
public class IntVector2
{
	[SerializeField]
	private int m_x;
	[SerializeField]
	private int m_y;

	public IntVector2(int x, int y)
	{
		m_x = x;
		m_y = y;
	}

	public IntVector2(IntVector2 other)
	{
		m_x = other.X;
		m_y = other.Y;
	}

	public int X
	{
		get { return m_x; }
		set { m_x = value; }
	}

	public int Y
	{
		get { return m_y; }
		set { m_y = value; }
	}

	public bool Equals(IntVector2 other)
	{
		// Reference null check, since the class defines no == operator.
		if (other == null)
		{
			return false;
		}
		return (X == other.X && Y == other.Y);
	}
}
