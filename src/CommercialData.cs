/*
 * One promotional entry with per-language titles, a link and a text price.
 */
using Newtonsoft.Json;


public class CommercialData : DataBase
{	
	public string collection_id;	
	public string title_en;	
	public string title_ru;	
	public string url;	
	public string price;	
}
