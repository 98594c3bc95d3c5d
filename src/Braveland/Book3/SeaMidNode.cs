/*
 * A sea node that always shows its sprite's start sprite, whatever event it holds.
 */
namespace Braveland.Book3
{
  public class SeaMidNode : Node
  {
    protected override string ResolveSpotSprite(NodeEvent e)
    {
      return _sprite.startSprite;
    }
  }
}
