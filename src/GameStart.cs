using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's first object: creates the game's classes and sets them going.
/// </summary>
public class GameStart : MonoBehaviour
{
	void Awake()
	{
		GlobalSetup.CheckProjectSettings();
		// GAME_PARTNER chooses another partner than the settings file's.
		string partner = Environment.GetEnvironmentVariable("GAME_PARTNER");
		if (!string.IsNullOrEmpty(partner))
		{
			The.config.partner = partner;
		}
		The.setup = new GameSetup();
		The.campaignSetup = new CampaignSetup();
		The.spellSetup = new SpellSetup();
		The.rubySetup = new RubySetup();
		The.bonusSetup = new BonusSetup();
		The.partnerSetup = new PartnerSetup();
		The.languageSetup = new LanguageSetup();
		The.scenesLogic = new ScenesLogic();
		The.editorGui = new EditorGui();

		Saves.LoadSaveOrCreateNew();
		Wealth.Load();

		// The popup prefabs: a placeholder of every popup.
		PrefabConfig prefabs = (PrefabConfig)Placeholder.Create(typeof(PrefabConfig));
		prefabs.Popups = new System.Collections.Generic.List<IngamePopup>();
		foreach (Type type in typeof(IngamePopup).Assembly.GetTypes())
		{
			if (type.IsSubclassOf(typeof(IngamePopup)) && !type.IsAbstract)
			{
				prefabs.Popups.Add((IngamePopup)Placeholder.CreatePrefab(type));
			}
		}
		PrefabLibrary.config = prefabs;
		AddCampaignButtons((CampaignSelectionScreen)prefabs.Popups.Find(p => p is CampaignSelectionScreen));

		// The shipped levels, from the level files under Resources.
		AllLevels allLevels = (AllLevels)Placeholder.CreatePrefab(typeof(AllLevels));
		allLevels.Levels = new System.Collections.Generic.List<LevelConfigAbstract>();
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "Levels"), "*.json"))
		{
			allLevels.Levels.Add(GlobalLogic.CreateLevelFromJson(File.ReadAllText(file)));
		}
		The.config.allLevelsPrefab = allLevels;
		AllLevels.InitializeLevels();

		if (The.config.partner == "KAKAO")
		{
			StatisticCollector.Register(new KakaoStatisticReporter());
		}
		// The login stat is reported once the player is signed in.
		IntegrationCallbacks.OnProgressReady = GameInit.ReportGameInit;
		IntegrationCallbacks.OnProgressReady += GlobalLogic.ShowGiftsAndBonusesPopup;
		Integration.Init();
	}

	/// <summary>
	/// The campaign selection screen's prefab holds one button a campaign, in campaign order.
	/// </summary>
	static void AddCampaignButtons(CampaignSelectionScreen screen)
	{
		screen.campaignButtonList = new System.Collections.Generic.List<CampaignSelectionButton>();
		foreach (Campaign campaign in The.campaignSetup.Campaigns.Keys)
		{
			CampaignSelectionButton button = (CampaignSelectionButton)Placeholder.CreatePrefab(typeof(CampaignSelectionButton));
			Destroy(button.campaignSelectionScreen.gameObject);
			button.campaignSelectionScreen = screen;
			button.campaign = campaign;
			button.name = "Campaign" + campaign;
			button.transform.SetParent(screen.transform, false);
			screen.campaignButtonList.Add(button);
		}
	}

	void Update()
	{
		AllLevels.instance.Cheats();
	}
}
