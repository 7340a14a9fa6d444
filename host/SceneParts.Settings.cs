using System;
using DoozyUI;
using UnityEngine;

public static partial class SceneParts
{
	static void SettingsParts()
	{
		// The settings panel: its windows by the names it shows them by, the screen's show event
		// wired to the panel's; a language button for each language the game is translated into.
		SceneData.Wires<SettingsUIController>(s =>
		{
			ChildElement(s, "settings_screen").OnInAnimationsStart.AddListener(s.OnShow);
			ChildElement(s, "settings_mask");
			ChildElement(s, "settings_ui");
		});
		Array languages = Enum.GetValues(typeof(LanguageType));
		SceneData.Holds(typeof(SettingsUIController), "LanguageButtons", typeof(LanguageSelectButton), languages.Length);
		SceneData.Wires<LanguageSelectButton>(b => b.ButtonLanguage = (LanguageType)languages.GetValue(b.transform.GetSiblingIndex()));

		// The name dialog's panel: its show and hide events wired to the dialog's.
		SceneData.Wires<PlayerNameDialog>(d =>
		{
			d.NamePanel.OnInAnimationsStart.AddListener(d.OnShow);
			d.NamePanel.OnOutAnimationsStart.AddListener(d.OnHide);
		});

		// The quest-complete popup (starts hidden); closing it raises its hide event, wired to the
		// quest panel's, which may bring the rating prompt.
		SceneData.Holds(typeof(QuestUIController), "QuestCompleteElements", typeof(UIElement), 1);
		SceneData.Wires<QuestUIController>(q =>
		{
			foreach (UIElement popup in q.QuestCompleteElements)
			{
				popup.gameObject.SetActive(false);
				popup.OnOutAnimationsFinish.AddListener(() =>
				{
					if (popup.gameObject.activeSelf) q.QuestCompletePopupHidden();   // it was showing
				});
			}
		});

		// The Facebook friends board's rows.
		SceneData.Holds(typeof(FacebookFriendList), "CellPrefab", typeof(FacebookUserItem));
	}
}
