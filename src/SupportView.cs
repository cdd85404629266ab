/*
 * Support form that checks the email and message, posts them with BestHTTP, and then shows a
 * confirmation or a no-connection dialog. A flag blocks repeated sends until the response arrives.
 * OnDisable clears the fields, hint labels and flag. Hide fades through a FaderRootController
 * found on the object or its children, or deactivates at once when none exists.
 */
using System;

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;

public class SupportView : AbstractUIView {

    [SerializeField]
    private InputField emailField;
    [SerializeField]
    private InputField messageField;
    [SerializeField]
    private Text wrongEmailText;
    [SerializeField]
    private Text wrongMessageText;
    [Space(10)]
    [SerializeField]
    private Image wrongEmailIcon;
    [SerializeField]
    private Text wrongEmailLabel;
    [SerializeField]
    private Text wrongMessageSizeLabel;
    [SerializeField]
    private EmailSendedView _emailSendedView;


    /// <summary>
    /// SendEmail sets this flag, and the response callback or OnDisable clears it; while it is set,
    /// OnSend ignores presses, so only one request is in flight.
    /// </summary>
    private bool _blockEmailSander = false;

    private Color alphaWhite = new Color(1f, 1f, 1f, 0f);
    private Color rigthEmailColor;

    private void Awake() {
        rigthEmailColor = emailField.textComponent.color;
    }

    private void OnDisable() {
        wrongEmailIcon.enabled = false;
        wrongEmailLabel.enabled = false;
        wrongMessageSizeLabel.enabled = false;

        emailField.text = string.Empty;
        messageField.text = string.Empty;

        _blockEmailSander = false;
    }

    public override void Init(params object[] p) { }

    public override void Show() {
        gameObject.SetActive(true);
    }

    public override void Hide() {
        Debug.Log("---- support Hide");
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


    public void OnSend() {
        // Stops any hint tweens still running from an earlier failed attempt, since both hint
        // sequences are targeted at this view.
        this.DOKill();

        if (_blockEmailSander) return;

        if (!emailField.text.IsEmail()) {
            ShowHintOnText(true);
            return;
        }

        // A message needs at least 10 characters; a 9-character message shows the message hint and
        // nothing is sent.
        if (messageField.text.Length < 10) {
            ShowHintOnText(false);
            return;
        }

        SendEmail();
    }

    private void ShowHintOnText(bool isEmail) {
        var _inputField = isEmail ? emailField : messageField;
        var _label = isEmail ? wrongEmailText : wrongMessageText;

        _label.DOKill();
        _label.transform.DOKill();

        // Moves the label onto its field and makes it fully transparent, so every hint starts from
        // the same place.
        _label.transform.position = _inputField.gameObject.transform.position;
        _label.color = alphaWhite;

        var durationPulsion = 0.5f;

        // The two sequences run in parallel. One fades the label to white and back over 0.5 s
        // each. The other moves it by (0.5, 0.5) and then (-0.5, 0.5), so it ends 1 unit straight
        // above the field.
        var seq = DOTween.Sequence().SetTarget(this);
        seq.Append(_label.DOColor(Color.white, durationPulsion));
        seq.Append(_label.DOColor(alphaWhite, durationPulsion));

        var moveOffset = 0.5f;

        var seq2 = DOTween.Sequence().SetTarget(this);
        seq2.Append(_label.transform.DOBlendableMoveBy(new Vector2(moveOffset, moveOffset), durationPulsion));
        seq2.Append(_label.transform.DOBlendableMoveBy(new Vector2(-moveOffset, moveOffset), durationPulsion));

        seq.Play();
        seq2.Play();

    }

    private void SendEmail() {
        _blockEmailSander = true;

        HTTPRequest httpRequest = new HTTPRequest(new Uri("https://support.example/technical_support/create"), HTTPMethods.Post, (request, response) => {
            // Success needs both a finished request and a success status; any other state shows
            // the no-internet dialog. The send flag is cleared in both cases.
            if (request.State == HTTPRequestStates.Finished && response.IsSuccess) {
                
                _emailSendedView.Show();
                emailField.text = string.Empty;
                messageField.text = string.Empty;

                Hide();
            } else {
                // The factory returns null while the dialog already exists.
                DialogFactory.CreateNotificationNoInternetConnection(base.transform.parent)?.Show();
            }

            _blockEmailSander = false;
        });

        httpRequest.AddField("email", emailField.text); // E-Mail address of the user, who filled the form.
        httpRequest.AddField("message", messageField.text); // Message sent by the user.
        httpRequest.AddField("application_id", Config.APP_ID.ToString()); // Id of the calling application.
        httpRequest.AddField("api_token", "YOUR_API_TOKEN"); // Token of the support service.

        httpRequest.ConnectTimeout = TimeSpan.FromSeconds(5);
        httpRequest.Send();
    }
}
