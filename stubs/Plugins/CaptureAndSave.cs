// Stand-in for the CaptureAndSave gallery plugin: saves a texture as a PNG into a gallery folder.
using System;
using System.IO;
using UnityEngine;

public class CaptureAndSave : MonoBehaviour
{
    public GameObject refreshGalleryPrefab;

    // Writes <persistentDataPath>/Gallery/IMG_<time>.png.
    public void SaveTextureToGallery(Texture2D texture)
    {
        var folder = Path.Combine(Application.persistentDataPath, "Gallery");
        Directory.CreateDirectory(folder);
        var path = Path.Combine(folder, "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".png");
        File.WriteAllBytes(path, texture.EncodeToPNG());
        Console.WriteLine("[Gallery] saved " + path);
    }
}
