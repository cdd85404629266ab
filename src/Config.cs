/*
 * Settings shared across the app: the app id used in request URLs, the version string, credential
 * strings, and storage folders under the persistent data path.
 */
using UnityEngine;

public class Config{
	
	public static readonly int APP_ID = 5;
	/// <summary>
	/// A collection whose app_version differs from this string reports isUpdateRequired.
	/// </summary>
	public static readonly string APP_VERSION = "1.0";
	
	public static readonly string API_TOKEN = "YOUR_API_TOKEN";

	public static readonly string ANDROID_PUBLIC_KEY = "YOUR_ANDROID_PUBLIC_KEY";
	
	public static readonly string APP_PATH = Application.persistentDataPath;
	public static readonly string ASSETS_PATH = Application.persistentDataPath + "/assets";
	public static readonly string COLLECTIONS_PATH = Application.persistentDataPath + "/collections";
	public static readonly string EFFECTS_PATH = Application.persistentDataPath + "/effects";
}
