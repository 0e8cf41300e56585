using UnityEngine;

/// <summary>
/// A pooled block object with its script, set up as an inactive block of the given kind.
/// </summary>
public class PlayingTile {
	public GameObject Tile;
	public block_script blockScript;

	public PlayingTile(GameObject _tile, BLOCK_KIND _kind) {
		Tile = _tile;
		blockScript = _tile.GetComponent<block_script>();
		blockScript.Set_TileCreate(_kind);
	}
}
