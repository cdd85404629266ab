// Downloading a collection's effects, and play mode driven by the AR camera's targets.
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

public class PlayTests : AppTest
{
    [Fact]
    public void DownloadSavesEachEffectAndActivatesPlay()
    {
        Start();
        Do("click Animals/PlayInactive");
        // Waiting for a percentage above 0% catches the download in progress, so the fill can be
        // checked.
        Until(() => Active("Animals/Downloading") && TextOf("Animals/Percent") != "0%");
        Assert.True(Get<Image>("Animals/Fill").fillAmount > 0f);
        Until(() => Active("Animals/PlayActive"));
        Assert.False(Active("Animals/Downloading"));
        Assert.True(File.Exists(Effect(1, 11, "/dataset0.xml")) && File.Exists(Effect(1, 11, "/dataset0.dat")));
        // The asset bundle file holds the effect's name.
        Assert.Equal("Effect_Interactive", File.ReadAllText(Effect(1, 11, "/assets/assets")));
        // A variant reuses its parent's bundle.
        Assert.True(File.Exists(Effect(1, 12, "/dataset0.xml")));
        Assert.False(Directory.Exists(Effect(1, 12, "/assets")));

        bool completed = false;
        // The collection is already downloaded, so the callback must run before DownloadAssets
        // returns; nothing waits here.
        AppController.Instance.DataLoader.DownloadAssets(AppController.Instance.AppModel.Collections[1], () => completed = true, null);
        Assert.True(completed);
    }

    [Fact]
    public void FailedDownloadShowsNoInternet()
    {
        Start();
        host.Server.Stop();
        Do("click Animals/PlayInactive");
        Until(() => Active("NoInternetView(Clone)"));
    }

    [Fact]
    public void PlayModeShowsTheTrackedEffectAndTheReviewOnce()
    {
        Start();
        Play("Animals");
        Assert.True(ObjectTracker().IsActive);
        Assert.True(TrackableBehaviour.Find("target_11") != null);
        Assert.True(TrackableBehaviour.Find("target_12") != null);

        Found(11);
        Assert.Equal("trackable_locked", Get<AudioSource>("TrackableLockedAudio").LastPlayed.name);
        Assert.True(Active("MarkerFound"));
        var effect = Handler(11).ObjectEffect;
        Assert.Same(Find("11").transform, effect.transform.parent);
        Assert.False(Active("Spinner"));

        Do("track target_11 NOT_FOUND");
        // A lost target hides the effect's renderers and colliders but keeps the effect.
        Assert.All(effect.GetComponentsInChildren<Renderer>(true), r => Assert.False(r.enabled));
        Assert.All(effect.GetComponentsInChildren<Collider>(true), c => Assert.False(c.enabled));
        Do("track target_11 TRACKED");
        Assert.All(effect.GetComponentsInChildren<Renderer>(true), r => Assert.True(r.enabled));

        Do("click PlayModeView/Back");
        Until(() => !Active("PlayModeView") && Active("AppReviewView(Clone)"));
        Assert.False(ObjectTracker().IsActive);
        // Leaving play mode stops the tracker and drops the trackables.
        Assert.True(AppController.Instance.VuforiaController.trackables == null);
        Do("click AppReviewView(Clone)/Yes");
        Assert.Contains("market://details?id=org.example.arapp", Application.OpenedUrls);
        // The stored flag is what keeps the review from being offered again below.
        Assert.Equal(1, PlayerPrefs.GetInt("reviewed"));
        Until(() => !Active("AppReviewView(Clone)"));

        Do("click Animals/PlayActive");
        Wait(0.1f);
        Do("click PlayModeView/Back");
        // Two seconds is enough time for the review to appear if it were going to.
        Wait(2);
        Assert.False(Active("AppReviewView(Clone)"));
    }

    [Fact]
    public void EffectIsRemovedAfterFiveSecondsNotFoundAndByAnotherTarget()
    {
        Start();
        Play("Animals");
        Found(11);
        Do("track target_11 NOT_FOUND");
        // The effect survives 4.5 s lost and is gone by 5.5 s, so removal happens at 5 s.
        Wait(4.5f);
        Assert.True(Handler(11).ObjectEffect != null);
        Wait(1f);
        Assert.True(Handler(11).ObjectEffect == null);

        Found(11);
        // Finding another target removes the previous target's effect.
        Found(12);
        Wait(0.1f);
        Assert.True(Handler(11).ObjectEffect == null);
        Assert.True(Handler(12).ObjectEffect.GetComponent<InteractiveActivator>() != null);
    }

    [Fact]
    public void MagnetEffectFollowsTheCameraWhenLost()
    {
        Start();
        Play("Toys");
        Found(21);
        var effect = Handler(21).ObjectEffect;
        Assert.True(Handler(21).useMagnetAndZoom);
        Do("track target_21 NOT_FOUND");
        // A magnet effect moves under the camera when lost and outlives the 5 s removal.
        Assert.Same(Find("ARCamera/Camera").transform, effect.transform.parent);
        Assert.True(TrackableEventHandler.magnetActive);
        Wait(6);
        Assert.True(Handler(21).ObjectEffect != null);
        Do("track target_21 TRACKED");
        // Once found again, the effect returns to its target at zero offset and the found marker
        // hides within 1.1 s.
        Wait(1.1f);
        Assert.False(Active("MarkerFound"));
        Assert.Same(Find("21").transform, effect.transform.parent);
        Assert.Equal(Vector3.zero, effect.transform.localPosition);
    }

    [Fact]
    public void FlashHintShowsAfterThirtySecondsAndDismissDelaysIt()
    {
        Start();
        Play("Animals");
        // The hint appears at 30 s: not at 29.5, but by 30.5.
        Wait(29.5f);
        Assert.False(Active("FlashHint"));
        Wait(1f);
        Assert.True(Active("FlashHint"));
        Do("click FlashHint/Dismiss");
        Assert.False(Active("FlashHint"));
        // Dismissing it brings it back after about 3 s: not at 2.5, but by 3.5.
        Wait(2.5f);
        Assert.False(Active("FlashHint"));
        Wait(1f);
        Assert.True(Active("FlashHint"));
    }

    static ObjectTracker ObjectTracker() => TrackerManager.Instance.GetTracker<ObjectTracker>();
}
