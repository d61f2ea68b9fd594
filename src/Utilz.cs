/*
 * Holds the player record, UsersData, in the static Utilz.ins field and saves and loads it as XML
 * text under one PlayerPrefs key. Values set on fields of UsersData act as defaults for new
 * records and for fields missing from saved XML.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine.UI;
using UnityEngine.Audio;

[System.Serializable]
public class UsersData
{
	public int Current_Lvl;
	public int Total_Lvl_Unlocked;
	public int carNo;
	public bool isCurrLevelCleared;
	public int totalCoins;
	public int bestScore;
	public bool isCT_2;
	public bool isCT_3;
	public bool isCT_4;
	public bool isCT_5;
	public bool is_envT_2;
	public bool is_envT_3;
	public bool is_envT_4;
	public bool is_envT_5;

	public int control = 1;
	public int GameMode = 1;
	public int enviro = 1;
}

public class Utilz 
{
	public static UsersData ins;
	public static string serializeObjPrefs = "GamesData";



	/// <summary>
	/// Overwrites the whole saved record each call. PlayerPrefs.Save is not called here.
	/// </summary>
	public static void SerializeObject(UsersData subReq)
	{
		XmlSerializer xs = new XmlSerializer(typeof(UsersData));
		StringWriter subReqString = new StringWriter();
		XmlWriter xmlWriter = XmlWriter.Create (subReqString);
		xs.Serialize(xmlWriter, subReq);
		PlayerPrefs.SetString(serializeObjPrefs, subReqString.ToString());
	}	

	public static UsersData LoadFromXMLString(string xmlText)
	{ 
		var stringReader = new StringReader(xmlText);
		var serializer = new XmlSerializer(typeof (UsersData)); 
		// The reader is set to refuse DTDs and not to resolve outside resources.
		var xmlReader = XmlReader.Create(stringReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
		return serializer.Deserialize(xmlReader) as UsersData;
	}
}
