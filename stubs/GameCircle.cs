// Stand-in for Amazon GameCircle, a sign-in and cloud service: the service, Whispersync's game data
// and the leaderboards, kept in memory on this machine.
using System;
using System.Collections.Generic;
using System.Linq;

// Nothing here raises ServiceNotReadyEvent (the service always starts) or OnNewCloudDataEvent (no
// other device sends cloud data).
#pragma warning disable 67, 414

public static class AGSClient
{
	private static bool ready;
	public static event Action ServiceReadyEvent;
	public static event Action<string> ServiceNotReadyEvent;

	/// <summary>Makes the service ready and raises ServiceReadyEvent.</summary>
	public static void Init(bool usesLeaderboards, bool usesAchievements, bool usesWhispersync)
	{
		ready = true;
		if (ServiceReadyEvent != null)
			ServiceReadyEvent();
	}

	public static bool IsServiceReady() { return ready; }

	internal static void Reset()
	{
		ready = false;
		ServiceReadyEvent = null;
		ServiceNotReadyEvent = null;
		AGSWhispersyncClient.Reset();
		AGSLeaderboardsClient.scores.Clear();
	}
}

public static class AGSWhispersyncClient
{
	private static readonly AGSGameDataMap data = new AGSGameDataMap();
	public static event Action OnNewCloudDataEvent;

	public static AGSGameDataMap GetGameData() { return data; }

	internal static void Reset()
	{
		data.numbers.Clear();
		OnNewCloudDataEvent = null;
	}
}

public class AGSGameDataMap
{
	internal readonly Dictionary<string, AGSSyncableNumber> numbers = new Dictionary<string, AGSSyncableNumber>();

	public AGSSyncableNumber GetHighestNumber(string name)
	{
		AGSSyncableNumber number;
		if (!numbers.TryGetValue(name, out number))
			numbers[name] = number = new AGSSyncableNumber();
		return number;
	}

	public void Dispose() { }
}

public class AGSSyncableNumber
{
	private long value;
	public int AsInt() { return (int)value; }
	/// <summary>A highest number keeps the largest value ever set.</summary>
	public void Set(long number) { value = Math.Max(value, number); }
	public void Dispose() { }
}

public static class AGSLeaderboardsClient
{
	internal static readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

	public static void SubmitScore(string leaderboardId, long score)
	{
		if (!scores.ContainsKey(leaderboardId))
			scores[leaderboardId] = new List<long>();
		scores[leaderboardId].Add(score);
	}

	/// <summary>Prints each leaderboard, best score first.</summary>
	public static void ShowLeaderboardsOverlay()
	{
		foreach (KeyValuePair<string, List<long>> board in scores)
			Console.WriteLine("Leaderboard " + board.Key + ": " + string.Join(", ", board.Value.OrderByDescending(s => s)));
	}
}
