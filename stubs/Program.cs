// Replacement for the Small Basic library's Program, SmallBasicApplication and TextWindow, written from
// the game's calls. The game never shows a text window, so TextWindow has nothing to pause.
using System;
using System.IO;
using System.Reflection;
using System.Threading;

namespace Microsoft.SmallBasic.Library
{
  public static class Program
  {
    public static Primitive Directory => Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

    public static void Delay(Primitive milliseconds) => Thread.Sleep((int) milliseconds.Number);

    public static void End() => Environment.Exit(0);
  }

  public static class TextWindow
  {
    public static void PauseIfVisible()
    {
    }
  }
}

namespace Microsoft.SmallBasic.Library.Internal
{
  public static class SmallBasicApplication
  {
    public static void BeginProgram() => GraphicsWindow.Window.GetHashCode();

    public static void EndProgram() => Program.End();
  }
}
