using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class SettingsTests
{
	/// <summary>The player taps the hospital's sign, which opens the name dialog.</summary>
	static void TapSign()
	{
		UIController.Instance.MainUIController.HospitalSignNameText.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
	}

	// In the settings the player turns the sound off; he taps the hospital's sign, which
	// opens the name dialog with his name, and renames his hospital with a name with accents (the
	// server checks and keeps it); the next start brings the sound setting and the name back.
	[Fact]
	public void SoundAndNameWithAccentsKeptAcrossRestart()
	{
		string device = TestGame.NewDataFolder();
		OnlineTests.WithServer(server =>
		{
			OnlineTests.StartDevice(device, server);
			var settings = UISingleton<SettingsUIController>.Instance;
			settings.SettingsButtonClicked();
			bool muted = AudioManager.SoundFxMuted;
			settings.ToggleSoundButtonClicked();
			Assert.Equal(!muted, AudioManager.SoundFxMuted);
			Assert.Equal("Sound effects: " + (muted ? "On" : "Off"), settings.SoundFxInfoLabel.text);

			var nameDialog = UIController.Instance.PlayerNameDialog;
			TapSign();
			Assert.Equal(PlayerProfile.CurrentPlayer.Name, nameDialog.NameInputField.text);
			nameDialog.NameInputField.text = "  Doctor Ångström ";
			nameDialog.OnConfirmButtonClick();
			Assert.True(EngineHost.RunUntil(() => PlayerProfile.CurrentPlayer.Name == "Doctor Ångström", 5f), "the name was not taken");
			Assert.Equal("Doctor Ångström", UIController.Instance.MainUIController.HospitalSignNameText.text);
			OnlineTests.Quit();
			OnlineTests.StartDevice(TestGame.NewDataFolder(), server);   // another device's new player has the sound on
			Assert.False(AudioManager.SoundFxMuted);
			OnlineTests.Quit();

			OnlineTests.StartDevice(device, server);
			Assert.Equal(!muted, AudioManager.SoundFxMuted);
			Assert.Equal("Doctor Ångström", PlayerProfile.CurrentPlayer.Name);
			OnlineTests.Quit();
		});
	}

	// In local play, the name with accents is kept by the local save across a restart.
	[Fact]
	public void NameWithAccentsKeptInLocalPlay()
	{
		string device = TestGame.NewDataFolder();
		TestGame.StartLocal(device);
		TapSign();
		UIController.Instance.PlayerNameDialog.NameInputField.text = "Clínica Zoë";
		UIController.Instance.PlayerNameDialog.OnConfirmButtonClick();
		TestGame.Quit();

		TestGame.StartLocal(device);
		Assert.Equal("Clínica Zoë", PlayerProfile.CurrentPlayer.Name);
		TestGame.Quit();
	}

	// A name the server refuses (too short) is not taken; the dialog says why.
	[Fact]
	public void NameRefusedByServerIsNotTaken()
	{
		OnlineTests.WithServer(server =>
		{
			OnlineTests.StartDevice(TestGame.NewDataFolder(), server);
			string name = PlayerProfile.CurrentPlayer.Name;
			var dialog = UISingleton<GenericOptionDialog>.Instance;
			dialog.InfoText.text = "";
			UIController.Instance.PlayerNameDialog.NameInputField.text = "Doc";
			UIController.Instance.PlayerNameDialog.OnConfirmButtonClick();
			Assert.True(EngineHost.RunUntil(() => dialog.InfoText.text != "", 5f), "no answer shown");
			Assert.Equal("The name must be 6 to 30 characters long.", dialog.InfoText.text);
			Assert.Equal(name, PlayerProfile.CurrentPlayer.Name);
			OnlineTests.Quit();
		});
	}

	// Two friends link their hospitals to Facebook in the settings; each one's friends
	// board lists both with their scores from the server. The login is kept: the first is still
	// connected at his next start; a new device of his, connected in the settings, takes the linked
	// hospital it is offered.
	[Fact]
	public void FacebookFriendsBoardsLoginKeptAndNewDevice()
	{
		OnlineTests.WithServer(server =>
		{
			try
			{
				string quinn = TestGame.NewDataFolder();
				StartFacebookUser(quinn, server, "fb-quinn", "fb-rory");
				PlayerProfile.CurrentPlayer.ReceiveReputation(25);
				UISingleton<SettingsUIController>.Instance.LinkFacebookButtonClicked();
				Assert.True(EngineHost.RunUntil(() => OnlineTests.InfoMessage() == "Your hospital is now linked to Facebook.", 5f));
				OnlineTests.Quit();
				StartFacebookUser(TestGame.NewDataFolder(), server, "fb-rory", "fb-quinn");
				PlayerProfile.CurrentPlayer.ReceiveReputation(40);
				UISingleton<SettingsUIController>.Instance.LinkFacebookButtonClicked();
				Assert.True(EngineHost.RunUntil(() => OnlineTests.InfoMessage() == "Your hospital is now linked to Facebook.", 5f));
				Assert.Equal(new[] { "Player fb-rory 40", "Player fb-quinn 25" }, FriendsBoard());
				OnlineTests.Quit();

				StartFacebookUser(quinn, server, "fb-quinn", "fb-rory");
				var settings = UISingleton<SettingsUIController>.Instance;
				settings.SettingsButtonClicked();
				Assert.Equal("Log out of Facebook", settings.FacebookLinkLabel.text);
				Assert.Equal(new[] { "Player fb-quinn 25", "Player fb-rory 40" }, FriendsBoard());
				OnlineTests.Quit();

				StartFacebookUser(TestGame.NewDataFolder(), server, "fb-quinn", "fb-rory");
				var dialog = UISingleton<GenericOptionDialog>.Instance;
				settings = UISingleton<SettingsUIController>.Instance;
				settings.LinkFacebookButtonClicked();
				Assert.True(EngineHost.RunUntil(() => dialog.TitleText.text == "Hospital found", 5f), "no offer of the linked hospital");
				dialog.OnConfirmClick();
				Assert.True(EngineHost.RunUntil(() => !GameStateManager.HospitalLoadedSuccessfully, 5f), "the game did not start again");
				Assert.True(EngineHost.RunUntil(() => GameStateManager.HospitalLoadedSuccessfully, 60f), "the hospital did not load again");
				Assert.Equal("1", PlayerProfile.CurrentPlayer.Id);
				Assert.Equal(25, PlayerProfile.CurrentPlayer.Reputation);
				OnlineTests.Quit();
			}
			finally
			{
				FacebookManager.LogoutFacebook();
				Environment.SetEnvironmentVariable("GAME_FACEBOOK_USER", null);
				Environment.SetEnvironmentVariable("GAME_FACEBOOK_FRIENDS", null);
			}
		});
	}

	static void StartFacebookUser(string device, string server, string user, string friend)
	{
		Environment.SetEnvironmentVariable("GAME_FACEBOOK_USER", user);
		Environment.SetEnvironmentVariable("GAME_FACEBOOK_FRIENDS", friend);
		OnlineTests.StartDevice(device, server);
	}

	// The player opens his friends board; its rows ("name score") once the server's scores are in.
	static string[] FriendsBoard()
	{
		var panel = UIController.Instance.LeaguePanel;
		var list = OnlineTests.Field<FacebookFriendList>(panel, "FacebookListController");
		panel.ShowFacebookList();
		Assert.True(EngineHost.RunUntil(() => OnlineTests.Rows<FacebookUserItem>(list).Length == 2, 5f), "no friend's score from the server");
		return OnlineTests.Rows<FacebookUserItem>(list).Select(r => r.FriendName.text + " " + r.FriendScore.text).ToArray();
	}

	// A Facebook account already linked to another hospital is not linked again: the game
	// offers that hospital; declining logs out of Facebook and keeps the player's own hospital.
	[Fact]
	public void FacebookOfAnotherHospitalIsOfferedAndDeclined()
	{
		OnlineTests.WithServer(server =>
		{
			try
			{
				Environment.SetEnvironmentVariable("GAME_FACEBOOK_USER", "fb-shared");
				OnlineTests.StartDevice(TestGame.NewDataFolder(), server);
				UISingleton<SettingsUIController>.Instance.LinkFacebookButtonClicked();
				Assert.True(EngineHost.RunUntil(() => OnlineTests.InfoMessage() == "Your hospital is now linked to Facebook.", 5f));
				string otherName = PlayerProfile.CurrentPlayer.Name;
				OnlineTests.Quit();
				FacebookManager.LogoutFacebook();

				OnlineTests.StartDevice(TestGame.NewDataFolder(), server);
				Assert.Equal("2", PlayerProfile.CurrentPlayer.Id);
				var dialog = UISingleton<GenericOptionDialog>.Instance;
				UISingleton<SettingsUIController>.Instance.LinkFacebookButtonClicked();
				Assert.True(EngineHost.RunUntil(() => dialog.TitleText.text == "Hospital found", 5f), "no offer of the linked hospital");
				Assert.True(dialog.InfoText.text.Contains(otherName), dialog.InfoText.text);
				Assert.True(GameStateManager.AutosaveManuallyBlocked);
				dialog.OnCancelClick();
				Assert.False(FacebookManager.IsFacebookLoggedIn());
				Assert.False(GameStateManager.AutosaveManuallyBlocked);
				Assert.Equal("Facebook linking cancelled.", OnlineTests.InfoMessage());
				Assert.Equal("2", PlayerProfile.CurrentPlayer.Id);
				OnlineTests.Quit();
			}
			finally
			{
				FacebookManager.LogoutFacebook();
				Environment.SetEnvironmentVariable("GAME_FACEBOOK_USER", null);
			}
		});
	}

	// The player taps the settings' Google button: he is signed out and the game starts again
	// signed out (the platform declines the sign-in at the start), on his hospital; tapping it again
	// signs him in and links the hospital; a new device signed in with that account gets it.
	[Fact]
	public void GoogleSignOutThenSignInAndLinkFromTheSettings()
	{
		OnlineTests.WithServer(server =>
		{
			OnlineTests.StartDevice(TestGame.NewDataFolder(), server, "g-quinn");
			Assert.True(PlayGamesManager.IsSignedIn());
			UISingleton<SettingsUIController>.Instance.LinkGooglePlayGames();
			Assert.True(EngineHost.RunUntil(() => !GameStateManager.HospitalLoadedSuccessfully, 5f), "the game did not start again");
			Assert.True(EngineHost.RunUntil(() => GameStateManager.HospitalLoadedSuccessfully, 60f), "the hospital did not load again");
			Assert.False(PlayGamesManager.IsSignedIn());
			Assert.Equal("1", PlayerProfile.CurrentPlayer.Id);

			PlayerProfile.CurrentPlayer.ReceiveReputation(15);
			UISingleton<SettingsUIController>.Instance.LinkGooglePlayGames();
			Assert.True(PlayGamesManager.IsSignedIn());
			Assert.True(EngineHost.RunUntil(() => OnlineTests.InfoMessage() == "Your hospital is now linked to Google Play.", 5f));
			OnlineTests.Quit();

			OnlineTests.StartDevice(TestGame.NewDataFolder(), server, "g-quinn");
			Assert.Equal("1", PlayerProfile.CurrentPlayer.Id);
			Assert.Equal(15, PlayerProfile.CurrentPlayer.Reputation);
			OnlineTests.Quit();
		});
	}

	// Closing a quest-complete popup at level 8 brings the rating prompt; "Not really" opens
	// the feedback dialog, whose feedback the server records.
	[Fact]
	public void RatingPromptAfterQuestCompleteLeadsToFeedback()
	{
		string serverFolder = TestGame.NewDataFolder();
		OnlineTests.WithServer(server =>
		{
			OnlineTests.StartDevice(TestGame.NewDataFolder(), server);
			PatientTests.SkipTutorials();
			var player = PlayerProfile.CurrentPlayer;
			player.ReceiveExp(HossimSettings.PlayerLevels[7] - player.Experience);
			var quests = UIController.Instance.QuestUIController;
			quests.ShowQuestCompletePopup();   // as a quest claimed on the panel does
			quests.ToggleVisibility(false);   // the player closes the quest panel and its popup
			var dialog = UISingleton<GenericOptionDialog>.Instance;
			Assert.Equal("Enjoying the game?", dialog.TitleText.text);
			Assert.Equal("Not really", dialog.CancelButtonText.text);
			var feedback = UIController.Instance.FeedbackDialog;
			Assert.False(feedback.IsVisible());
			dialog.OnCancelClick();
			Assert.True(feedback.IsVisible());
			OnlineTests.Field<TMP_InputField>(feedback, "FeedbackInputField").text = "More toilets, please.";
			feedback.OnConfirmButtonClick();
			Assert.True(EngineHost.RunUntil(() => OnlineTests.InfoMessage() == "Thank you for your feedback!", 5f));
			OnlineTests.Quit();
		}, serverFolder);
		JObject stored = JObject.Parse(File.ReadAllText(Path.Combine(serverFolder, "players", "1.json")));
		Assert.Equal("More toilets, please.", (string)stored["Feedback"].Single()["text"]);
	}

	// The player taps rate us, goes to the store and comes back: two diamonds and thanks,
	// once.
	[Fact]
	public void RatingRewardsOnReturnOnce()
	{
		OnlineTests.WithServer(server =>
		{
			OnlineTests.StartDevice(TestGame.NewDataFolder(), server);
			long diamonds = PlayerProfile.CurrentPlayer.PremiumMoney;
			UISingleton<SettingsUIController>.Instance.RateUsButtonClicked();
			Assert.Contains("play.google.com", Application.OpenedUrls.Last());
			EngineHost.Focus(false);
			EngineHost.Step();
			EngineHost.Focus(true);
			Assert.True(EngineHost.RunUntil(() => PlayerProfile.CurrentPlayer.PremiumMoney == diamonds + 2, 5f), "no reward");

			UISingleton<SettingsUIController>.Instance.RateUsButtonClicked();
			EngineHost.Focus(false);
			EngineHost.Step();
			EngineHost.Focus(true);
			EngineHost.RunSeconds(2f);
			Assert.Equal(diamonds + 2, PlayerProfile.CurrentPlayer.PremiumMoney);
			OnlineTests.Quit();
		});
	}

	// A language button of the settings saves the player's choice and reloads the game in it;
	// the settings show their text in it, and again at the next start.
	[Fact]
	public void LanguageChoiceIsSavedAndTheGameReloadsInIt()
	{
		string device = TestGame.NewDataFolder();
		TestGame.StartLocal(device);
		try
		{
			var settings = UISingleton<SettingsUIController>.Instance;
			settings.SettingsButtonClicked();
			EngineHost.Step();
			var button = settings.GetComponentsInChildren<LanguageSelectButton>().Single(b => b.ButtonLanguage == LanguageType.German);
			button.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			Assert.Equal("de", PlayerPrefsManager.GetLanguage());
			Assert.True(EngineHost.RunUntil(() => !GameStateManager.HospitalLoadedSuccessfully, 5f), "the game did not reload");
			Assert.True(EngineHost.RunUntil(() => GameStateManager.HospitalLoadedSuccessfully, 120f), "the hospital did not load again");
			Assert.Equal(LanguageType.German, LocalizationManager.CurrentLanguage);
			UISingleton<SettingsUIController>.Instance.SettingsButtonClicked();
			Assert.StartsWith("Musik: ", UISingleton<SettingsUIController>.Instance.MusicInfoLabel.text);
			TestGame.Quit();

			TestGame.StartLocal(device);
			UISingleton<SettingsUIController>.Instance.SettingsButtonClicked();
			Assert.StartsWith("Musik: ", UISingleton<SettingsUIController>.Instance.MusicInfoLabel.text);
		}
		finally { TestGame.Quit(); }
	}

	// Each language's text file parses line by line and holds every key of the English one.
	[Fact]
	public void EveryLanguageFileHoldsEveryKey()
	{
		EngineHost.SetDataPath(TestGame.NewDataFolder());
		var errors = new System.Collections.Generic.List<string>();
		Application.LogCallback log = (text, trace, type) => { if (type == LogType.Error) errors.Add(text); };
		string[] keys = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", "english_csv.txt"))
			.Where(l => l.StartsWith("\"")).Select(l => l.Substring(1, l.IndexOf("\",\"") - 1)).ToArray();
		Application.logMessageReceived += log;
		try
		{
			foreach (LanguageType language in Enum.GetValues(typeof(LanguageType)))
			{
				Assert.True(LocalizationManager.LoadLanguage(language), language + " has no file");
				Assert.Empty(keys.Where(k => !LocalizationManager.DoesKeyExist(k)));
			}
		}
		finally { Application.logMessageReceived -= log; }
		Assert.Empty(errors);
	}
}
