// Stand-in for 2D Toolkit (tk2d): sprites, clipped sprites, animated sprites and their clip
// libraries, text meshes and buttons. Nothing is drawn: sprites keep their sprite id and colour,
// text meshes their text, animated sprites the clip played. A clip plays at its fps in game time:
// each frame that carries an event raises the event delegate as playback reaches it (each time
// round for a looping clip), and a non-looping clip completes after its length (frames / fps, at
// least one frame later).
// A tap on a button is Click().
using System;
using System.Collections.Generic;
using UnityEngine;

// The sprite art is not part of this project, so a collection takes sprite names as they are asked
// for: each new name gets the next id.
public class tk2dSpriteCollectionData : UnityEngine.Object
{
	public List<string> spriteNames = new List<string>();

	public int GetSpriteIdByName(string name)
	{
		int id = spriteNames.IndexOf(name);
		if (id >= 0) return id;
		spriteNames.Add(name);
		return spriteNames.Count - 1;
	}
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData collection;
	[SerializeField] int _spriteId;
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;

	public int spriteId { get { return _spriteId; } set { _spriteId = value; } }
	public Color color { get { return _color; } set { _color = value; } }
	public Vector3 scale { get { return _scale; } set { _scale = value; } }

	// For the host and tests: the name of the sprite shown.
	public string CurrentSpriteName
	{
		get { return collection != null && _spriteId >= 0 && _spriteId < collection.spriteNames.Count ? collection.spriteNames[_spriteId] : null; }
	}

	public int GetSpriteIdByName(string name)
	{
		if (collection == null) collection = new tk2dSpriteCollectionData();
		return collection.GetSpriteIdByName(name);
	}

	public void SwitchCollectionAndSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		collection = newCollection;
		_spriteId = newSpriteId;
	}

	public void FlipX() { _scale.x = -_scale.x; }
	public void FlipY() { _scale.y = -_scale.y; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dClippedSprite : tk2dBaseSprite
{
	[SerializeField] Rect _clipRect = new Rect(0, 0, 1, 1);
	public Rect ClipRect { get { return _clipRect; } set { _clipRect = value; } }
}

public class tk2dSpriteAnimationFrame
{
	public string eventInfo = "";
}

public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, Once, PingPong }

	public string name = "";
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30;
	public WrapMode wrapMode = WrapMode.Loop;
}

public class tk2dSpriteAnimation : UnityEngine.Object
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	internal int GetClipIdByName(string name)
	{
		for (int i = 0; i < clips.Length; i++)
			if (clips[i] != null && clips[i].name == name) return i;
		return -1;
	}
}

public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);
	public delegate void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum);

	public tk2dSpriteAnimation anim;
	public int clipId;
	public AnimationCompleteDelegate animationCompleteDelegate;
	public AnimationEventDelegate animationEventDelegate;

	[NonSerialized] bool playing;
	[NonSerialized] float clipTime;
	[NonSerialized] int playFrame;
	// The next frame whose event is due, counted from the clip's start across its loops, and the
	// number of plays, so that an event that plays or stops the clip ends the frames still due.
	[NonSerialized] int eventFrame;
	[NonSerialized] int plays;

	public tk2dSpriteAnimationClip CurrentClip
	{
		get { return anim != null && clipId >= 0 && clipId < anim.clips.Length ? anim.clips[clipId] : null; }
	}

	public void Play() { Play(clipId); }

	public void Play(string name)
	{
		int id = anim != null ? anim.GetClipIdByName(name) : -1;
		if (id < 0) Debug.LogError("Unable to find clip named '" + name + "' in " + gameObject.name);
		Play(id);
	}

	void Play(int id)
	{
		clipId = id;
		playing = CurrentClip != null;
		clipTime = 0;
		playFrame = Time.frameCount;
		eventFrame = 0;
		plays++;
	}

	public void Stop() { playing = false; }

	public bool IsPlaying(string name)
	{
		return playing && CurrentClip != null && CurrentClip.name == name;
	}

	void Update()
	{
		if (!playing) return;
		tk2dSpriteAnimationClip clip = CurrentClip;
		if (clip == null || clip.frames.Length == 0) return;
		bool once = clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once;
		clipTime += Time.deltaTime;
		int reached = (int)(clipTime * clip.fps);
		if (once) reached = Math.Min(reached, clip.frames.Length - 1);
		for (int play = plays; eventFrame <= reached; eventFrame++)
		{
			int frameNum = eventFrame % clip.frames.Length;
			tk2dSpriteAnimationFrame frame = clip.frames[frameNum];
			if (animationEventDelegate != null && !string.IsNullOrEmpty(frame.eventInfo)) animationEventDelegate(this, clip, frame, frameNum);
			if (!playing || plays != play) return;
		}
		if (once && Time.frameCount > playFrame && clipTime >= clip.frames.Length / clip.fps)
		{
			playing = false;
			if (animationCompleteDelegate != null) animationCompleteDelegate(this, clipId);
		}
	}
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] string _text = "";
	[SerializeField] Color _color = Color.white;

	public string text { get { return _text; } set { _text = value; } }
	public Color color { get { return _color; } set { _color = value; } }

	// There is no mesh to rebuild: the text is kept as it was set.
	public void Commit() { }
}

public class tk2dButton : MonoBehaviour
{
	public GameObject targetObject;
	public string messageName = "";
	public string buttonDownSprite = "";
	public string buttonUpSprite = "";
	public string buttonPressedSprite = "";

	[NonSerialized] int buttonUpSpriteId = -1;
	[NonSerialized] tk2dBaseSprite sprite;

	void Start() { UpdateSpriteIds(); }

	public void UpdateSpriteIds()
	{
		sprite = GetComponent<tk2dBaseSprite>();
		buttonUpSpriteId = sprite != null && buttonUpSprite.Length > 0 ? sprite.GetSpriteIdByName(buttonUpSprite) : -1;
	}

	// For the host and tests: a tap on the button. Like the real button it does nothing while the
	// button is disabled or its object inactive; it sends messageName to targetObject and then
	// shows the button's up sprite again.
	public void Click()
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		if (targetObject != null) targetObject.SendMessage(messageName);
		if (sprite != null && buttonUpSpriteId >= 0) sprite.spriteId = buttonUpSpriteId;
	}
}
