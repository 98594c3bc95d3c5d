// Stand-in for the ad network: shows nothing, logs and counts the interstitials it was asked to show.
using System;

public static class AdNetwork {
  /// <summary>How many interstitials were requested; tests read and reset it.</summary>
  public static int interstitialRequests;

  public static void ShowInterstitial() {
    interstitialRequests++;
    Console.WriteLine("AdNetwork: interstitial requested (not shown)");
  }
}
