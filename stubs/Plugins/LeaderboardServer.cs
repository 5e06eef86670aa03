// Stands in for the leaderboard server behind MINEVELLeaderBoards: keeps the posted scores in memory and answers
// the best score of each name, all time or of the last seven days, highest first.
using System;
using System.Collections.Generic;

public static class LeaderboardServer
{
	struct Post { public string name; public int score; public DateTime time; }
	static readonly List<Post> posts = new List<Post>();

	public static void PostScore(string name, int score)
	{
		Post p = new Post();
		p.name = name;
		p.score = score;
		p.time = DateTime.UtcNow;
		posts.Add(p);
	}

	public static List<KeyValuePair<string, int>> Top(int count, bool lastWeekOnly)
	{
		Dictionary<string, int> best = new Dictionary<string, int>();
		foreach (Post p in posts)
		{
			int b;
			if (lastWeekOnly && p.time < DateTime.UtcNow.AddDays(-7)) continue;
			if (!best.TryGetValue(p.name, out b) || p.score > b) best[p.name] = p.score;
		}
		List<KeyValuePair<string, int>> rows = new List<KeyValuePair<string, int>>(best);
		rows.Sort(delegate(KeyValuePair<string, int> x, KeyValuePair<string, int> y) { return y.Value.CompareTo(x.Value); });
		return rows.Count > count ? rows.GetRange(0, count) : rows;
	}

	public static void Clear() { posts.Clear(); }
}
