// Stand-in for the platform achievement service (Game Center style): records and prints each report.
using System;
using System.Collections.Generic;

// src/Braveland/AchievementHelper.cs imports this namespace; the service itself is global. A
// namespace reaches another assembly only through a type, hence the empty marker.
namespace GameCenter {
  internal static class Marker { }
}

public static class AchievementManager {
  /// <summary>Every report in order, as (id, progress 0..1); tests read and clear it.</summary>
  public static readonly List<(string id, float progress)> reports = new List<(string id, float progress)>();

  /// <summary>Reports the achievement as complete.</summary>
  public static void ReportAchievement(string id) {
    ReportAchievement(id, 1f);
  }

  /// <summary>Reports progress toward the achievement, a fraction in 0..1.</summary>
  public static void ReportAchievement(string id, float progress) {
    reports.Add((id, progress));
    Console.WriteLine("AchievementManager: " + id + " " + progress.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture));
  }
}
