/*
 * A view that appears by activating its object. Hide first kills every running DOTween tween, then
 * fades out through a FaderRootController on itself or a child, or deactivates directly when none
 * is found.
 */
using DG.Tweening;
using UnityEngine;

public class ClearCacheView : AbstractUIView
{
	public ClearCacheView()
	{
	}

	public override void Hide()
	{
		DOTween.KillAll(false);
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
