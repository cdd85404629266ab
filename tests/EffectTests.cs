// The scripts inside the effects and the small scene components.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectTests : AppTest
{
    [Fact]
    public void InteractiveEffectPulsatesWhileIdleAndTapsWalkThroughItsActions()
    {
        Start();
        Play("Animals");
        Found(11);
        var effect = Handler(11).ObjectEffect;
        // After 0.3 s idle the effect pulsates; two samples 0.2 s apart must differ and stay
        // within 1 to 1.2.
        Wait(0.3f);
        Assert.True(effect.GetComponent<Pulsation>().enabled);
        Assert.True(Active("TapHint"));
        var scale = effect.transform.localScale.x;
        Wait(0.2f);
        Assert.NotEqual(scale, effect.transform.localScale.x);
        Assert.InRange(effect.transform.localScale.x, 1f, 1.2f);

        var animator = effect.GetComponent<Animator>();
        var audio = effect.GetComponent<AudioSource>();
        // Taps walk through actions 1, 2 and 3, then wrap back to 1, each with its sound and
        // trigger.
        foreach (var (clip, trigger) in new[] { ("action1", "Action1"), ("action2", "Action2"), ("action3", "Action3"), ("action1", "Action1") })
        {
            Do("tap Effect_Interactive(Clone)");
            Assert.Equal(clip, audio.LastPlayed.name);
            Assert.Equal(trigger, animator.FiredTriggers[animator.FiredTriggers.Count - 1]);
        }

        // While an action clip plays, pulsation and the hint stop, and a tap fires no trigger, so
        // the count stays at 4.
        animator.CurrentClip = "Action1";
        Wait(0.1f);
        Assert.False(effect.GetComponent<Pulsation>().enabled);
        Assert.False(Active("TapHint"));
        Do("tap Effect_Interactive(Clone)");
        Assert.Equal(4, animator.FiredTriggers.Count);
    }

    [Fact]
    public void TrainGameSwapsTrainsAndDrivesToTheTappedPoint()
    {
        Start();
        Play("Toys");
        Found(22);
        var effect = Handler(22).ObjectEffect.transform;
        var button = (RectTransform)Find("IntGameButton").transform;
        Assert.Same(effect, button.parent.parent);
        Get<AnimIntGameButtonHandler>("TrainAnim").HideIntButton();
        Wait(1f);
        // Hiding slides the button to 128 on x within a second; showing brings it back to 0.
        Assert.Equal(128f, button.anchoredPosition.x, 1);
        Get<AnimIntGameButtonHandler>("TrainAnim").ShowIntButton();
        Wait(1f);
        Assert.Equal(0f, button.anchoredPosition.x, 1);

        Do("click IntGameButton");
        Assert.True(Active("InteractiveTrain"));
        Assert.False(Active("TrainAnim"));
        var lead = Find("Train1").transform;
        var start = lead.position;
        Do("touch 700 1100 0 0");
        var target = Find("InteractiveTrain/Target").transform.position;
        Assert.NotEqual(start.x, target.x);
        Wait(10f);
        // The lead train must end within 5 + 50/30, about 6.67 units, of the target, and must have
        // stopped moving.
        Assert.True(Vector3.Distance(lead.position, target) < 5f + 50f / 30f);
        Assert.False((bool)Field(Get<TrainController>("InteractiveTrain"), "isMoving"));
        Wait(20f);
        Assert.Equal("train_horn", Get<AudioSource>("TrainSound").LastPlayed.name);

        Do("click IntGameButton");
        Assert.False(Active("InteractiveTrain"));
        Assert.True(Active("TrainAnim"));
        // Leaving the game puts the lead train back where it started.
        Assert.Equal(start, lead.position);
    }

    [Fact]
    public void OrbitRotatesAndScalesWithinItsLimits()
    {
        Start();
        Play("Toys");
        Found(21);
        var orbit = Handler(21).ObjectEffect.transform;
        var exceptions = new List<string>();
        // Exceptions logged during the tap would otherwise go unnoticed, since they are only
        // logged.
        Application.logMessageReceived += (message, stackTrace, type) => { if (type == LogType.Exception) exceptions.Add(message); };
        Do("tap Effect_Magnet(Clone)");
        Assert.Empty(exceptions);
        // Five drags of -60 leave z at 45 degrees, so rotation stops at its limit.
        for (int i = 0; i < 5; i++)
        {
            Do("touch 500 500 -60 0");
        }
        Assert.Equal(45f, orbit.localEulerAngles.z, 1);
        for (int i = 0; i < 10; i++)
        {
            // Ten outward pinches cap the scale at 2, and ten inward ones floor it at 1.
            Do("touch 400 900 -100 0 600 900 100 0");
        }
        Assert.Equal(2f, orbit.localScale.x, 3);
        for (int i = 0; i < 10; i++)
        {
            Do("touch 450 900 50 0 550 900 -50 0");
        }
        Assert.Equal(1f, orbit.localScale.x, 3);
    }

    [Fact]
    public void LoadingBarScrollsItsTexture()
    {
        Start();
        Play("Animals");
        Found(11);
        var material = Find("LoadingBar").GetComponent<Renderer>().material;
        float offset = material.mainTextureOffset.x;
        Wait(2f);
        // The offset grows by 1 in 2 s, checked to one decimal.
        Assert.Equal(offset + 1f, material.mainTextureOffset.x, 1);
    }

    [Fact]
    public void SmallComponentsPlayTheirSounds()
    {
        Start();
        Do("click Settings");
        // One Settings click plays sounds on both effect sources.
        Assert.Equal("Click", SoundManager.instance.efxSource.LastPlayed.name);
        Assert.Equal("Paper", SoundManager.instance.efxSourcehelper.LastPlayed.name);
    }

    [Fact]
    public void RefusedCameraShowsThePermissionPopup()
    {
        // Authorization must be refused before Start, as it is checked at start.
        Application.CameraAuthorized = false;
        Start();
        Assert.True(Active("CameraPermissionPopup"));
    }
}
