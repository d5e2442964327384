// Stand-in for the Heyzap ads SDK (ads, not rebuilt): one rewarded video becomes available on
// Fetch and plays through the display listener on Show, then it is gone until fetched again.
using System.Collections.Generic;

namespace Heyzap
{
	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string state, string tag);
		static AdDisplayListener listener;
		static bool available;
		static HZIncentivizedAd() { UnityEngine.Host.Resetting += () => { listener = null; available = false; }; }

		public static void SetDisplayListener(AdDisplayListener l) { listener = l; }
		public static void Fetch()
		{
			if (available) return;
			available = true;
			listener?.Invoke("available", null);
		}
		public static bool IsAvailable() { return available; }
		public static void Show()
		{
			if (!available) return;
			available = false;
			listener?.Invoke("show", null);
			listener?.Invoke("incentivized_result_complete", null);
			listener?.Invoke("hide", null);
		}
	}

	public static class HeyzapAds
	{
		/// <summary>How often the mediation test suite was asked for (it has nothing to show here).</summary>
		public static int TestSuiteShown { get; private set; }
		public static void ShowMediationTestSuite() { TestSuiteShown++; }
	}
}
