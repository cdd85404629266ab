/*
 * Shows a language picker window whose rows fly in and out in a stagger. Init wires the toggles
 * once. Show lays the rows out, scales the window in and raises the rows. Picking a language drops
 * the rows and switches the language; after a timed Invoke, the window scales away and
 * deactivates. A blocker is shown while the rows move.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LanguagesViwe : AbstractUIView
{
	[SerializeField]private ToggleGroup _toggleGroup;
	[SerializeField]private RectTransform [] _itemsTransforms;
	[SerializeField]private RectTransform _content;
	[SerializeField]private RectTransform _windowTransform;
    [SerializeField] private GameObject _blocker;
	[SerializeField]private float _containerHeight = 100f;

	private int _animatedItemsCount = 8;

	private Toggle [] _toggles;

	private float _showTime = 0.5f;
	private float _hideTime = 0.5f;

    private bool _isInit = false;

    public override void Init(object[] args = null)
	{
        if(_isInit)
            return;
		_toggles = _toggleGroup.GetComponentsInChildren<Toggle>();

		for(int i = 0; i < _toggles.Length; ++i)
		{
            // The current language is matched by the toggle object's name, so toggle names must
            // equal the language values' text.
            if (_toggles[i].gameObject.name == Language.CurrentLanguage().ToString())
            {
                _toggles[i].isOn = true;
            }

			// Listeners are added after isOn is set, so marking the current toggle here does not
			// trigger a language switch.
			_toggles[i].onValueChanged.AddListener(OnToggleBtn);
		}

        _isInit = true;
	}

	public override void Show()
	{
		PlaceItems(_itemsTransforms);
		ShowWindow();

		AnimatedShowList(_itemsTransforms);

		gameObject.SetActive(true);
	}

	public override void Hide()
	{
		AnimatedHideList(_itemsTransforms);
	}
 
	public override void UpdateView()
	{
	}

	private void OnHiden()
	{
		HideWindow(() => 
		{
			gameObject.SetActive(false);
		});
	}

	private void PlaceItems(RectTransform [] items)
	{
		for(var i =0; i < items.Length; ++i)
		{
			// Rows stack downward one height apart: with a height of 100, the fourth row sits at y
			// -300.
			items[i].localPosition = Vector3.down * i * _containerHeight;
		}
	}

	private void OnToggleBtn(bool p)
	{
        // Toggle groups also report the toggle that turns off; only the one turning on acts.
        if (!p)
        {
            return;
        }

        for(var i = 0; i < _toggles.Length; ++i)
		{
			if(_toggles[i].isOn)
			{
				Hide();

				Language.SwitchLanguage(_toggles[i].name);
				break;
			}
		}
	}

	public void AnimatedShowList(RectTransform [] items)
	{
        _blocker.SetActive(true);

        float duration = 0.4f;
		float timePerItemDelay = 0.1f;

		int index = GetVisibleIndex();

		// The end index is inclusive and clamped: index 0 with 5 rows makes 8 < 5 fail, so rows 0
		// to 4 move.
		int itemsToAnimate = index + _animatedItemsCount < items.Length ? index + _animatedItemsCount : items.Length - 1;

		float dist = items[itemsToAnimate].anchoredPosition.y - 1 * _containerHeight ;
		int dl = 1;
		for(var i = index; i <= itemsToAnimate; ++i)
		{
			var item = items[i];
			var tempPos = item.transform.localPosition;

            item.DOKill();
            // Each row starts below the last row, one height lower per step, then rises to its
            // laid-out y with 0.1 s more delay than the previous row.
            var lpos = new Vector3(0, dist - (dl * _containerHeight), 0);
            item.anchoredPosition = lpos;

			if(i == itemsToAnimate)
            {
                    item.transform.DOLocalMoveY(tempPos.y, duration).SetDelay(timePerItemDelay * dl).OnComplete(() =>
                    {
                        _blocker.SetActive(false);
                    });
            }
            else
            {
                item.transform.DOLocalMoveY(tempPos.y, duration).SetDelay(timePerItemDelay * dl);
            }

			++dl;
		}
        

	}

    
	public void AnimatedHideList(RectTransform [] items)
	{
        _blocker.SetActive(true);

        float duration = 0.4f;
        float timePerItemDelay = 0.1f;

        int index = GetVisibleIndex();

        int itemsToAnimate = index + _animatedItemsCount < items.Length ? index + _animatedItemsCount : items.Length - 1;

        float dist = items[itemsToAnimate].anchoredPosition.y - 2 * _containerHeight;
        int dl = 1;
        for (var i = itemsToAnimate; i >= index; --i)
        {
            items[i].DOAnchorPosY(dist - (dl * _containerHeight), duration).SetEase(Ease.Linear).SetDelay(timePerItemDelay * (dl - 1));


            dl++;
        }

        if (gameObject.activeSelf)
        {
            // After the loop, dl is the row count plus one, so five rows schedule the window hide
            // at 0.6 s.
            Invoke("OnHiden", timePerItemDelay * (dl - 1) + 0.1f);
        }
             
    }

	private int GetVisibleIndex()
	{
		var pos = _content.anchoredPosition.y;
		// Integer division of the scroll offset gives the first visible row: an offset of 250 with
		// a height of 100 gives 2.
		int val = (int)(pos / _containerHeight);

		return val;
	}

	private void ShowWindow(Action callback = null)
	{
		_windowTransform.DOKill();

		_windowTransform.localScale = Vector3.zero;
        _windowTransform.DOScale(Vector3.one, _showTime).SetEase(Ease.OutBack).OnComplete(() =>
		{
			if(callback != null)
				callback();
		});
	}

	private void HideWindow(Action callback = null)
	{
		_windowTransform.DOKill();

        _windowTransform.DOScale(Vector3.zero, _hideTime).SetEase(Ease.InBack).OnComplete(() =>
		{
			if(callback != null)
				callback();
		});
	}

}
