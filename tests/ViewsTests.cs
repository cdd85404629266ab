// The update button, the info pages, the back key, the present view and other apps.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ViewsTests : AppTest
{
    [Fact]
    public void UpdateOpensTheStorePage()
    {
        Start();
        // Dinosaurs is the collection that shows Update, and clicking it must open the app's store
        // page through a market: link.
        Do("click Dinosaurs/Update");
        Assert.Contains("market://details?id=org.example.arapp", Application.OpenedUrls);
    }

    [Fact]
    public void InfoPagesFollowSwipesAndShowTheVersion()
    {
        Start();
        Do("click Info");
        // The version text has two lines: the app version, then the device name.
        Assert.Equal("version: 1.0\ndevice: Stand-in device", TextOf("Version"));
        // A swipe of -200 moves to the next page, which selects the second dot and plays the
        // "Paper" effect; two more swipes leave the third dot on, so paging goes no further, and a
        // swipe of +200 goes back one page.
        Do("swipe SwipeArea -200");
        Assert.True(Get<Toggle>("Dot2").isOn);
        Assert.False(Get<Toggle>("Dot1").isOn);
        Assert.Equal("Paper", SoundManager.instance.efxSource.LastPlayed.name);
        Do("swipe SwipeArea -200");
        Do("swipe SwipeArea -200");
        Assert.True(Get<Toggle>("Dot3").isOn);
        Do("swipe SwipeArea 200");
        Assert.True(Get<Toggle>("Dot2").isOn);
        Wait(1f);
        // Once the animation has settled, the container must sit one page width to the left, which
        // is the second page, compared at zero decimal places.
        Assert.Equal(-Get<RectTransform>("InfoView/Container").rect.width, Find("InfoView/Container").transform.localPosition.x, 0);
    }

    [Fact]
    public void BackKeyQuitsFromTheListAndOtherwiseClosesTheLastPanel()
    {
        Start();
        Do("click Settings");
        Wait(2f);
        Do("click SettingsView/Support");
        // Escape closes only the topmost panel, here support, and leaves settings open; the second
        // Escape closes settings without quitting, and only from the list does Escape request a
        // quit.
        Do("key Escape");
        Assert.False(Active("SupportView"));
        Assert.True(Active("SettingsView"));
        Do("key Escape");
        Wait(1.5f);
        Assert.False(Active("SettingsView"));
        Assert.False(Application.QuitRequested);
        Do("key Escape");
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void PresentShowsOtherAppsWhoseButtonsOpenTheirLinks()
    {
        Start();
        Do("click Present");
        Assert.True(Active("OtherAppsView"));
        Assert.True(AppController.Instance.IsOtherWindowsOpened());
        // Buttons 2 and 4 are clicked, and exactly their two links must be opened, in the order of
        // the clicks.
        Do("click OtherAppsView/2");
        Do("click OtherAppsView/4");
        Assert.Equal(new[] { "https://play.google.com/store/apps/details?id=com.examplestudio.app3",
            "https://play.google.com/store/apps/developer?id=Example+Studio" }, Application.OpenedUrls);
    }
}
