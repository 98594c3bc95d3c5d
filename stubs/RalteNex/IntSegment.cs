// Stand-in for the maker's RalteNex utilities: a half-open integer span [start, end).
namespace RalteNex {
  public struct IntSegment {
    public int start;
    public int length;

    public IntSegment(int start, int length) {
      this.start = start;
      this.length = length;
    }

    public int end {
      get { return start + length; }
    }
  }
}
