/*
 * A process-wide flag that stays false until some code sets it.
 */
namespace LeopotamGroup.Common {
    public static class Globals {
        public static bool IsUILocked;
    }
}
