/*
 * Captures the AR view to a PNG with a flash and a label animation. TakeScreenShot starts the
 * capture coroutine and the effects. The coroutine renders the screen camera into an off-screen
 * texture the size of the screen. It then writes the file to the device gallery folder if that
 * folder exists, otherwise hands the texture to CaptureAndSave, and asks the gallery to refresh.
 * The screen camera copies the AR camera's field of view once Vuforia initializes.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Vuforia;

public class ScreenShotController : MonoBehaviour
{
    public Camera _screenCamera;
    public Camera _arCamera;
    [Space(10)]
    public Image fadeImage;
    public Image watermark;
    [Space(10)]
    public Text label;

    public Color fadeOutColor;
    [Space(10)]
    [SerializeField]
    private CaptureAndSave _capture;

    //Scale
    private int _screenWidth;
    private int _screenHeight;

    private float _borderSize = 0.2f;

    private static string ANDROID_GALLARY_PATH = "/storage/emulated/0/DCIM";

    private static string ScreenShotName(int width, int height)
    {
        // Names are timestamped to the second, so two shots in the same second share a name and
        // the later file replaces the earlier one.
        return string.Format("/LivePhoto_{0}.png", System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }

    public void TakeScreenShot()
    {
        // Stopping coroutines first keeps a second tap from running two captures at once.
        StopAllCoroutines();
        StartCoroutine(CaptureScreenShot());

        //play animation
        fadeImage.color = Color.white;
        // Stops the flash and label fade of an earlier photo.
        fadeImage.DOKill();
        label.DOKill();
        label.color = Color.white;
        label.DOColor(fadeOutColor, 2f).SetDelay(1).Play(); 
        fadeImage.DOFade(0, 0.7f).Play();
    }

    private IEnumerator CaptureScreenShot()
    {
        // Narrowing the field of view by 0.2 degrees zooms in slightly, so the edges of the view
        // fall outside the shot.
        _screenCamera.fieldOfView = _arCamera.fieldOfView - _borderSize;

        // Waiting for the end of the frame lets the current frame finish rendering before the
        // capture.
        yield return new WaitForEndOfFrame();

        _screenWidth = Screen.width;
        _screenHeight = Screen.height;
        // Render the image
        RenderTexture rt = new RenderTexture(_screenWidth, _screenHeight, 24);
        _screenCamera.targetTexture = rt;
        Texture2D screenShot = new Texture2D(_screenCamera.targetTexture.width, _screenCamera.targetTexture.height, TextureFormat.ARGB32, false);
        _screenCamera.Render();
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, _screenCamera.targetTexture.width, _screenCamera.targetTexture.height), 0, 0);
        screenShot.Apply();
        _screenCamera.targetTexture = null;
        RenderTexture.active = null; // added to avoid errors
        Destroy(rt);
        byte[] bytes = screenShot.EncodeToPNG();
        string filename = ScreenShotName(_screenWidth, _screenHeight);

        if (!Directory.Exists(ANDROID_GALLARY_PATH))
        {
            _capture.SaveTextureToGallery(screenShot);
        }
        else
        {
            System.IO.File.WriteAllBytes(ANDROID_GALLARY_PATH + filename, bytes);
        }
                
        _capture.refreshGalleryPrefab.GetComponent<RefreshGalleryWrapper>().RefreshGallery(ANDROID_GALLARY_PATH + filename);
        Destroy(screenShot);

        yield return null;
    }

    private void Start()
    {
        AppController.Instance.VuforiaController.VuforiaInitilized += VuforiaController_Initialized;
    }

    private void VuforiaController_Initialized()
    {
        Debug.Log(_arCamera.fieldOfView);
        _screenCamera.fieldOfView = _arCamera.fieldOfView;
    }
}
