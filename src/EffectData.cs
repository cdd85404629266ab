/*
 * One effect entry tied to a collection through collection_id, with an optional parent.
 */
using UnityEngine;
using Newtonsoft.Json;

public class EffectData : DataBase {	
	
	public int collection_id;	
	public string name_en;	
	public string name_ru;	
	public string parent;
	public bool isDownloaded;
}
