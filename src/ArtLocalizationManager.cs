/*
 * Loads, for the current language, one sprite per localized art code from a single sprite atlas
 * into a static map, and hands those sprites out by code. Awake does the loading, and each load
 * replaces the whole map.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

public class ArtLocalizationManager : MonoBehaviour
{
	private static Dictionary<LocalizedArtCode, string> LocalizedArtNames = new Dictionary<LocalizedArtCode, string>()
	{
		{LocalizedArtCode.LevelUp, "level_up"},
		{LocalizedArtCode.GreatJob, "great_job"},
		{LocalizedArtCode.QuestComplete, "quest_complete"}
	};
	private static Dictionary<LocalizedArtCode, Sprite> LocalizedArt;
	
	void Awake() 
	{
		LoadCurrentLanguageArt();
	}

	private static void LoadCurrentLanguageArt()
    {
		LanguageType lang = LocalizationManager.CurrentLanguage;
		string path = "sprite_atlases/localization";
		SpriteAtlas atlas = Resources.Load<SpriteAtlas>(path);
		LocalizedArt = new Dictionary<LocalizedArtCode, Sprite>();
		foreach(LocalizedArtCode code in EnumUtil.GetValues<LocalizedArtCode>())
		{
			if(code == LocalizedArtCode.None)
			{
				continue;
			}

			// Every code except None needs an entry in LocalizedArtNames, or this indexer throws;
			// with a language code of "de", LevelUp would look up "de_level_up".
			string spriteName = LocalizationManager.GetCurrentLanguageCode() + "_" + LocalizedArtNames[code];
			Sprite sprite = atlas.GetSprite(spriteName);
			if(sprite != null)
			{
				LocalizedArt[code] = sprite;
            }
			else
			{
				Debug.Log("could not find art with name " + spriteName + " for code " + code);
			}
        }
    }

	/// <summary>
	/// Returns null for None and for any code whose sprite was not found at load time.
	/// </summary>
	public static Sprite GetLocalizedSprite(LocalizedArtCode artCode)
    {
		if(LocalizedArt.ContainsKey(artCode))
        {
			return LocalizedArt[artCode];
        }
		return null;
    }
}
