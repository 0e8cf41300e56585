/*
 * Gives the backdrop parallax during play: each of five named layers is shifted opposite the
 * player's x, by 0.005 of it for the first layer down to 0.001 for the fifth. Init_BackGround must
 * run first to fill m_layer.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class background_script : MonoBehaviour
{
	private Transform[] m_layer;
	private int m_layercount = 5;

	void Start()
	{

	}

	void Update()
	{
		if (BaseGame.game_state == GAME_STATE.GAME)
		{
			for (int ii = 0; ii < m_layercount; ii++)
				m_layer [ii].position = new Vector3 ((bar_script.obj_player.position.x * (-((m_layercount - ii) * 0.001f))),
					m_layer [ii].position.y, m_layer [ii].position.z);
		}
	}

	public void Init_BackGround()
	{
		if (m_layer == null) 
		{
			m_layer = new Transform[m_layercount]; 
			for (int ii = 0; ii < m_layercount; ii++) {
				m_layer [ii] = GameObject.Find ("05_background_layer" + (ii + 1)).GetComponent<Transform> ();
			}
		}
	}

	public void Destroy_BackGround()
	{
		if (m_layer != null)
		{
			for (int ii = 0; ii < m_layercount; ii++)
				m_layer[ii] = null;

			m_layer = null;
		}
	}

}
