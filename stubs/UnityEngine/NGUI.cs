// Stand-in for NGUI (the UI package): widgets keep their colour, sprite name, text, material and
// slider value; UIButtonMessage sends its function on a tap (Click()); tweens move their value over
// their duration and then send callWhenFinished to eventReceiver. Nothing is drawn.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] Color mColor = Color.white;
	public Color color { get { return mColor; } set { mColor = value; } }
}

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName = "";
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	public string text { get { return mText; } set { mText = value; } }
}

public class UITexture : UIWidget
{
	[SerializeField] Material mMaterial;
	public Material material { get { return mMaterial; } set { mMaterial = value; } }
}

public class UISlider : MonoBehaviour
{
	[SerializeField] float rawValue = 1;
	public float sliderValue { get { return rawValue; } set { rawValue = Mathf.Clamp01(value); } }
}

public class UIButton : MonoBehaviour { }

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	// For the host and tests: a tap on the object, which NGUI passes on as an OnClick message.
	public void Click()
	{
		if (gameObject.activeInHierarchy) gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject receiver = target != null ? target : gameObject;
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

// Nothing is dragged here, so the panel never leaves its start position.
public class UIDraggablePanel : MonoBehaviour
{
	public void ResetPosition() { }
}

// Like NGUI's tweens, these run on real time (they ignore Time.timeScale). Every method eases
// linearly here.
public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float duration = 1;
	public GameObject eventReceiver;
	public string callWhenFinished;

	[NonSerialized] float mFactor;

	void Update()
	{
		mFactor += duration > 0 ? Time.unscaledDeltaTime / duration : 1;
		if (style == Style.Once && mFactor >= 1)
		{
			OnUpdate(1);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			enabled = false;
			return;
		}
		float f = style == Style.PingPong ? mFactor % 2 : mFactor % 1;
		OnUpdate(f > 1 ? 2 - f : f);
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void OnUpdate(float factor)
	{
		transform.localPosition = from * (1 - factor) + to * factor;
	}
}
