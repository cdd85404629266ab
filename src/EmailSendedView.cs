/*
 * A confirmation view that appears by activating its object. It hides by fading out through a
 * FaderRootController on itself or a child, or deactivates at once when there is none.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EmailSendedView : AbstractUIView
{
	public GameObject panel;

	public EmailSendedView()
	{
	}

	public override void Hide()
	{
		FaderRootController faderRootController = base.GetComponent<FaderRootController>();
		if (faderRootController == null)
		{
			faderRootController = base.GetComponentInChildren<FaderRootController>();
		}
		if (faderRootController == null)
		{
			this.OnHided();
			return;
		}
		faderRootController.Hide(this.OnHided);
	}

	public override void Init(object[] p)
	{
	}

	private void OnHided()
	{
		base.gameObject.SetActive(false);
	}

	public override void Show()
	{
		base.gameObject.SetActive(true);
	}

	public override void UpdateView()
	{
	}
}
