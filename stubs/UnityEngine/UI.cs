// Stand-in for Unity's uGUI (UnityEngine.UI: Graphic, Image, Text, Button, Canvas) and UnityEvent: state only, nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		/// <summary>Like Unity, a listener that throws is logged and the others still run.</summary>
		public void Invoke()
		{
			foreach (UnityAction a in listeners.ToArray())
			{
				try
				{
					a();
				}
				catch (System.Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public float scaleFactor = 1f;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		[SerializeField] Color tint = Color.white;
		public Color color { get { return tint; } set { tint = value; } }
	}

	public class Image : Graphic
	{
		[SerializeField] Sprite image;
		public Sprite sprite { get { return image; } set { image = value; } }
	}

	public class Text : Graphic
	{
		[SerializeField] string content = "";
		public string text { get { return content; } set { content = value; } }
	}

	/// <summary>A press reaches onClick only while the button is enabled, interactable and on screen.</summary>
	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : UnityEvent { }

		readonly ButtonClickedEvent clicked = new ButtonClickedEvent();
		public bool interactable = true;
		public ButtonClickedEvent onClick { get { return clicked; } }

		public bool Press()
		{
			if (!enabled || !interactable || !gameObject.activeInHierarchy) return false;
			clicked.Invoke();
			return true;
		}
	}
}
