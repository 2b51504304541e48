// Replacement for the Small Basic library's File and Network, written from the game's calls. The game
// writes paths with '\'; they become this machine's separator where they reach the file system.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;

namespace Microsoft.SmallBasic.Library
{
  public static class File
  {
    internal static string Local(Primitive path) => path.ToString().Replace('\\', Path.DirectorySeparatorChar);

    /// <summary>
    /// The library's GetFiles gives full paths and FAILED for a missing folder. Here a missing
    /// folder throws, and each entry is the given path text followed by the bare file name.
    /// </summary>
    public static Primitive GetFiles(Primitive directoryPath)
    {
      Primitive files = "";
      int index = 0;
      foreach (string name in System.IO.Directory.GetFiles(Local(directoryPath)).Select(Path.GetFileName).OrderBy(name => name, StringComparer.Ordinal))
        files = Primitive.SetArrayValue(directoryPath.ToString() + name, files, ++index);
      return files;
    }

    public static Primitive ReadContents(Primitive filePath) => System.IO.File.Exists(Local(filePath)) ? System.IO.File.ReadAllText(Local(filePath)) : "";

    public static Primitive ReadLine(Primitive filePath, Primitive lineNumber)
    {
      string[] lines = System.IO.File.Exists(Local(filePath)) ? System.IO.File.ReadAllLines(Local(filePath)) : new string[0];
      int index = (int) lineNumber.Number - 1;
      return index >= 0 && index < lines.Length ? lines[index] : "";
    }

    public static void WriteLine(Primitive filePath, Primitive lineNumber, Primitive contents)
    {
      var lines = new List<string>(System.IO.File.Exists(Local(filePath)) ? System.IO.File.ReadAllLines(Local(filePath)) : new string[0]);
      while (lines.Count < lineNumber.Number)
        lines.Add("");
      lines[(int) lineNumber.Number - 1] = contents.ToString();
      System.IO.File.WriteAllLines(Local(filePath), lines);
    }

    public static Primitive GetSettingsFilePath() => Path.ChangeExtension(Assembly.GetEntryAssembly().Location, "settings");
  }

  public static class Network
  {
    public static Primitive GetWebPageContents(Primitive url)
    {
      try
      {
        using (var client = new WebClient())
          return client.DownloadString(url.ToString());
      }
      catch (Exception)
      {
        return "";
      }
    }
  }
}
