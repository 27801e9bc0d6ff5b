/*
 * Pairs a cursor type with an on or off flag, one entry of a cursor list.
 */
namespace SRInputInteractiveLib {
  public class ActiveCursorInfo {
    public CursorType type;
    public bool bActiveCursor;
    public ActiveCursorInfo(CursorType type, bool bActiveCursor) {
      this.type = type;
      this.bActiveCursor = bActiveCursor;
    }
  }
}
