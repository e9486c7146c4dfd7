using UnityEngine;

/// <summary>
/// Moves between the map and levels. The scenes are not drawn: each load is printed.
/// </summary>
public class ScenesLogic
{
	bool gameScene;

	public bool IsGameScene()
	{
		return gameScene;
	}

	/// <summary>
	/// Plays the level, or asks for a login first while the payment service does not let play.
	/// </summary>
	public void LoadLevel(LevelConfigAbstract level)
	{
		if (!The.paymentService.CanPlay())
		{
			LoginPopup.ShowPopup(null, true);
			return;
		}
		The.gameKind = GameKind.Campaign;
		Load(level);
	}

	public void LoadEditorLevel(LevelConfigAbstract level)
	{
		The.gameKind = GameKind.Editor;
		// The level's scene replaces the editor's.
		RuntimeLevelEditor editor = Object.FindObjectOfType<RuntimeLevelEditor>();
		if (editor != null)
		{
			Object.Destroy(editor.gameObject);
		}
		Load(level);
	}

	/// <summary>
	/// Starts the current level again with a new game logic.
	/// </summary>
	public void Replay()
	{
		Load(The.levelAbstract);
	}

	/// <summary>
	/// Leaves the level for the map of its campaign, or for the editor when the level came from it.
	/// </summary>
	public void QuitGame()
	{
		Campaign campaign = The.levelAbstract != null ? The.levelAbstract.Campaign : Campaign.None;
		DestroyGameLogic();
		The.levelAbstract = null;
		if (The.gameKind == GameKind.Editor)
		{
			gameScene = false;
			Debug.Log("Scene load: Editor");
			new GameObject("RuntimeLevelEditor").AddComponent<RuntimeLevelEditor>();
			return;
		}
		LoadMap(campaign);
	}

	public void LoadMap(Campaign campaign)
	{
		gameScene = false;
		Debug.Log("Scene load: Map " + campaign);
	}

	/// <summary>
	/// Plays the first level, in campaign and index order, that is not completed, among the levels
	/// AllLevels gave the campaigns.
	/// </summary>
	public void LoadIncompletedLevel()
	{
		foreach (CampaignConfig config in The.campaignSetup.Campaigns.Values)
		{
			foreach (LevelConfigAbstract level in config.Levels)
			{
				if (!ProgressLogic.IsLevelCompleted(level))
				{
					LoadLevel(level);
					return;
				}
			}
		}
		Debug.Log("Every level is completed");
	}

	public void SetCampaignGameType()
	{
		The.gameKind = GameKind.Campaign;
	}

	void Load(LevelConfigAbstract level)
	{
		DestroyGameLogic();
		The.levelAbstract = level;
		The.gameLogicAbstract = new GameObject("GameLogic").AddComponent<GameLogic>();
		gameScene = true;
		Debug.Log("Scene load: Game " + level.Name);
	}

	void DestroyGameLogic()
	{
		if (The.gameLogicAbstract != null)
		{
			Object.Destroy(The.gameLogicAbstract.gameObject);
		}
		The.gameLogicAbstract = null;
	}
}
