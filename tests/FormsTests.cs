// The support form, the gift form behind a rewarded ad, push registration and error reports.
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class FormsTests : AppTest
{
    [Fact]
    public void SupportFormChecksItsFieldsThenPostsAndCloses()
    {
        Start();
        Do("click Settings");
        Do("click SettingsView/Support");
        Do("type SupportView/Email not-an-address");
        Do("click SupportView/Send");
        // The hint fades in, so its alpha is checked after 0.3 s.
        Wait(0.3f);
        Assert.True(Get<Text>("WrongEmailText").color.a > 0f);

        Do("type SupportView/Email ann@example.org");
        Do("type SupportView/Message too short");
        Do("click SupportView/Send");
        Wait(0.3f);
        Assert.True(Get<Text>("WrongMessageText").color.a > 0f);
        // Nothing is posted while either field fails its check.
        Assert.Null(FormSent("/technical_support/create"));

        Do("type SupportView/Message The effects do not load on my phone.");
        Do("click SupportView/Send");
        Until(() => FormSent("/technical_support/create") != null);
        var fields = FormSent("/technical_support/create").Fields;
        Assert.Equal("ann@example.org", fields["email"]);
        Assert.Equal("The effects do not load on my phone.", fields["message"]);
        // Every form carries the application id 5 and the API token.
        Assert.Equal("5", fields["application_id"]);
        Assert.Equal("YOUR_API_TOKEN", fields["api_token"]);
        Until(() => Active("EmailSendedView") && !Active("SupportView"));
        // A successful send clears the form.
        Assert.Equal("", Get<InputField>("SupportView/Email").text);
    }

    [Fact]
    public void FailedSupportRequestShowsNoInternetAndKeepsTheForm()
    {
        Start();
        // With the host's server stopped, every request fails.
        host.Server.Stop();
        Do("click Settings");
        Do("click SettingsView/Support");
        Do("type SupportView/Email ann@example.org");
        Do("type SupportView/Message The effects do not load on my phone.");
        Do("click SupportView/Send");
        Until(() => Active("NoInternetView(Clone)"));
        Assert.False(Active("EmailSendedView"));
        // A failed send keeps what the user typed.
        Assert.Equal("ann@example.org", Get<InputField>("SupportView/Email").text);
    }

    [Fact]
    public void GiftFormShowsARewardedAdThenPosts()
    {
        Start();
        Do("click Gift");
        Do("type GiftView/Email bad@");
        Do("click GiftView/Send");
        Wait(0.3f);
        Assert.True(Get<Text>("ErrorHint").color.a > 0f);

        Do("type GiftView/Email bob@example.org");
        Do("click GiftView/Send");
        Until(() => FormSent("/api/v1/send_email/create") != null);
        var fields = FormSent("/api/v1/send_email/create").Fields;
        Assert.Equal("bob@example.org", fields["email"]);
        Assert.Equal("5", fields["application_id"]);
        Assert.Equal("EN", fields["lang"]);
        Assert.Equal("YOUR_API_TOKEN", fields["api_token"]);
        Until(() => Active("EmailSendedView") && !Active("GiftView"));
    }

    [Fact]
    public void SkippedAdSendsNothing()
    {
        Start();
        // A skipped ad must send nothing and leave the gift form open.
        Advertisement.NextResult = ShowResult.Skipped;
        Do("click Gift");
        Do("type GiftView/Email bob@example.org");
        Do("click GiftView/Send");
        Wait(1f);
        Assert.Null(FormSent("/api/v1/send_email/create"));
        Assert.True(Active("GiftView"));
    }

    [Fact]
    public void FailedGiftRequestShowsNoInternetAndASecondFailureToo()
    {
        Start();
        host.Server.Stop();
        Do("click Gift");
        Do("type GiftView/Email bob@example.org");
        var gift = Get<GiftView>("GiftView");
        for (int i = 0; i < 2; i++)
        {
            Do("click GiftView/Send");
            // Sending twice shows that _blockEmailSander is released after a failure; otherwise
            // the second send would be ignored.
            Until(() => !(bool)Field(gift, "_blockEmailSander") && Active("NoInternetView(Clone)"));
            Wait(0.5f);
        }
        Assert.False((bool)Field(gift, "_blockEmailSander"));
        Assert.True(Active("GiftView"));
    }

    [Fact]
    public void PushTokenIsPostedAtStart()
    {
        Start();
        Until(() => FormSent("/api/v1/devices/create") != null);
        var fields = FormSent("/api/v1/devices/create").Fields;
        Assert.StartsWith("standin-", fields["device[token]"]);
        Assert.Equal("android", fields["device[device_type]"]);
        Assert.Equal("5", fields["device[application_id]"]);
        Assert.Equal("EN", fields["device[lang]"]);
        Assert.Equal("YOUR_API_TOKEN", fields["api_token"]);
    }

    [Fact]
    public void ErrorsAreReported()
    {
        Start();
        Debug.LogError("The effect could not be placed");
        Until(() => FormSent("/errors") != null);
        var fields = FormSent("/errors").Fields;
        // The logged text arrives with a prefix, and the log type becomes error_type.
        Assert.Equal("Live Photo: The effect could not be placed", fields["error[message]"]);
        Assert.Equal("Error", fields["error[error_type]"]);
        Assert.Equal("5", fields["error[app_id]"]);
        Assert.True(fields.ContainsKey("error[stack_trace]"));
    }
}
