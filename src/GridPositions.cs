using UnityEngine;

/// <summary>
/// Board cell centres by [column, row], filled by BoardControl.Set_GridPositions.
/// </summary>
public static class GridPositions {
	static Vector3[,] m_positions = new Vector3[BoardControl.columns, BoardControl.rows];

	public static void SetPosition(int _col, int _row, float _x, float _y) {
		m_positions[_col, _row] = new Vector3(_x, _y, 0);
	}

	public static Vector3 GetVector(int _col, int _row) {
		return m_positions[_col, _row];
	}
}
