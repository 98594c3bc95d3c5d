// Stand-in for the maker's framework: text helpers, particle references and the rate-this-app prompt.
using UnityEngine;

public static class PPText {
  public static bool IsNullOrWhiteSpace(string value) {
    return string.IsNullOrWhiteSpace(value);
  }

  /// <summary>
  /// The word form for n, Russian style, by its last digits: form1 for 1, 21, 101…; form2 for
  /// 2–4, 22–24…; form5 for 0, 5–20, 25–30… (11–14 always take form5).
  /// </summary>
  public static string Decline(int n, string form1, string form2, string form5) {
    var rest100 = n < 0 ? -(n % 100) : n % 100;
    if (rest100 >= 11 && rest100 <= 14) return form5;
    var rest10 = rest100 % 10;
    if (rest10 == 1) return form1;
    if (rest10 >= 2 && rest10 <= 4) return form2;
    return form5;
  }
}

/// <summary>
/// Starts and stops a particle effect. The stand-in draws no particles.
/// </summary>
public class ParticleReference : MonoBehaviour {
  public void Play() {
  }

  public void Stop() {
  }
}

namespace PPTech.IRate {
  /// <summary>
  /// The "rate this app" prompt. The stand-in shows nothing: TryShow prints the request.
  /// </summary>
  public class IRateManager {
    public static readonly IRateManager current = new IRateManager();

    public void TryShow() {
      Debug.Log("IRateManager: TryShow");
    }
  }
}
