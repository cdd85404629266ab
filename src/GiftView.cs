/*
 * A form that sends the entered email address to a remote endpoint once a rewarded ad completes.
 * OnSend validates the address and animates a hint when it is invalid; otherwise it asks the ad
 * service to run SendEmail as the reward. _blockEmailSander stays set from the send until the
 * response arrives or the view hides, so repeated taps during a request send nothing.
 */
using BestHTTP;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GiftView : AbstractUIView
{
	[SerializeField]
	private InputField emailField;

	[SerializeField]
	private EmailSendedView emailSendedView;

	[SerializeField]
	private Text errorHintText;

	private bool _blockEmailSander;

	/// <summary>
	/// Fully transparent white, the hint's start and end colour.
	/// </summary>
	private Color alphaWhite = new Color(1f, 1f, 1f, 0f);

	public GiftView()
	{
	}

	private void Awake()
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

	public override void Init(object[] p = null)
	{
	}

	private void OnHided()
	{
		base.gameObject.SetActive(false);
		this._blockEmailSander = false;
	}

	public void OnSend()
	{
		if (this._blockEmailSander)
		{
			return;
		}
		if (!this.emailField.text.IsEmail())
		{
			this.ShowHintOnText();
			return;
		}
		AppController.Instance.AdService.ShowRewardedAd(() => this.SendEmail());
	}

	private void SendEmail()
	{
		this._blockEmailSander = true;
		// On failure a no-connection notice is shown. On success the confirmation view opens, the
		// field is cleared and this view hides. Both paths release the send lock.
		HTTPRequest emailRequest = new HTTPRequest(new Uri("https://admin.example/api/v1/send_email/create"), HTTPMethods.Post, (HTTPRequest request, HTTPResponse response) => {
			if (request.State != HTTPRequestStates.Finished || !response.IsSuccess)
			{
				// The factory returns null while the dialog already exists.
				DialogFactory.CreateNotificationNoInternetConnection(base.transform.parent)?.Show();
			}
			else
			{
				this.emailSendedView.Show();
				this.emailField.text = string.Empty;
				this.Hide();
			}
			this._blockEmailSander = false;
		});
		emailRequest.AddField("email", this.emailField.text);
		emailRequest.AddField("application_id", Config.APP_ID.ToString());
		// The current language's name is sent in upper case.
		emailRequest.AddField("lang", Language.CurrentLanguage().ToString().ToUpper());
		emailRequest.AddField("api_token", "YOUR_API_TOKEN");
		// A connection that takes longer than one second ends in the failure branch.
		emailRequest.ConnectTimeout = TimeSpan.FromSeconds(1);
		emailRequest.Send();
	}

	private void ShowHintOnText()
	{
		// Kills the earlier hint sequences, which target this view, and any tweens on the text, so
		// a new hint restarts from the field's position.
		this.DOKill(false);
		this.errorHintText.DOKill(false);
		this.errorHintText.transform.DOKill(false);
		this.errorHintText.transform.position = this.emailField.gameObject.transform.position;
		this.errorHintText.color = this.alphaWhite;
		// Fades the hint in and out over 1 s. Meanwhile it drifts 0.5 up-right, then 0.5 up-left,
		// ending 1 unit straight above the field.
		DOTween.Sequence().SetTarget(this).Append(this.errorHintText.DOColor(Color.white, 0.5f)).Append(this.errorHintText.DOColor(this.alphaWhite, 0.5f)).Play();
		float moveOffset = 0.5f;
		DOTween.Sequence().SetTarget(this).Append(this.errorHintText.transform.DOBlendableMoveBy(new Vector2(moveOffset, moveOffset), 0.5f, false)).Append(this.errorHintText.transform.DOBlendableMoveBy(new Vector2(-moveOffset, moveOffset), 0.5f, false)).Play();
	}

	public override void Show()
	{
		base.gameObject.SetActive(true);
	}

	public override void UpdateView()
	{
	}
}
