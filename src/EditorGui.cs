using System;
using UnityEngine;

/// <summary>
/// The level editor's fields and board, drawn with GUILayout.
/// </summary>
public class EditorGui
{
	LevelConfigAbstract level;

	/// <summary>
	/// Draws the kept level: its limits, one button a cell labelled "row,column:cell" that flips
	/// the cell between empty and filled, and the save button.
	/// </summary>
	public void DrawEditor(Vector2 screenSize, Func<GameObject, Texture2D> getTexture, GamePrefabs prefabs, Action onSave)
	{
		LevelConfig l = level as LevelConfig;
		if (l == null)
		{
			return;
		}
		GUILayout.Label(l.FullName);
		IntField("EditorTargetScore", ref l.TargetScore, x => Mathf.Max(1, x));
		IntField("EditorMoveLimit", ref l.MoveLimit, x => Mathf.Max(0, x));
		IntField("EditorTimeLimit", ref l.TimeLimit, x => Mathf.Max(0, x));
		char[] cells = l.cells.ToCharArray();
		for (int row = 0; row < l.rows; row++)
		{
			GUILayout.BeginHorizontal();
			for (int column = 0; column < l.columns; column++)
			{
				int i = row * l.columns + column;
				if (GUILayout.Button(row + "," + column + ":" + cells[i]))
				{
					cells[i] = cells[i] == '0' ? '1' : '0';
				}
			}
			GUILayout.EndHorizontal();
		}
		l.cells = new string(cells);
		if (GUILayout.Button(Localization.Get("EditorSave")))
		{
			onSave();
		}
	}

	public void StringField(string key, ref string value, Func<string, string> filter)
	{
		GUILayout.Label(Localization.Get(key));
		value = filter(GUILayout.TextField(value));
	}

	/// <summary>
	/// Text that is not a number keeps the value.
	/// </summary>
	public void IntField(string key, ref int value, Func<int, int> filter)
	{
		GUILayout.Label(Localization.Get(key));
		int typed;
		if (int.TryParse(GUILayout.TextField(value.ToString()), out typed))
		{
			value = filter(typed);
		}
	}

	public LevelConfigAbstract CreateNewLevel(int columns, int rows)
	{
		LevelConfig l = new GameObject("Level").AddComponent<LevelConfig>();
		l.columns = columns;
		l.rows = rows;
		return l;
	}

	public void OnLevelChanged(LevelConfigAbstract newLevel)
	{
		level = newLevel;
	}
}

/// <summary>
/// Sends editor levels to the server for publishing; without a level nothing is sent. error holds
/// the last failure's text.
/// </summary>
public static class ServerLevels
{
	public static string error = string.Empty;

	public static bool sending;

	public static void Publish(LevelConfigAbstract level)
	{
		if (level == null)
		{
			return;
		}
		sending = true;
		error = string.Empty;
		Server.SendPostRequest(new LevelDoneRequest(level.Serialize()), r =>
		{
			sending = false;
			Debug.Log("Level published: " + level.Name);
		}, r =>
		{
			sending = false;
			error = r.www.error;
		});
	}
}

/// <summary>
/// A level and a game logic for trying the widgets outside a level.
/// </summary>
public static class GuiTestUtils
{
	public static GameLogicAbstract GenerateRandomGameLogic()
	{
		GameLogic logic = new GameObject("GameLogic").AddComponent<GameLogic>();
		logic.score = UnityEngine.Random.Range(0, 300000);
		return logic;
	}

	public static LevelConfigAbstract GetDevLevel()
	{
		LevelConfig level = new GameObject("DevLevel").AddComponent<LevelConfig>();
		level.Campaign = Campaign.FirstCampaign;
		level.Index = 1;
		level.CheckAndFix();
		return level;
	}
}
