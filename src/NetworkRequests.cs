/*
 * URL templates for the content server, filled with string.Format. {0} is always the app id, and
 * in most templates {1} is the section folder and {2} the item id.
 */
using UnityEngine;

public class NetworkRequests
{
	public const string GetJsonData						= "https://content.example/api/v1/applications/{0}.json";
	public const string GetSmallIcon						= "https://content.example/applications/{0}/{1}/{2}/small_icon.jpg";
	public const string GetLargeIcon				  	 	= "https://content.example/applications/{0}/{1}/{2}/large_icon.jpg";
	public const string GetMediumIcon				  	 	= "https://content.example/applications/{0}/{1}/{2}/medium_icon.jpg";
	public const string GetAdvertisingIcon				 	= "https://content.example/applications/{0}/{1}/{2}/image1.jpg";
	public const string GetPageForPrinting			     	= "https://content.example/applications/{0}/{1}/{2}/page_for_printing";

	public const string GetDataXml						= "https://content.example/applications/{0}/{1}/{2}/xml";
	public const string GetDataDat 		               	= "https://content.example/applications/{0}/{1}/{2}/dat";
	/// <summary>
	/// Here {1} is the effect id and {2} a suffix placed directly after assets, such as _android or
	/// an empty string.
	/// </summary>
	public const string GetBundle						= "https://content.example/applications/{0}/effects/{1}/assets{2}";

	/// <summary>
	/// Only {0}, the app id, is filled in.
	/// </summary>
	public const string GetServerStatus						= "https://content.example/applications/{0}/technical_works.json";
		
}
