// The host's part: small builders that the scenes share, wiring objects as the Inspector would.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Build
{
	public static GameObject Obj(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent.transform, false);
		}
		return go;
	}

	public static T Add<T>(string name, GameObject parent = null) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	public static GameObject UiObj(string name, GameObject parent)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null)
		{
			go.transform.SetParent(parent.transform, false);
		}
		return go;
	}

	public static Canvas Canvas()
	{
		return UiObj("Canvas", null).AddComponent<Canvas>();
	}

	public static Text UiText(string name, GameObject parent, string text)
	{
		Text t = UiObj(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	public static Image UiImage(string name, GameObject parent)
	{
		return UiObj(name, parent).AddComponent<Image>();
	}

	/// <summary>A uGUI button: an Image, the Button hooked to onClick, and a child Text with its label.</summary>
	public static Button UiButton(string name, GameObject parent, string label, UnityAction onClick)
	{
		GameObject go = UiObj(name, parent);
		go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		UiText("Text", go, label);
		if (onClick != null)
		{
			button.onClick.AddListener(onClick);
		}
		return button;
	}

	/// <summary>The scene's ContentManager and MovieManager on one object, joined.</summary>
	public static MovieManager Managers(out ContentManager contentManager)
	{
		GameObject go = Obj("Managers");
		contentManager = go.AddComponent<ContentManager>();
		MovieManager movieManager = go.AddComponent<MovieManager>();
		movieManager.contentManager = contentManager;
		return movieManager;
	}

	/// <summary>The portrait scenes' modal dialog with its Ok, Cancel and submit buttons.</summary>
	public static DialogManager Dialog(GameObject canvas)
	{
		DialogManager dialog = UiObj("DialogManager", canvas).AddComponent<DialogManager>();
		GameObject panel = UiObj("DialogPanel", dialog.gameObject);
		dialog.dialogPanel = panel;
		dialog.messageLbl = UiText("Message", panel, "");
		dialog.okButton = UiButton("OkButton", panel, "Ok", dialog.OnOk);
		dialog.cancelButton = UiButton("CancelButton", panel, "Cancel", dialog.OnCancel);
		dialog.submitButton = UiButton("SubmitButton", panel, "Ok", dialog.OnSubmit);
		return dialog;
	}

	/// <summary>
	/// VRCamMgr with its Cardboard rig prefab: CardboardMain (Cardboard) > Head (CardboardHead) >
	/// Main Camera (Camera, VRScreenFade) > Main Camera Right (the attach point); a blank quad for the corner markers.
	/// </summary>
	public static VRCamMgr VRRig()
	{
		GameObject rig = Engine.Prefab(() =>
		{
			GameObject root = Obj("CardboardMain");
			root.AddComponent<Cardboard>();
			GameObject head = Obj("Head", root);
			head.AddComponent<CardboardHead>();
			GameObject cam = Obj("Main Camera", head);
			cam.AddComponent<Camera>();
			cam.AddComponent<VRScreenFade>();
			Obj("Main Camera Right", cam);
			return root;
		});
		VRCamMgr mgr = Add<VRCamMgr>("VRCamMgr");
		mgr.cardboardVRController = rig;
		mgr.edgeObject = Engine.Prefab(() => Quad("EdgeObject", null));
		return mgr;
	}

	static GameObject Primitive(PrimitiveType type, string name, GameObject parent)
	{
		GameObject go = GameObject.CreatePrimitive(type);
		go.name = name;
		if (parent != null)
		{
			go.transform.SetParent(parent.transform, false);
		}
		return go;
	}

	/// <summary>A world-space quad with its own material (a card, a screen, a fade cover).</summary>
	public static GameObject Quad(string name, GameObject parent)
	{
		return Primitive(PrimitiveType.Quad, name, parent);
	}

	/// <summary>A 360 movie screen: a sphere turned inside out and mirrored.</summary>
	public static GameObject Screen360(string name, GameObject parent)
	{
		GameObject go = Primitive(PrimitiveType.Sphere, name, parent);
		go.transform.localScale = new Vector3(20, 20, 20);
		go.AddComponent<ReverseNormals>();
		go.AddComponent<SphereMirror>();
		return go;
	}

	/// <summary>Where a gaze button sits: an object with the collider the gaze ray is tested against.</summary>
	static GameObject GazeTarget(string name, GameObject parent, Vector3 localPosition)
	{
		GameObject go = Obj(name, parent);
		go.transform.localPosition = localPosition;
		go.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.2f, 0.05f);
		return go;
	}

	/// <summary>A gaze button: a collider to look at, a title, a fill indicator and a background.</summary>
	public static GazeButton GazeBtn(string name, GameObject parent, Vector3 localPosition, EventDelegate.Callback onClick)
	{
		GameObject go = GazeTarget(name, parent, localPosition);
		GazeButton button = go.AddComponent<GazeButton>();
		button.titleLbl = Add<UILabel>("Title", go);
		button.titleLbl.text = name;
		button.titleLbl.fontSize = 40;
		button.gazeIndicator = Obj("GazeIndicator", go);
		button.bkgndImg = Add<UISprite>("Background", go);
		button.onClick = new EventDelegate(onClick);
		return button;
	}

	/// <summary>An animated gaze button: a sprite animation and the four sliding indicators.</summary>
	public static GazeAnimButton GazeAnimBtn(string name, GameObject parent, Vector3 localPosition, EventDelegate.Callback onClick)
	{
		GameObject go = GazeTarget(name, parent, localPosition);
		GazeAnimButton button = go.AddComponent<GazeAnimButton>();
		UISpriteAnimationPlus anim = go.GetComponent<UISpriteAnimationPlus>();
		anim.prefix = name.Replace(" ", "") + "_";
		anim.numFrames = 30;
		anim.loop = false;
		Add<UILabel>("Title", go).text = name;
		button.gazeMainLg = Obj("GazeMainLg", go);
		button.gazeMainSm = Obj("GazeMainSm", go);
		button.gazeSubLg = Add<UIWidget>("GazeSubLg", go).gameObject;
		button.gazeSubSm = Obj("GazeSubSm", go);
		button.onClick = new EventDelegate(onClick);
		return button;
	}

	public static Reticle Reticle(GameObject parent)
	{
		GameObject go = Obj("Reticle", parent);
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material();
		Reticle reticle = go.AddComponent<Reticle>();
		reticle.normalTex = new Texture2D(4, 4);
		reticle.rolloverTex = new Texture2D(4, 4);
		return reticle;
	}
}
