/*
 * Shared id, version and two descriptions, marked JsonProperty so Json.NET maps the non-public
 * fields.
 */
using UnityEngine;
using Newtonsoft.Json;

public class DataBase {
	[JsonProperty]
	public readonly int id;
	
	[JsonProperty]
	public readonly int version;

	[JsonProperty]
	protected string description_en;
	[JsonProperty]
	protected string description_ru;

}
