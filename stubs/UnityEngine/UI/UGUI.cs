// Stand-in for UnityEngine.UI (uGUI; Unity is not available here): the graphics keep what the game sets (text, colour,
// sprite), Text estimates its width, sliders and scrollbars clamp their value, Button and InputField raise their events.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour, IClonedByEngine
	{
		public virtual Color color { get; set; } = Color.white;
		void IClonedByEngine.OnCloned(object pCopy, Dictionary<object, object> pMap) { StandInCopy.Fields(this, pCopy, pMap); }
	}
	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		string mText = "";
		public virtual string text { get { return mText; } set { mText = value ?? ""; } }
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		// No font metrics here: a plausible estimate, full width for CJK and Hangul, a bit over half for the rest.
		public virtual float preferredWidth
		{
			get
			{
				float lWidest = 0f;
				foreach (string lLine in mText.Split('\n')) lWidest = Mathf.Max(lWidest, _LineWidth(lLine));
				return lWidest;
			}
		}
		internal float preferredHeight
		{
			get
			{
				float lWidth = ((RectTransform)transform).rect.width, lLines = 0f;
				foreach (string lLine in mText.Split('\n')) lLines += lWidth > 0f ? Mathf.Max(1f, Mathf.Ceil(_LineWidth(lLine) / lWidth)) : 1f;
				return lLines * fontSize * 1.15f;
			}
		}
		float _LineWidth(string pLine)
		{
			float lWidth = 0f;
			foreach (char lChar in pLine) lWidth += lChar >= '\u1100' ? fontSize : fontSize * 0.55f;
			return lWidth;
		}
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}

	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public static ColorBlock defaultColorBlock { get { return new ColorBlock { normalColor = Color.white }; } }
	}

	public class Selectable : UIBehaviour, IClonedByEngine
	{
		public bool interactable { get; set; } = true;
		public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
		public virtual void Select() { }
		void IClonedByEngine.OnCloned(object pCopy, Dictionary<object, object> pMap) { StandInCopy.Fields(this, pCopy, pMap); }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && interactable) onClick.Invoke();
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		float mValue;
		public float minValue { get; set; } = 0f;
		public float maxValue { get; set; } = 1f;
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float value
		{
			get { return mValue; }
			set
			{
				float lValue = Mathf.Clamp(value, minValue, maxValue);
				if (lValue == mValue) return;
				mValue = lValue;
				onValueChanged.Invoke(lValue);
			}
		}
	}

	public class Scrollbar : Selectable
	{
		float mValue, mSize = 0.2f;
		public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
		public float size { get { return mSize; } set { mSize = Mathf.Clamp01(value); } }
	}

	public class ScrollRect : UIBehaviour, IClonedByEngine
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }
		[SerializeField] Scrollbar m_VerticalScrollbar;
		public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { m_VerticalScrollbar = value; } }
		public MovementType movementType { get; set; } = MovementType.Elastic;
		public Vector2 velocity { get; set; }
		public void StopMovement() { velocity = Vector2.zero; }
		void IClonedByEngine.OnCloned(object pCopy, Dictionary<object, object> pMap) { StandInCopy.Fields(this, pCopy, pMap); }
	}

	// Typing ends when the host submits (Host.Type sends OnSubmit): onEndEdit gets the text, as on a device's "done".
	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string> { }
		string mText = "";
		public string text { get { return mText; } set { mText = value ?? ""; } }
		public bool isFocused { get; private set; }
		public bool wasCanceled { get; private set; }
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		public void ActivateInputField() { isFocused = true; wasCanceled = false; }
		public override void Select() { ActivateInputField(); }
		public virtual void OnSubmit(BaseEventData eventData)
		{
			isFocused = false;
			onEndEdit.Invoke(mText);
		}
	}

	public class CanvasScaler : UIBehaviour
	{
		public float matchWidthOrHeight { get; set; }
	}

	// Sizes the object's height to its Text, as a vertical fit to the preferred size does.
	public class ContentSizeFitter : UIBehaviour
	{
		public virtual void SetLayoutVertical()
		{
			Text lText = GetComponent<Text>();
			if (lText != null && transform is RectTransform lRect) lRect.sizeDelta = new Vector2(lRect.sizeDelta.x, lText.preferredHeight);
		}
	}

	public class Shadow : UIBehaviour, IClonedByEngine
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
		public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
		void IClonedByEngine.OnCloned(object pCopy, Dictionary<object, object> pMap) { StandInCopy.Fields(this, pCopy, pMap); }
	}
	public class Outline : Shadow { }
}
