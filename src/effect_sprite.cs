/*
 * Plays one-shot tk2d animated effects at given positions and parks each sprite at
 * BoardControl.endPosition when its clip finishes. Block effects come from a pool of 100 sprites
 * that is built on the first Set_Effect call and handed out round-robin. The 101st effect
 * therefore reuses the first sprite and restarts it at the new position. The laser effect and each
 * of the three bomb effects own a single sprite made on first use, so replaying one moves and
 * restarts that same sprite. Start publishes the component through BaseGame.effectsprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class effect_sprite : MonoBehaviour {
	public GameObject Effect_Prefabs;
	
	List<tk2dAnimatedSprite> blockeffectEmptyList;
	int blockeffect_index;
	int blockeffect_Maxindex;
	
	tk2dAnimatedSprite bombeffect;
	tk2dAnimatedSprite bombeffect1;
	tk2dAnimatedSprite bombeffect2;

	tk2dAnimatedSprite lasereffect;
	// Use this for initialization
	void Start () {
		BaseGame.effectsprite = GetComponent<effect_sprite>();
	}

	public void Set_LaserEffect(Vector3 _pos) {
		if (lasereffect == null) {
			GameObject _effect = Object.Instantiate (Effect_Prefabs) as GameObject;
			_effect.transform.parent = gameObject.transform;
			lasereffect = _effect.GetComponent<tk2dAnimatedSprite> ();
		}
		// The laser effect sits 60 units above the given point and 0.1 lower on z.
		lasereffect.transform.position = new Vector3 (_pos.x, _pos.y + 60, _pos.z - 0.1f);
		lasereffect.Play ("effect_pet1");
		lasereffect.animationCompleteDelegate = EffectAni_CompleteDelegate;
	}

	public void Set_BombEffect(Vector3 _pos) {
		if (bombeffect == null) {
			GameObject _effect = Object.Instantiate (Effect_Prefabs) as GameObject;
			_effect.transform.parent = gameObject.transform;
			bombeffect = _effect.GetComponent<tk2dAnimatedSprite> ();
		}
		bombeffect.transform.position = new Vector3 (_pos.x, _pos.y, _pos.z);
		bombeffect.Play ("effect_pet3");
		bombeffect.animationCompleteDelegate = EffectAni_CompleteDelegate;
	}
	public void Set_BombEffect1(Vector3 _pos) {
		if (bombeffect1 == null) {
			GameObject _effect = Object.Instantiate (Effect_Prefabs) as GameObject;
			_effect.transform.parent = gameObject.transform;
			bombeffect1 = _effect.GetComponent<tk2dAnimatedSprite> ();
		}
		bombeffect1.transform.position = new Vector3 (_pos.x, _pos.y, _pos.z);
		bombeffect1.Play ("effect_pet3");
		bombeffect1.animationCompleteDelegate = EffectAni_CompleteDelegate;
	}
	public void Set_BombEffect2(Vector3 _pos) {
		if (bombeffect2 == null) {
			GameObject _effect = Object.Instantiate (Effect_Prefabs) as GameObject;
			_effect.transform.parent = gameObject.transform;
			bombeffect2 = _effect.GetComponent<tk2dAnimatedSprite> ();
		}
		bombeffect2.transform.position = new Vector3 (_pos.x, _pos.y, _pos.z);
		bombeffect2.Play ("effect_pet3");
		bombeffect2.animationCompleteDelegate = EffectAni_CompleteDelegate;
	}
	
	/// <summary>
	/// Adds the new sprite to the end of the list and then reads it back by _index, so _index must
	/// equal the list's previous count; Set_Effect calls it with 0 to 99 in order.
	/// </summary>
	private void Instantiate_Effect(int _index) {
		GameObject _block_Effect = Object.Instantiate(Effect_Prefabs) as GameObject;
		blockeffectEmptyList.Add(_block_Effect.GetComponent<tk2dAnimatedSprite>());
		blockeffectEmptyList[_index].transform.parent = gameObject.transform;
	}
	
	public void Set_Effect(bool _isview, Vector3 _pos, EFFECT_BLOCK _effecttype) {
		if(blockeffectEmptyList == null) {
			blockeffectEmptyList = new List<tk2dAnimatedSprite>();
			blockeffect_index = 0;
			blockeffect_Maxindex = 100;
			
			blockeffectEmptyList.Clear();
			for(int i = 0; i < blockeffect_Maxindex; i++)
				Instantiate_Effect(i);
		}
		
		// Effect types other than the four handled here still advance the index, so that pool slot
		// is skipped for this call.
		if(_isview == true) {
			if(_effecttype == EFFECT_BLOCK.GUNE) {
				_pos = new Vector3(_pos.x, _pos.y+30, _pos.z);
				View_Effect(blockeffect_index, _pos, "effect_block_gune");
			} else if(_effecttype == EFFECT_BLOCK.LAGER) {
				View_Effect(blockeffect_index, _pos, "effect_block_laser");
			} else if(_effecttype == EFFECT_BLOCK.BLOCK) {
				View_Effect(blockeffect_index, _pos, "effect_block");
			} else if(_effecttype == EFFECT_BLOCK.BONUS) {
				_pos = new Vector3(_pos.x, _pos.y+30, _pos.z);
				View_Effect(blockeffect_index, _pos, "effect_block_gune");
			}
			// Wraps after the last slot: with the index at 99, the increment gives 100, which
			// exceeds 99 and resets it to 0.
			blockeffect_index++;
			if(blockeffect_index > blockeffect_Maxindex-1)
				blockeffect_index = 0;
		} else {
			// A false _isview parks every pooled sprite at once; the laser and bomb sprites are
			// not moved.
			for(int i = 0; i < blockeffectEmptyList.Count; i++) {
				blockeffectEmptyList[i].transform.position = BoardControl.endPosition;
			}
		}
	}
	
	private void View_Effect(int _index, Vector3 _pos, string _playname) {
		blockeffectEmptyList[_index].transform.position = new Vector3(_pos.x, _pos.y, _pos.z);
		blockeffectEmptyList[_index].Play(_playname);
		blockeffectEmptyList[_index].animationCompleteDelegate = EffectAni_CompleteDelegate;
	}

	private void EffectAni_CompleteDelegate(tk2dAnimatedSprite sprite, int clipId) {
		// Clearing the delegate means a sprite returns to the park position once per Play, until
		// the next View_Effect or Set_ call sets it again.
		sprite.animationCompleteDelegate = null;
		sprite.transform.position = BoardControl.endPosition;
	}
}
