/*
 * Stats are plain data objects derived from GameStat. A static Report helper on some of them
 * builds the object from its arguments, current rubies or progress, and passes it to
 * StatisticCollector.Report. The collector wraps each stat alone in a new GameUpdate and writes it
 * to the reporters registered so far, in registration order, so a reporter registered later misses
 * earlier stats. SupportEvent posts an ErrorRequest to the server.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Receives the game's stats; each partner may register its own.
/// </summary>
public abstract class AbstractStatisticReporter
{
	public abstract void Init ();

	public abstract void Write (GameUpdate gameUpdate);

	public abstract void Shutdown ();
}

public class GameUpdate
{
	public List<GameStat> stats = new List<GameStat> ();
}

public abstract class GameStat
{
}

public class LevelStat : GameStat
{
	public bool win;
	public int indexTotal, score, stars, startingRubies, deltaRubies, finalRubies;
}

public class UnregisterStat : GameStat
{
	public int maxLevel, goldAmount;
}

public class PurchaseItemStat : GameStat
{
	public string item;
	public int level, deltaAmount, finalAmount, startRubies, deltaRubies, finalRubies;

	public static void ReportPurchaseItem (string item, int level, int deltaAmount, int finalAmount, int startRubies, int deltaRubies, int finalRubies)
	{
		StatisticCollector.Report (new PurchaseItemStat () {
			item = item, level = level, deltaAmount = deltaAmount, finalAmount = finalAmount,
			startRubies = startRubies, deltaRubies = deltaRubies, finalRubies = finalRubies
		});
	}
}

public class PurchaseEventStat : GameStat
{
	public string productId, orderId, localizedPrice;
	public int maxLevelIndex, startAmount, deltaAmount, finalAmount;
}

public class ActivateBooster : GameStat
{
	public int indexTotal;
	public string boosterName;
	public int usedAmount, finalAmount, startingRubies, deltaRubies, finalRubies;
}

/// <summary>
/// The login stat: the rubies the player has at start.
/// </summary>
public class GameInit : GameStat
{
	public int diamonds;

	public static void ReportGameInit ()
	{
		StatisticCollector.Report (new GameInit () { diamonds = Wealth.Get (WealthType.RUBIES) });
	}
}

public class StartLevelStat : GameStat
{
	public int level, maxLevel, livesDelta, livesCount, goldStart, goldDelta, goldFinal;
}

public class InviteFriendStat : GameStat
{
	public string friendUid;
	public int friendCount, totalInvitedCount, maxLevel;

	public static void ReportFriendInvited (string uid, int friendCount, int totalInvitedCount)
	{
		// With no unlocked level found, the stat carries maxLevel 0.
		CampaignLevelIndex max = ProgressLogic.GetMaxUnlockedLevelAndCampaign ();
		StatisticCollector.Report (new InviteFriendStat () {
			friendUid = uid, friendCount = friendCount, totalInvitedCount = totalInvitedCount,
			maxLevel = max != null ? max.GetTotalIndex () : 0
		});
	}
}

/// <summary>
/// Hands each stat to every registered reporter and sends support messages to the server.
/// </summary>
public static class StatisticCollector
{
	static List<AbstractStatisticReporter> reporters = new List<AbstractStatisticReporter> ();

	public static void Register (AbstractStatisticReporter reporter)
	{
		// Init runs before the reporter is added, so it is initialized before its first Write;
		// registering one reporter twice makes it receive each stat twice.
		reporter.Init ();
		reporters.Add (reporter);
	}

	public static void Report (GameStat stat)
	{
		GameUpdate update = new GameUpdate ();
		update.stats.Add (stat);
		// With no reporters registered, the stat is dropped.
		foreach (AbstractStatisticReporter r in reporters) {
			r.Write (update);
		}
	}

	public static void SupportEvent (string message, bool critical)
	{
		// Only a success callback is given, so a failed send is just logged as a warning by
		// Server.Post.
		Server.SendPostRequest (new ErrorRequest () { message = message, critical = critical }, (WWWRequest r) => {
			Debug.Log ("Support event sent");
		});
	}
}
