/*
 * Runs only during unpaused play. Each frame it sets its x to the frame's delta time. The object
 * named line_speedstop stops tile movement when a block leaves its trigger while the highest tile
 * lies below the line.
 */
using UnityEngine;

public class speed_line : MonoBehaviour {

	private int m_lowpos;

	// Update is called once per frame
	void Update () {
		if (BaseGame.game_state != GAME_STATE.GAME || BaseGame.isPause)
			return;

		transform.position= new Vector3 (Time.deltaTime * Mathf.Sign(Time.time), transform.position.y, transform.position.z);
	}

	void OnTriggerExit(Collider other) {
		if (BaseGame.game_state != GAME_STATE.GAME || BaseGame.isPause)
			return;

		if (other.gameObject.tag == "block_obj" && gameObject.name == "line_speedstop") {
			float hy = Util_Game.Check_HighPos_TilePos().y;
			float sy = transform.position.y;
			if(hy < sy) {
				BaseGame.boardcontrol.Set_TileMoveState(TILE_SPEED_STATE.STOP);
			}
		}
	}
}
