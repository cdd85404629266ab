/*
 * Error popup that shows a localized message, runs a caller-supplied action when OK is pressed,
 * and then hides through the fader if one exists.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class VufroriaErrorsView : AbstractUIView {

    public GameObject panel;
    [SerializeField]
    private LocalizeUIText _localize;

    private Action _callBack;

    public override void Init(params object[] p) {

        // Expects p[0] to be an Action, which may be null, and p[1] to be the localization key
        // string. A wrong order or type makes these casts throw.
        _callBack = (Action)p[0];
        _localize.localizeKey = (string)p[1];
        _localize.Localize();
    }

    public override void Show() {
        // The popup starts at 70% scale and grows to full size over 0.2 seconds.
        panel.transform.localScale = Vector3.one * 0.7f;
        panel.transform.DOScale(Vector3.one, 0.2f);
        gameObject.SetActive(true);
    }

    public override void Hide() {
        FaderRootController faderRootController = GetComponent<FaderRootController>();
        if (faderRootController == null)
            faderRootController = GetComponentInChildren<FaderRootController>();

        if (faderRootController == null) {
            OnHided();
            return;
        }

        faderRootController.Hide(OnHided);
    }

    private void OnHided() { gameObject.SetActive(false); }
    public override void UpdateView() { }

    public void OnOk() {
        _callBack?.Invoke();
        Hide();
    }
}
