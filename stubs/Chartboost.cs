// Stand-in for the Chartboost ad service: interstitials and the more-apps page, printed, not shown.
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
	public sealed class CBLocation
	{
		private readonly string name;
		private CBLocation(string name) { this.name = name; }
		public static readonly CBLocation GameOver = new CBLocation("Game Over");
		public override string ToString() { return name; }
	}

	public static class Chartboost
	{
		private static readonly HashSet<CBLocation> cached = new HashSet<CBLocation>();

		public static event Action<CBLocation> didCloseMoreApps;

		/// <summary>Makes an interstitial ready at location.</summary>
		public static void cacheInterstitial(CBLocation location) { cached.Add(location); }
		public static bool hasInterstitial(CBLocation location) { return cached.Contains(location); }

		/// <summary>Shows the ready interstitial, which is used up.</summary>
		public static void showInterstitial(CBLocation location)
		{
			if (cached.Remove(location))
				Console.WriteLine("Chartboost interstitial at " + location);
		}

		/// <summary>The page closes at once, raising didCloseMoreApps.</summary>
		public static void showMoreApps(CBLocation location)
		{
			Console.WriteLine("Chartboost more apps at " + location);
			if (didCloseMoreApps != null)
				didCloseMoreApps(location);
		}

		internal static void Reset()
		{
			cached.Clear();
			didCloseMoreApps = null;
		}
	}
}
