/*
 * Starts and stops screen capture through the Android capture component.
 */
using UnityEngine;

public class VideoController : MonoBehaviour
{
    [SerializeField] private Capture _androidVideoCapture;
    [SerializeField] private iVidCapPro_SampleManager _iOSVideoCapture;

    public void StartCapturing()
    {
        _androidVideoCapture.StartCapturing();
    }

    public void StopCapturing()
    {
        _androidVideoCapture.StopCapturing();
    }
}
