// The play-mode controls: flash, camera switch, photo, video recording, mirror, restart effect.
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

public class ControlsTests : AppTest
{
    [Fact]
    public void ControlsDriveTheCameraCaptureAndVideoBackground()
    {
        Start();
        Play("Animals");
        Found(11);

        Do("click Flash");
        Assert.True(CameraDevice.Instance.TorchOn);
        // The torch switches at once, but the sprite is read only after half a second, so a
        // delayed swap still passes.
        Wait(0.5f);
        Assert.Equal("flash_on", Get<Image>("Flash").sprite.name);
        Do("click Flash");
        Assert.False(CameraDevice.Instance.TorchOn);

        Do("click PlayModeView/Camera");
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_FRONT, CameraDevice.Instance.GetCameraDirection());
        // The front camera turns reflection on and the back camera turns it off, so Mirror below
        // starts from OFF.
        Assert.Equal(VuforiaRenderer.VideoBackgroundReflection.ON, Reflection());
        Do("click PlayModeView/Camera");
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_BACK, CameraDevice.Instance.GetCameraDirection());
        Assert.Equal(VuforiaRenderer.VideoBackgroundReflection.OFF, Reflection());

        Do("click Mirror");
        Assert.Equal(VuforiaRenderer.VideoBackgroundReflection.ON, Reflection());
        Do("click Mirror");
        Assert.Equal(VuforiaRenderer.VideoBackgroundReflection.OFF, Reflection());

        // A fixed screen size lets the saved PNG's dimensions be checked exactly.
        Screen.width = 1920;
        Screen.height = 1080;
        Do("click Photo");
        string gallery = Path.Combine(Data, "Gallery");
        Until(() => Directory.Exists(gallery) && Directory.GetFiles(gallery).Length == 1);
        byte[] png = File.ReadAllBytes(Directory.GetFiles(gallery)[0]);
        // In a PNG, the 8-byte signature, the 4-byte chunk length and the "IHDR" type come first,
        // so width sits at offset 16 and height at 20.
        Assert.Equal(Screen.width, BigEndian(png, 16));
        Assert.Equal(Screen.height, BigEndian(png, 20));
        Assert.Contains(AndroidJavaClass.Calls, c => c.Contains("RefreshGallery") && c.Contains("/storage/emulated/0/DCIM/LivePhoto_"));

        Do("click Record");
        Assert.True(Get<Capture>("VideoCapture").IsCapturing);
        Wait(1.5f);
        // After 1.5 s the third field reads 01; the last two digits are left unpinned.
        Assert.Matches(new Regex(@"^00:00:01:\d\d$"), TextOf("RecordingTime"));
        Do("click Photo");
        float blink = Get<Image>("RecordingIndicator").color.a;
        Wait(0.5f);
        // The indicator blinks while recording, so its alpha differs half a second later.
        Assert.NotEqual(blink, Get<Image>("RecordingIndicator").color.a);
        Do("click Record");
        Assert.False(Get<Capture>("VideoCapture").IsCapturing);
        Assert.False(Active("RecordingTime"));
    }

    [Fact]
    public void LeavingPlayModeStopsRecordingAndReturnsToTheBackCamera()
    {
        Start();
        Play("Animals");
        Do("click PlayModeView/Camera");
        Do("click Record");
        // Leaving play mode from the front camera while recording must stop the capture and reset
        // camera and mirror.
        Do("click PlayModeView/Back");
        Assert.False(Get<Capture>("VideoCapture").IsCapturing);
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_BACK, CameraDevice.Instance.GetCameraDirection());
        Assert.Equal(VuforiaRenderer.VideoBackgroundReflection.OFF, Reflection());
    }

    [Fact]
    public void RestartDeactivatesAndActivatesTheEffect()
    {
        Start();
        Play("Toys");
        Found(21);
        Do("track target_21 NOT_FOUND");
        // The drag moves the orbit's x away from 0, so the reset below can be seen.
        Do("touch 500 500 40 0");
        var orbit = Handler(21).ObjectEffect.GetComponent<MouseOrbit>();
        Assert.NotEqual(0f, (float)Field(orbit, "x"));
        Do("click Restart");
        Assert.True(orbit.gameObject.activeSelf);
        Assert.Equal(0f, (float)Field(orbit, "x"));
    }

    [Fact]
    public void PhotoButtonIsDisabledForItsTime()
    {
        Start();
        Play("Animals");
        Do("click Photo");
        Assert.False(Get<Button>("Photo").interactable);
        // 1.1 s leaves a margin past the button's disabled time.
        Wait(1.1f);
        Assert.True(Get<Button>("Photo").interactable);
    }

    static VuforiaRenderer.VideoBackgroundReflection Reflection() => VuforiaRenderer.Instance.GetVideoBackgroundConfig().reflection;

    /// <summary>
    /// Reads four bytes as a big-endian int: 00 00 07 80 gives 1920.
    /// </summary>
    static int BigEndian(byte[] b, int at) => (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
}
