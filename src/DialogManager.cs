using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// The portrait scenes' modal dialog: a message with one submit button, or with Ok and Cancel.
/// The callback gets true for Ok or submit, false for Cancel.
/// </summary>
public class DialogManager : MonoBehaviour
{
	public GameObject dialogPanel;
	public Text messageLbl;
	public Button okButton;
	public Button cancelButton;
	public Button submitButton;

	protected string okLabel = "Ok";
	protected string cancelLabel = "Cancel";
	protected string submitLabel = "Ok";
	protected Action<bool> resultCallback;

	protected static DialogManager sInst = null;
	public static DialogManager Instance
	{
		get
		{
			return sInst;
		}
	}

	void Awake()
	{
		sInst = this;
		dialogPanel.SetActive(false);
	}

	void OnDestroy()
	{
		if (sInst == this)
		{
			sInst = null;
		}
	}

	/// <summary>
	/// The labels are read when the next dialog is shown.
	/// </summary>
	public void SetLabel(string ok, string cancel, string submit)
	{
		okLabel = ok;
		cancelLabel = cancel;
		submitLabel = submit;
	}

	public void ShowSubmitDialog(string message, Action<bool> result)
	{
		Show(message, result, false);
	}

	public void ShowSelectDialog(string message, Action<bool> result)
	{
		Show(message, result, true);
	}

	protected void Show(string message, Action<bool> result, bool select)
	{
		resultCallback = result;
		messageLbl.text = message;
		okButton.GetComponentsInChildren<Text>(true)[0].text = okLabel;
		cancelButton.GetComponentsInChildren<Text>(true)[0].text = cancelLabel;
		submitButton.GetComponentsInChildren<Text>(true)[0].text = submitLabel;

		okButton.gameObject.SetActive(select);
		cancelButton.gameObject.SetActive(select);
		submitButton.gameObject.SetActive(!select);
		dialogPanel.SetActive(true);
	}

	public void OnOk()
	{
		Close(true);
	}

	public void OnCancel()
	{
		Close(false);
	}

	public void OnSubmit()
	{
		Close(true);
	}

	protected void Close(bool answer)
	{
		dialogPanel.SetActive(false);
		// Cleared first, so a callback that shows another dialog keeps its own.
		Action<bool> result = resultCallback;
		resultCallback = null;
		if (result != null)
		{
			result(answer);
		}
	}
}
