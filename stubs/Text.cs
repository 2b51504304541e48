// Replacement for the Small Basic library's Text, Math, Array and Clock, written from the game's calls.
using System;

namespace Microsoft.SmallBasic.Library
{
  public static class Text
  {
    public static Primitive GetLength(Primitive text) => text.ToString().Length;

    public static Primitive GetSubText(Primitive text, Primitive start, Primitive length)
    {
      string s = text.ToString();
      int from = (int) start.Number - 1;
      if (from < 0 || from >= s.Length || length.Number < 1.0)
        return "";
      return s.Substring(from, System.Math.Min((int) length.Number, s.Length - from));
    }

    public static Primitive GetSubTextToEnd(Primitive text, Primitive start) => GetSubText(text, start, GetLength(text));

    public static Primitive GetIndexOf(Primitive text, Primitive subText) => text.ToString().IndexOf(subText.ToString(), StringComparison.Ordinal) + 1;

    public static Primitive StartsWith(Primitive text, Primitive subText) => text.ToString().StartsWith(subText.ToString(), StringComparison.Ordinal) ? "True" : "False";

    public static Primitive EndsWith(Primitive text, Primitive subText) => text.ToString().EndsWith(subText.ToString(), StringComparison.Ordinal) ? "True" : "False";

    public static Primitive GetCharacter(Primitive code) => ((char) code.Number).ToString();

    public static Primitive GetCharacterCode(Primitive character) => character.ToString().Length == 0 ? 0 : (int) character.ToString()[0];
  }

  public static class Math
  {
    private static readonly Random random = new Random();

    public static Primitive Sin(Primitive angle) => System.Math.Sin(angle.Number);

    public static Primitive Cos(Primitive angle) => System.Math.Cos(angle.Number);

    public static Primitive GetRadians(Primitive degrees) => degrees.Number * System.Math.PI / 180.0;

    public static Primitive SquareRoot(Primitive number) => System.Math.Sqrt(number.Number);

    public static Primitive Abs(Primitive number) => System.Math.Abs(number.Number);

    public static Primitive Round(Primitive number) => System.Math.Round(number.Number, MidpointRounding.AwayFromZero);

    public static Primitive GetRandomNumber(Primitive maxNumber)
    {
      lock (random)
        return random.Next(1, System.Math.Max(1, (int) maxNumber.Number) + 1);
    }
  }

  public static class Array
  {
    public static Primitive GetItemCount(Primitive array) => array.Items.Count;
  }

  public static class Clock
  {
    public static Primitive ElapsedMilliseconds => (double) (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond);
  }
}
