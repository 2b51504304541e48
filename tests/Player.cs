// Plays the built game as a new user would: a process of its own under the X display of the test command,
// in a folder of its own with the program, its images and sounds, and the levels that a test makes. It
// clicks and presses keys with xdotool, looks at the screen with import and copies the text of a message
// with Ctrl+C.
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using Xunit;

internal sealed class Player : IDisposable
{
  /// <summary>
  /// Read once when the class loads: the pixel at (480,360) of the splash image next to the tests,
  /// which the tests compare with screen pixels.
  /// </summary>
  internal static readonly Color Splash = new Bitmap(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "images", "splashscreen.jpg")).GetPixel(480, 360);
  /// <summary>
  /// A new folder for each Player, named by a fresh Guid, which Dispose deletes with everything in
  /// it.
  /// </summary>
  internal readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
  internal readonly Process Game;
  /// <summary>
  /// Offset of the game area on the screen. Every Screen call sets it, and Click, Hold and Message
  /// use the value from the most recent call, which is 0,0 until a screenshot has been taken.
  /// </summary>
  private int left, top;

  /// <summary>
  /// Copies the images, sounds, Game.exe and the library into Folder. It then writes each level as
  /// a png filled with its ground and a .txt file. For example, "0;1;900;60;0" becomes five lines.
  /// Last, it writes the settings file and starts the game.
  /// </summary>
  internal Player(params (string name, Color ground, string values)[] levels)
  {
    string program = AppDomain.CurrentDomain.BaseDirectory;
    foreach (string folder in new[] { "images", "sounds" })
    {
      Directory.CreateDirectory(Path.Combine(Folder, folder));
      foreach (string file in Directory.GetFiles(Path.Combine(program, folder)))
        File.Copy(file, Path.Combine(Folder, folder, Path.GetFileName(file)));
    }
    foreach (string file in new[] { "Game.exe", "SmallBasicLibrary.dll" })
      File.Copy(Path.Combine(program, file), Path.Combine(Folder, file));
    Directory.CreateDirectory(Path.Combine(Folder, "levels"));
    foreach (var level in levels)
    {
      using (var image = new Bitmap(960, 720))
      {
        using (Graphics graphics = Graphics.FromImage(image))
          graphics.Clear(level.ground);
        image.Save(Path.Combine(Folder, "levels", level.name + ".png"));
      }
      File.WriteAllText(Path.Combine(Folder, "levels", level.name + ".txt"), level.values.Replace(";", "\r\n"));
    }
    File.WriteAllText(Path.Combine(Folder, "Game.settings"), "Pilot\n");
    // The working directory is Folder, so relative paths used by the game resolve inside the copy
    // made above.
    Game = Process.Start(new ProcessStartInfo("mono", "Game.exe") { WorkingDirectory = Folder, UseShellExecute = false });
  }

  /// <summary>
  /// Standard output is read to the end before WaitForExit, since waiting first can stall a child
  /// process whose output fills the pipe.
  /// </summary>
  internal static string Run(string command, string arguments)
  {
    var start = new ProcessStartInfo(command, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
    using (Process process = Process.Start(start))
    {
      string output = process.StandardOutput.ReadToEnd();
      process.WaitForExit();
      return output;
    }
  }

  /// <summary>
  /// Calls done every 200 ms until it gives true, failing the test with the text "waited in vain:"
  /// and what once 20 seconds have passed.
  /// </summary>
  internal static void Until(Func<bool> done, string what)
  {
    for (var clock = Stopwatch.StartNew(); !done(); Thread.Sleep(200))
      Assert.True(clock.Elapsed.TotalSeconds < 20, "waited in vain: " + what);
  }

  /// <summary>
  /// Takes a PNG of the whole root window. It derives the offset assuming the 960 by 720 area is
  /// centred, using the 40 in the formula. On a 1920 by 1080 screen, left is 480 and top is
  /// (1080-760)/2 = 160.
  /// </summary>
  internal Bitmap Screen()
  {
    var start = new ProcessStartInfo("import", "-window root png:-") { UseShellExecute = false, RedirectStandardOutput = true };
    using (Process process = Process.Start(start))
    {
      // The stream stays open because a Bitmap made from a stream needs that stream for as long as
      // the Bitmap lives.
      var png = new MemoryStream();
      process.StandardOutput.BaseStream.CopyTo(png);
      process.WaitForExit();
      var screen = new Bitmap(png);
      left = (screen.Width - 960) / 2;
      top = (screen.Height - 720 - 40) / 2;
      return screen;
    }
  }

  internal Color At(Bitmap screen, int x, int y) => screen.GetPixel(left + x, top + y);

  /// <summary>
  /// Takes a fresh screenshot on every call, which also refreshes the offset.
  /// </summary>
  internal Color At(int x, int y) => At(Screen(), x, y);

  /// <summary>
  /// Scans the 29 by 29 square centred on (x,y) and stops at the first pixel that colour accepts.
  /// </summary>
  internal bool Sees(Bitmap screen, int x, int y, Func<Color, bool> colour)
  {
    for (int dx = -14; dx <= 14; dx++)
      for (int dy = -14; dy <= 14; dy++)
        if (colour(At(screen, x + dx, y + dy)))
          return true;
    return false;
  }

  internal static bool Red(Color color) => color.R > 200 && color.G < 80 && color.B < 80;

  /// <summary>
  /// Averages the positions of all red pixels in the 960 by 720 area, about 691,200 GetPixel calls,
  /// and fails the test if there are none.
  /// </summary>
  internal PointF Rocket()
  {
    Bitmap screen = Screen();
    float x = 0, y = 0, count = 0;
    for (int i = 0; i < 960; i++)
      for (int j = 0; j < 720; j++)
        if (Red(At(screen, i, j)))
        {
          x += i;
          y += j;
          count++;
        }
    Assert.True(count > 0, "no rocket on the screen");
    return new PointF(x / count, y / count);
  }

  // Starts the game with one level and chooses it.
  internal static Player Choosing(string name, Color ground, string values)
  {
    var player = new Player((name, ground, values));
    player.WaitForLevels();
    // Clicks the first button, the same point WaitForLevels watched.
    player.Click(35, 35);
    return player;
  }

  /// <summary>
  /// Each check takes a new screenshot, until the red channel at (35,35) is above 200.
  /// </summary>
  internal void WaitForLevels() => Until(() => At(35, 35).R > 200, "the level buttons");

  internal void Click(int x, int y) => Run("xdotool", $"mousemove {left + x} {top + y} click 1");

  /// <summary>
  /// Finds a visible window whose name ends in " seconds" and parses the second-to-last
  /// space-separated word with invariant culture; a title ending in "12.5 seconds" gives 12.5. With
  /// no such window it returns -1.
  /// </summary>
  internal double Seconds()
  {
    string title = Run("xdotool", "search --onlyvisible --name \" seconds$\" getwindowname %@").Trim();
    return title.Length == 0 ? -1 : double.Parse(title.Split(' ')[title.Split(' ').Length - 2], System.Globalization.CultureInfo.InvariantCulture);
  }

  internal void WaitForFlight() => Until(() => Seconds() >= 0, "the level to start");

  /// <summary>
  /// Moves the pointer to the centre of the game area, then holds the key down for the given time
  /// before releasing it.
  /// </summary>
  internal void Hold(string key, int milliseconds)
  {
    Run("xdotool", $"mousemove {left + 480} {top + 360} keydown {key}");
    Thread.Sleep(milliseconds);
    Run("xdotool", "keyup " + key);
  }

  /// <summary>
  /// Empties the clipboard and presses Ctrl+C with the pointer at (480,370). It repeats this until
  /// something is copied, so an old copy is never taken for a new box. Then it presses Return and
  /// returns the fourth line of the text, trimmed.
  /// </summary>
  internal string Message()
  {
    string text = "";
    Until(() =>
    {
      Run("sh", "-c \"xclip -selection clipboard -i < /dev/null > /dev/null\"");
      Run("xdotool", $"mousemove {left + 480} {top + 370} key ctrl+c");
      text = Run("sh", "-c \"xclip -o -selection clipboard 2> /dev/null\"");
      return text.Length > 0;
    }, "a message");
    Run("xdotool", "key Return");
    return text.Split('\n')[3].Trim();
  }

  /// <summary>
  /// Kills the game only if it is still running, then waits for it to exit before deleting the
  /// folder recursively.
  /// </summary>
  public void Dispose()
  {
    if (!Game.HasExited)
      Game.Kill();
    Game.WaitForExit();
    Directory.Delete(Folder, true);
  }
}
