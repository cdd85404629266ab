// Stand-in for the video capture plugins (Android Capture, iOS iVidCapPro): recording only records that it started and stopped.
using System;
using UnityEngine;

public class Capture : MonoBehaviour
{
    public bool IsCapturing { get; private set; }

    public void StartCapturing()
    {
        IsCapturing = true;
        Console.WriteLine("[Capture] recording started");
    }

    public void StopCapturing()
    {
        IsCapturing = false;
        Console.WriteLine("[Capture] recording stopped");
    }
}

public class iVidCapPro_SampleManager : MonoBehaviour
{
}
