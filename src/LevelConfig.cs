using System;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// The game's level: a board of columns x rows cells and the scores for one to four stars; the
/// first star is the target score. Its JSON form uses the field names.
/// </summary>
public class LevelConfig : LevelConfigAbstract
{
	public int columns = 9;

	public int rows = 9;

	/// <summary>
	/// One character a cell, row after row: '0' empty, '1' filled.
	/// </summary>
	public string cells = string.Empty;

	public int Star2Score = 150000;

	public int Star3Score = 200000;

	public int Star4Score = 250000;

	public override int GetNeededScoreFor(int stars)
	{
		switch (stars)
		{
			case 2:
				return Star2Score;
			case 3:
				return Star3Score;
			case 4:
				return Star4Score;
			default:
				return TargetScore;
		}
	}

	public override string GetShortTargetText()
	{
		return string.Format(Localization.Get("ShortTarget"), TargetScore);
	}

	public override string GetFullTargetText()
	{
		switch (LoseConditionForLevelArrange)
		{
			case LoseConditionForLevelArrange.Moves:
				return string.Format(Localization.Get("FullTargetMoves"), TargetScore, GetMoveLimit());
			case LoseConditionForLevelArrange.Timer:
				return string.Format(Localization.Get("FullTargetTime"), TargetScore, GetTimeLimit());
			default:
				return GetTargetText();
		}
	}

	public override string GetLostTargetText(LostCondition lostCondition)
	{
		return string.Format(Localization.Get("LostTarget"), TargetScore, Localization.Get(lostCondition.ToString()));
	}

	/// <summary>
	/// Also gives the board at least one cell and one character a cell.
	/// </summary>
	public override void CheckAndFix()
	{
		base.CheckAndFix();
		columns = Mathf.Max(1, columns);
		rows = Mathf.Max(1, rows);
		if (cells == null || cells.Length != columns * rows)
		{
			cells = new string('0', columns * rows);
		}
	}

	public override string GetStructureHash()
	{
		return Encryption.Sha1ToBase64(columns + "x" + rows + ":" + cells);
	}

	public override string Serialize()
	{
		var t = new JsonObject();
		t.Add("_t", "LevelConfig");
		t.Add("Campaign", Campaign.ToString());
		t.Add("Index", Index);
		AddText(t, "author", author);
		AddText(t, "authorEmail", authorEmail);
		AddText(t, "id", id);
		AddText(t, "description", description);
		t.Add("WinCondition", WinCondition.ToString());
		t.Add("TimeLimit", TimeLimit);
		t.Add("TargetScore", TargetScore);
		t.Add("MoveLimit", MoveLimit);
		t.Add("version", version);
		t.Add("columns", columns);
		t.Add("rows", rows);
		AddText(t, "cells", cells);
		t.Add("Star2Score", Star2Score);
		t.Add("Star3Score", Star3Score);
		t.Add("Star4Score", Star4Score);
		return t.ToString();
	}

	/// <summary>
	/// Fills the fields from the JSON form; a missing number or name keeps the field's value.
	/// </summary>
	public void Load(JsonObject source)
	{
		Campaign = ReadEnum(source, "Campaign", Campaign);
		Index = ReadInt(source, "Index", Index);
		author = source.GetString("author");
		authorEmail = source.GetString("authorEmail");
		id = source.GetString("id");
		description = source.GetString("description");
		WinCondition = ReadEnum(source, "WinCondition", WinCondition);
		TimeLimit = ReadInt(source, "TimeLimit", TimeLimit);
		TargetScore = ReadInt(source, "TargetScore", TargetScore);
		MoveLimit = ReadInt(source, "MoveLimit", MoveLimit);
		version = ReadInt(source, "version", version);
		columns = ReadInt(source, "columns", columns);
		rows = ReadInt(source, "rows", rows);
		cells = source.GetString("cells") ?? cells;
		Star2Score = ReadInt(source, "Star2Score", Star2Score);
		Star3Score = ReadInt(source, "Star3Score", Star3Score);
		Star4Score = ReadInt(source, "Star4Score", Star4Score);
	}

	static void AddText(JsonObject t, string key, string value)
	{
		if (value != null)
		{
			t.Add(key, value);
		}
	}

	static int ReadInt(JsonObject source, string key, int value)
	{
		return source.ContainsKey(key) ? (int)source.GetLong(key) : value;
	}

	static T ReadEnum<T>(JsonObject source, string key, T value)
	{
		string name = source.GetString(key);
		return string.IsNullOrEmpty(name) ? value : (T)Enum.Parse(typeof(T), name);
	}
}
