/*
 * Asks an Android Java plugin to refresh the device gallery for the given file path, passing it
 * the current Unity activity.
 */
using UnityEngine;

public class RefreshGalleryWrapper : MonoBehaviour
{
	public void RefreshGallery (string path)
	{
		AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
		AndroidJavaClass adera = new AndroidJavaClass ("com.example.refresgallery.RefreshFromUnity");
		adera.CallStatic ("RefreshGallery", currentActivity, path);
	}
}
