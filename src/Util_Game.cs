/*
 * Static helpers for the block board: they load a level's block and item layout from a binary
 * resource into BoardControl's grids, place pooled or new tiles from it, move on to the next wave
 * when the current one has no tiles of a type after BLUE, and pick target tiles among
 * BoardControl.PlayingTiles by position. Update_LoadLevel calls Load_FileData before reading
 * m_blockType and m_itemType, and Check_CurrentWavetile calls Update_LoadLevel after changing the
 * wave and map numbers. InitZigZagPos fills the row table that FindLinePos reads, so it must run
 * for the current layout before Check_ZigZagPos_TileIndex. The rest manages four menu item slots
 * stored in SaveLoad.
 */
using System.IO;
using UnityEngine;

public class Util_Game : MonoBehaviour
{
	/// <summary>
	/// Distinct y values of the current wave's active tiles, highest first, as built by
	/// InitZigZagPos; FindLinePos turns a y into its row number here.
	/// </summary>
	private static float[] gLineOffset;

	/// <summary>
	/// Number of valid entries in gLineOffset.
	/// </summary>
	private static int gLineOffsetCount;

	/// <summary>
	/// Scratch buffer used only inside InitZigZagPos, sized to the tile count and set back to null
	/// at its end.
	/// </summary>
	private static float[] gLinePos;

	/// <summary>
	/// Rebuilds tiles for the level named by BaseGame.loadmaplevel, giving every new tile wave
	/// _playwave. With _isStart true, existing board tiles are broken first and the new tiles go on
	/// their grid spots; otherwise they are placed above the board.
	/// </summary>
	public static void Update_LoadLevel(bool _isStart, int _playwave)
	{
		BaseGame.boardcontrol.init_Data();
		BaseGame.boardcontrol.Set_FireBallControl(false);
		if (_isStart)
		{
			BaseGame.boardcontrol.Break_BoardTile(true);
		}
		// Must come before the loop, which reads the grids this fills.
		Load_FileData(Util.Get_levelName(BaseGame.loadmaplevel));
		for (int i = 0; i < BoardControl.columns; i++)
		{
			for (int j = 0; j < BoardControl.rows; j++)
			{
				// A block type of 0 means an empty cell.
				if (BoardControl.m_blockType[i, j] == 0)
				{
					continue;
				}
				Vector3 position = GridPositions.GetVector(i, j);
				if (!_isStart)
				{
					// Lifts the tile by rows + 10 steps, above the top row: with 10 rows and stepY
					// 0.5 that is (10 + 10) * 0.5 = 10 units up.
					position = new Vector3(position.x, position.y + (BoardControl.rows + 10) * BoardControl.stepY, position.z);
				}
				// Reuses a pooled tile from EmptyTiles when one is left, moving it to
				// PlayingTiles; the pool is taken from the front.
				if (BoardControl.EmptyTiles.Count > 0)
				{
					BoardControl.EmptyTiles[0].blockScript.Set_TileCreate((BLOCK_KIND)BoardControl.m_blockType[i, j], (ITEM_KIND)BoardControl.m_itemType[i, j], _playwave, position);
					BoardControl.PlayingTiles.Add(BoardControl.EmptyTiles[0]);
					BoardControl.EmptyTiles.RemoveAt(0);
					continue;
				}
				// Pool is empty: count is the index the new tile gets after Add, used to set it up
				// below.
				int count = BoardControl.PlayingTiles.Count;
				BoardControl.PlayingTiles.Add(new PlayingTile(Object.Instantiate(BaseGame.boardcontrol.Block_Prefabs) as GameObject, BLOCK_KIND.BLUE));
				BoardControl.PlayingTiles[count].Tile.transform.localScale = BoardControl.generalScale;
				BoardControl.PlayingTiles[count].Tile.transform.parent = BaseGame.boardcontrol.ParentGameObject.transform;
				// Set_TileCreate runs last on the new tile, after scale, parent and
				// Set_Active(false); on the pooled path it is the only call.
				BoardControl.PlayingTiles[count].blockScript.Set_Active(false);
				BoardControl.PlayingTiles[count].blockScript.Set_TileCreate((BLOCK_KIND)BoardControl.m_blockType[i, j], (ITEM_KIND)BoardControl.m_itemType[i, j], _playwave, position);
			}
		}
	}

	/// <summary>
	/// Returns true while a tile of the current wave has a type ordered after BLUE, changing
	/// nothing. Otherwise it pools the wave's NOBREAK tiles, moves to the next wave unless in a
	/// bonus stage, pays pet bonuses, picks a random map, loads it above the board and returns
	/// false.
	/// </summary>
	public static bool Check_CurrentWavetile()
	{
		for (int i = 0; i < BoardControl.PlayingTiles.Count; i++)
		{
			if (BoardControl.PlayingTiles[i].blockScript.MyType > BLOCK_KIND.BLUE && BoardControl.PlayingTiles[i].blockScript.Wave == BaseGame.playwavelevel)
			{
				return true;
			}
		}
		// Runs only when the first loop found nothing.
		for (int j = 0; j < BoardControl.PlayingTiles.Count; j++)
		{
			if (BoardControl.PlayingTiles[j].blockScript.MyType == BLOCK_KIND.NOBREAK && BoardControl.PlayingTiles[j].blockScript.Wave == BaseGame.playwavelevel)
			{
				BoardControl.PlayingTiles[j].blockScript.Init_NoBreakTile();
				BoardControl.EmptyTiles.Add(BoardControl.PlayingTiles[j]);
				BoardControl.PlayingTiles.RemoveAt(j);
				// RemoveAt shifts later tiles down one place, so j steps back to check the tile
				// now at j.
				j--;
			}
		}
		if (!BaseGame.boardcontrol.bisBonusStage)
		{
			BaseGame.playwavelevel++;
			BaseGame.loadmaplevel++;
		}
		BaseGame.gamecontrol.Set_GameTime();
		if (BaseGame.select_pet == (int)SHOP_PET.PET_BRIEFS && SaveLoad.instance.pet_level[(int)SHOP_PET.PET_BRIEFS] > 0)
		{
			// The briefs pet pays 10 gold at level 1 and 5 more per level: level 3 gives 10 + 5 *
			// 2 = 20.
			BaseGame.gamecontrol.Set_PlusGameGold(10 + 5 * (SaveLoad.instance.pet_level[(int)SHOP_PET.PET_BRIEFS] - 1));
		}
		if (BaseGame.select_pet == (int)SHOP_PET.PET_BEACHBALL && SaveLoad.instance.pet_level[(int)SHOP_PET.PET_BEACHBALL] > 0)
		{
			// The beach ball pet adds 100 score per level, so level 2 gives 200.
			BaseGame.gamecontrol.Set_PlusGameScore(100 * SaveLoad.instance.pet_level[(int)SHOP_PET.PET_BEACHBALL]);
		}
		// Random.Range with int arguments excludes the maximum: waves 1 to 3 pick maps 1 to 20,
		// later waves 1 to 10. This replaces the loadmaplevel value incremented above.
		if (BaseGame.playwavelevel == 1)
		{
			BaseGame.loadmaplevel = Random.Range(1, 21);
		}
		else if (BaseGame.playwavelevel == 2)
		{
			BaseGame.loadmaplevel = Random.Range(1, 21);
		}
		else if (BaseGame.playwavelevel == 3)
		{
			BaseGame.loadmaplevel = Random.Range(1, 21);
		}
		else
		{
			BaseGame.loadmaplevel = Random.Range(1, 11);
		}
		if (BaseGame.boardcontrol.bisBonusEvent && !BaseGame.boardcontrol.bisBonusStage)
		{
			BaseGame.boardcontrol.bisBonusStage = true;
		}
		// In a bonus stage with prev_loadlevel of -1 the map is again drawn from 1 to 20, whatever
		// the wave.
		if (BaseGame.boardcontrol.bisBonusStage && BaseGame.boardcontrol.prev_loadlevel == -1)
		{
			BaseGame.loadmaplevel = Random.Range(1, 21);
		}
		// With _isStart false, old tiles are not broken and new ones start above the board.
		Update_LoadLevel(_isStart: false, BaseGame.playwavelevel);
		// Ball speed grows with the wave: wave 3 gives 12.
		BaseGame.boardcontrol.Set_BallSpeed(BaseGame.playwavelevel * 4);
		BaseGame.gamecontrol.Update_GameWave();
		BaseGame.boardcontrol.Set_TileMoveState(TILE_SPEED_STATE.FAST);
		BaseGame.sound.Play_MultySound(CM_SOUND.SOUND_WAVECLEAR1);
		GameObject.Find("13_wave_bonus").SendMessage("Show_WavePanel");
		return false;
	}

	/// <summary>
	/// Builds gLineOffset from each distinct y of the active tiles in the current wave, sorted from
	/// highest to lowest, so index 0 is the top row. Rows are matched by exact float equality.
	/// </summary>
	public static void InitZigZagPos()
	{
		if (gLineOffset != null)
		{
			gLineOffset = null;
			gLineOffsetCount = 0;
		}
		if (gLinePos != null)
		{
			gLinePos = null;
		}
		int lineCount = 0;
		// Sized for the case of every tile on its own row.
		gLinePos = new float[BoardControl.PlayingTiles.Count];
		for (int i = 0; i < BoardControl.PlayingTiles.Count; i++)
		{
			if (!BoardControl.PlayingTiles[i].blockScript.Get_Active() || BoardControl.PlayingTiles[i].blockScript.Wave != BaseGame.playwavelevel)
			{
				continue;
			}
			bool found = false;
			int j = 0;
			// Scans all rows found so far; a y already seen is not added again.
			while (j < lineCount)
			{
				if (gLinePos[j] == BoardControl.PlayingTiles[i].Tile.transform.position.y)
				{
					found = true;
				}
				j++;
			}
			if (!found)
			{
				gLinePos[lineCount++] = BoardControl.PlayingTiles[i].Tile.transform.position.y;
			}
		}
		// This is an exchange sort that leaves the largest y at index 0: each pass moves the
		// smallest of the entries 0 to last into last. With ys {1, 3, 2} the result is {3, 2, 1}.
		for (int last = lineCount - 1; last >= 0; last--)
		{
			for (int j = 0; j < last; j++)
			{
				if (j != last && gLinePos[j] < gLinePos[last])
				{
					float tempY = gLinePos[j];
					gLinePos[j] = gLinePos[last];
					gLinePos[last] = tempY;
				}
			}
		}
		// Copies just the lineCount filled entries.
		gLineOffset = new float[lineCount];
		for (int k = 0; k < lineCount; k++)
		{
			gLineOffset[k] = gLinePos[k];
		}
		gLineOffsetCount = lineCount;
		gLinePos = null;
	}

	/// <summary>
	/// PlayingTiles must not be empty, since index 0 is read even when no tile matches.
	/// </summary>
	public static Vector3 Check_ZigZagPos_TilePos()
	{
		int index = Check_ZigZagPos_TileIndex();
		return BoardControl.PlayingTiles[index].Tile.transform.position;
	}

	/// <summary>
	/// Returns the row number of y in gLineOffset, 0 being the top row; an absent y or a null table
	/// also gives 0, which counts as an even row.
	/// </summary>
	private static int FindLinePos(float y)
	{
		if (gLineOffset == null)
		{
			return 0;
		}
		for (int i = 0; i < gLineOffsetCount; i++)
		{
			if (gLineOffset[i] == y)
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// Picks the lowest breakable active tile. On a tie in y, even rows prefer the smaller x and odd
	/// rows the larger x, giving a snake order. Returns 0 when nothing matches, so callers index
	/// tile 0 even if that tile is inactive.
	/// </summary>
	public static int Check_ZigZagPos_TileIndex()
	{
		Vector3 bestPos = new Vector3(0f, 1000f, 0f);
		int result = 0;
		for (int i = 0; i < BoardControl.PlayingTiles.Count; i++)
		{
			if (BoardControl.PlayingTiles[i].blockScript.Get_Active() && BoardControl.PlayingTiles[i].blockScript.MyType != BLOCK_KIND.NOBREAK && !(BoardControl.PlayingTiles[i].Tile.transform.position.y > bestPos.y) && (BoardControl.PlayingTiles[i].Tile.transform.position.y != bestPos.y || ((FindLinePos(BoardControl.PlayingTiles[i].Tile.transform.position.y) % 2 == 0 || !(BoardControl.PlayingTiles[i].Tile.transform.position.x < bestPos.x)) && (FindLinePos(BoardControl.PlayingTiles[i].Tile.transform.position.y) % 2 != 0 || !(BoardControl.PlayingTiles[i].Tile.transform.position.x > bestPos.x)))))
			{
				bestPos = BoardControl.PlayingTiles[i].Tile.transform.position;
				result = i;
			}
		}
		return result;
	}

	public static Vector3 Check_HighPos_TilePos()
	{
		return BoardControl.PlayingTiles[Check_HiehPos_TileIndex()].Tile.transform.position;
	}

	/// <summary>
	/// Index of the highest active tile in the current wave, any type included, keeping the first
	/// found on equal y. Starting at -1 means a tile at y -1 or lower is never chosen; with none
	/// chosen the result is 0.
	/// </summary>
	public static int Check_HiehPos_TileIndex()
	{
		float highY = -1f;
		int result = 0;
		for (int i = 0; i < BoardControl.PlayingTiles.Count; i++)
		{
			if ((BoardControl.PlayingTiles[i].blockScript.Get_Active() && BoardControl.PlayingTiles[i].blockScript.Wave == BaseGame.playwavelevel) && highY < BoardControl.PlayingTiles[i].Tile.transform.position.y)
			{
				highY = BoardControl.PlayingTiles[i].Tile.transform.position.y;
				result = i;
			}
		}
		return result;
	}

	public static Vector3 Check_RightPos_TilePos()
	{
		int index = Check_RightPos_TileIndex();
		return BoardControl.PlayingTiles[index].Tile.transform.position;
	}

	/// <summary>
	/// Index of the rightmost active tile that is not NOBREAK; on equal x the lower one wins, and
	/// on equal x and y the first found. Returns 0 when none match.
	/// </summary>
	public static int Check_RightPos_TileIndex()
	{
		Vector3 bestPos = new Vector3(-1000f, 1000f, 0f);
		int result = 0;
		for (int i = 0; i < BoardControl.PlayingTiles.Count; i++)
		{
			if (BoardControl.PlayingTiles[i].blockScript.Get_Active() && BoardControl.PlayingTiles[i].blockScript.MyType != BLOCK_KIND.NOBREAK && !(BoardControl.PlayingTiles[i].Tile.transform.position.x < bestPos.x) && (BoardControl.PlayingTiles[i].Tile.transform.position.x != bestPos.x || BoardControl.PlayingTiles[i].Tile.transform.position.y < bestPos.y))
			{
				bestPos = BoardControl.PlayingTiles[i].Tile.transform.position;
				result = i;
			}
		}
		return result;
	}

	public static Vector3 Check_LeftPos_TilePos()
	{
		int index = Check_LeftPos_TileIndex();
		return BoardControl.PlayingTiles[index].Tile.transform.position;
	}

	/// <summary>
	/// Mirror of Check_RightPos_TileIndex: smallest x wins, lower y on a tie, 0 when none match.
	/// </summary>
	public static int Check_LeftPos_TileIndex()
	{
		Vector3 bestPos = new Vector3(1000f, 1000f, 0f);
		int result = 0;
		for (int i = 0; i < BoardControl.PlayingTiles.Count; i++)
		{
			if (BoardControl.PlayingTiles[i].blockScript.Get_Active() && BoardControl.PlayingTiles[i].blockScript.MyType != BLOCK_KIND.NOBREAK && !(BoardControl.PlayingTiles[i].Tile.transform.position.x > bestPos.x) && (BoardControl.PlayingTiles[i].Tile.transform.position.x != bestPos.x || BoardControl.PlayingTiles[i].Tile.transform.position.y < bestPos.y))
			{
				bestPos = BoardControl.PlayingTiles[i].Tile.transform.position;
				result = i;
			}
		}
		return result;
	}

	public static Vector3 Check_NearLowPos_TilePos()
	{
		int index = Check_NearLowPos_TileIndex();
		return BoardControl.PlayingTiles[index].Tile.transform.position;
	}

	/// <summary>
	/// Index of the lowest active non-NOBREAK tile; on equal y the one with smaller |x|, nearer x =
	/// 0, wins, so x -1 beats x 2. Returns 0 when none match.
	/// </summary>
	public static int Check_NearLowPos_TileIndex()
	{
		Vector3 bestPos = new Vector3(0f, 1000f, 0f);
		int result = 0;
		for (int i = 0; i < BoardControl.PlayingTiles.Count; i++)
		{
			if (BoardControl.PlayingTiles[i].blockScript.Get_Active() && BoardControl.PlayingTiles[i].blockScript.MyType != BLOCK_KIND.NOBREAK && !(BoardControl.PlayingTiles[i].Tile.transform.position.y > bestPos.y) && (BoardControl.PlayingTiles[i].Tile.transform.position.y != bestPos.y || Mathf.Abs(BoardControl.PlayingTiles[i].Tile.transform.position.x) < Mathf.Abs(bestPos.x)))
			{
				bestPos = BoardControl.PlayingTiles[i].Tile.transform.position;
				result = i;
			}
		}
		return result;
	}

	public static Vector3 Check_FarLowPos_TilePos()
	{
		int index = Check_FarLowPos_TileIndex();
		return BoardControl.PlayingTiles[index].Tile.transform.position;
	}

	/// <summary>
	/// Like Check_NearLowPos_TileIndex, but on equal y the larger |x| wins, and because the test is
	/// &gt;=, a later tile with the same |x| replaces an earlier one.
	/// </summary>
	public static int Check_FarLowPos_TileIndex()
	{
		Vector3 bestPos = new Vector3(0f, 1000f, 0f);
		int result = 0;
		for (int i = 0; i < BoardControl.PlayingTiles.Count; i++)
		{
			if (BoardControl.PlayingTiles[i].blockScript.Get_Active() && BoardControl.PlayingTiles[i].blockScript.MyType != BLOCK_KIND.NOBREAK && !(BoardControl.PlayingTiles[i].Tile.transform.position.y > bestPos.y) && (BoardControl.PlayingTiles[i].Tile.transform.position.y != bestPos.y || Mathf.Abs(BoardControl.PlayingTiles[i].Tile.transform.position.x) >= Mathf.Abs(bestPos.x)))
			{
				bestPos = BoardControl.PlayingTiles[i].Tile.transform.position;
				result = i;
			}
		}
		return result;
	}

	public static Vector3 Check_LowPos_TilePos()
	{
		int index = Check_LowPos_TileIndex();
		return BoardControl.PlayingTiles[index].Tile.transform.position;
	}

	/// <summary>
	/// Index of the lowest active non-NOBREAK tile, the first found on equal y, or 0 when none
	/// match.
	/// </summary>
	public static int Check_LowPos_TileIndex()
	{
		float lowY = 1000f;
		int result = 0;
		for (int i = 0; i < BoardControl.PlayingTiles.Count; i++)
		{
			if (BoardControl.PlayingTiles[i].blockScript.Get_Active() && BoardControl.PlayingTiles[i].blockScript.MyType != BLOCK_KIND.NOBREAK && lowY > BoardControl.PlayingTiles[i].Tile.transform.position.y)
			{
				lowY = BoardControl.PlayingTiles[i].Tile.transform.position.y;
				result = i;
			}
		}
		return result;
	}

	/// <summary>
	/// Reads a level resource under Resources/game_data into m_blockType and m_itemType, both
	/// indexed [column, row]. The data is two row-major layers of rows * columns bytes, block types
	/// first. With 8 columns and 10 rows, byte 17 is row 2, column 1 of the block layer and byte 97
	/// the same cell of the item layer.
	/// </summary>
	public static void Load_FileData(string filename)
	{
		string path = "game_data/" + filename;
		// The grids are allocated on first load and overwritten on later loads.
		if (BoardControl.m_blockType == null)
		{
			BoardControl.m_blockType = new int[BoardControl.columns, BoardControl.rows];
			BoardControl.m_itemType = new int[BoardControl.columns, BoardControl.rows];
		}
		int itemStart = 0;
		int byteCount = BoardControl.rows * BoardControl.columns * 2;
		byte[] buffer = new byte[byteCount];
		TextAsset textAsset = (TextAsset)Resources.Load(path, typeof(TextAsset));
		MemoryStream stream = new MemoryStream(textAsset.bytes);
		BinaryReader binaryReader = new BinaryReader(stream);
		binaryReader.Read(buffer, 0, byteCount);
		for (int i = 0; i < BoardControl.rows; i++)
		{
			for (int j = 0; j < BoardControl.columns; j++)
			{
				BoardControl.m_blockType[j, i] = buffer[i * BoardControl.columns + j];
				// After the first layer, itemStart equals rows * columns, which is where the item
				// layer starts.
				itemStart++;
			}
		}
		for (int k = 0; k < BoardControl.rows; k++)
		{
			for (int l = 0; l < BoardControl.columns; l++)
			{
				BoardControl.m_itemType[l, k] = buffer[itemStart + k * BoardControl.columns + l];
			}
		}
		// Closing the reader also closes the MemoryStream under it.
		binaryReader.Close();
	}

	/// <summary>
	/// With _isLow true, returns whether every tile, active or not, is at or below _posy; with
	/// false, at or above. An empty list gives true.
	/// </summary>
	public static bool Check_AllTilePosition(float _posy, bool _isLow)
	{
		for (int i = 0; i < BoardControl.PlayingTiles.Count; i++)
		{
			if (_isLow)
			{
				if (BoardControl.PlayingTiles[i].Tile.transform.position.y > _posy)
				{
					return false;
				}
			}
			else if (BoardControl.PlayingTiles[i].Tile.transform.position.y < _posy)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// With _isLow true, returns whether any tile is strictly below _posy; with false, strictly
	/// above. An empty list gives false, and the result always equals !Check_AllTilePosition(_posy,
	/// !_isLow).
	/// </summary>
	public static bool Check_OneTilePosition(float _posy, bool _isLow)
	{
		for (int i = 0; i < BoardControl.PlayingTiles.Count; i++)
		{
			if (_isLow)
			{
				if (BoardControl.PlayingTiles[i].Tile.transform.position.y < _posy)
				{
					return true;
				}
			}
			else if (BoardControl.PlayingTiles[i].Tile.transform.position.y > _posy)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Slots live in menuitem_buy and menuitem_select, 0 meaning empty. Stores _item in both arrays
	/// at the first slot whose buy entry is 0, saves, and returns that slot, or -1 when all four
	/// are taken.
	/// </summary>
	public static int Add_MenuItemIdex(MENU_ITEM _item)
	{
		for (int i = 0; i < 4; i++)
		{
			if (SaveLoad.instance.menuitem_buy[i] == 0)
			{
				SaveLoad.instance.menuitem_buy[i] = (int)_item;
				SaveLoad.instance.menuitem_select[i] = (int)_item;
				SaveLoad.instance.Save_Data();
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Clears both arrays at the first slot whose buy entry holds _item, saves, and returns the
	/// slot, or -1 if none holds it.
	/// </summary>
	public static int Del__MenuItemIdex(MENU_ITEM _item)
	{
		for (int i = 0; i < 4; i++)
		{
			if (SaveLoad.instance.menuitem_buy[i] == (int)_item)
			{
				SaveLoad.instance.menuitem_buy[i] = 0;
				SaveLoad.instance.menuitem_select[i] = 0;
				SaveLoad.instance.Save_Data();
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Clears only menuitem_buy, keeping the selections, so that Buy_MenuItemAuto can buy them
	/// again.
	/// </summary>
	public static void Reset_MenuItem()
	{
		for (int i = 0; i < 4; i++)
		{
			SaveLoad.instance.menuitem_buy[i] = 0;
		}
		SaveLoad.instance.Save_Data();
	}

	/// <summary>
	/// Each slot with a selection but no purchase is charged its price through Use_Gold; on success
	/// the selection is marked bought, otherwise both entries are cleared. A slot that can't be
	/// paid does not stop later ones.
	/// </summary>
	public static void Buy_MenuItemAuto()
	{
		Debug.Log("Buy_MenuItemAuto   ");
		for (int i = 0; i < 4; i++)
		{
			if (SaveLoad.instance.menuitem_buy[i] != 0 || SaveLoad.instance.menuitem_select[i] == 0)
			{
				continue;
			}
			int price = Get_MenuItemPrice(SaveLoad.instance.menuitem_select[i]);
			if (SaveLoad.instance.Use_Gold(price))
			{
				SaveLoad.instance.menuitem_buy[i] = SaveLoad.instance.menuitem_select[i];
				continue;
			}
			SaveLoad.instance.menuitem_buy[i] = 0;
			SaveLoad.instance.menuitem_select[i] = 0;
		}
		SaveLoad.instance.Save_Data();
		GameObject.FindGameObjectWithTag("ITEM_TABLE").SendMessage("Init_SetTop");
	}

	/// <summary>
	/// Searches menuitem_select, not menuitem_buy, so a selected but unpaid item is found too.
	/// </summary>
	public static int Get_MenuItemIdex(MENU_ITEM _item)
	{
		for (int i = 0; i < 4; i++)
		{
			if (SaveLoad.instance.menuitem_select[i] == (int)_item)
			{
				return i;
			}
		}
		return -1;
	}

	public static int Check_MenuItemEmptyIdex()
	{
		for (int i = 0; i < 4; i++)
		{
			if (SaveLoad.instance.menuitem_buy[i] == 0)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// No bounds check: _index must be 0 to 3.
	/// </summary>
	public static int Get_MenuItem(int _index)
	{
		return SaveLoad.instance.menuitem_buy[_index];
	}

	public static int Get_MenuItemCount()
	{
		int count = 0;
		for (int i = 0; i < 4; i++)
		{
			if (SaveLoad.instance.menuitem_buy[i] != 0)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Returns true for item kinds other than the four mapped below; for those four, true only when
	/// the matching menu item is selected in some slot.
	/// </summary>
	public static bool Check_MenuItem(ITEM_KIND _kind)
	{
		MENU_ITEM _item;
		switch (_kind)
		{
		case ITEM_KIND.FIRE:
			_item = MENU_ITEM.FIRE;
			break;
		case ITEM_KIND.GUNE:
			_item = MENU_ITEM.GUNE;
			break;
		case ITEM_KIND.MAGNETIC:
			_item = MENU_ITEM.MAGNETIC;
			break;
		case ITEM_KIND.MULTY:
			_item = MENU_ITEM.MULTY;
			break;
		default:
			return true;
		}
		int index = Get_MenuItemIdex(_item);
		if (index == -1)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Prices are indexed by the MENU_ITEM value: 1 costs 20, 3 costs 40; values above 4 cost 0.
	/// </summary>
	public static int Get_MenuItemPrice(int _index)
	{
		if (_index > 4)
		{
			return 0;
		}
		Debug.Log("_index         " + _index);
		int[] prices = new int[5] { 0, 20, 30, 40, 50 };
		return prices[_index];
	}

	public static void Update_TouchBar()
	{
		// Acts only for game states from PLAY to LEVEL_CLEAR in enum order, putting the touch bar
		// 130 units under the player on the same x, at z -10.
		if (BaseGame.game_state >= GAME_STATE.PLAY && BaseGame.game_state <= GAME_STATE.LEVEL_CLEAR && touch_script.bar_ui_transform != null)
		{
			touch_script.bar_ui_transform.localPosition = new Vector3(bar_script.obj_player.localPosition.x, bar_script.obj_player.localPosition.y - 130f, -10f);
		}
	}
}
