// The game's start: runs the program's own entry.
internal static class Start
{
  private static void Main() => _SmallBasicProgram._Main();
}
