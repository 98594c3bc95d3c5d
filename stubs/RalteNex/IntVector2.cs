// Stand-in for the maker's RalteNex utilities: an integer pair with value equality (used as a dictionary key).
using System;

namespace RalteNex {
  public struct IntVector2 : IEquatable<IntVector2> {
    public int x;
    public int y;

    public IntVector2(int x, int y) {
      this.x = x;
      this.y = y;
    }

    public bool Equals(IntVector2 other) {
      return x == other.x && y == other.y;
    }

    public override bool Equals(object obj) {
      return obj is IntVector2 && Equals((IntVector2)obj);
    }

    public override int GetHashCode() {
      return HashCode.Combine(x, y);
    }
  }
}
