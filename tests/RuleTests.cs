// The rules that the jobs rest on, where a fault would slip past the job tests: the game's own routines
// run on values set as the game sets them.
using System;
using System.Reflection;
using Microsoft.SmallBasic.Library;
using Xunit;

public class RuleTests
{
  /// <summary>
  /// Resolves the compiled Small Basic program type by name from the Game assembly; if that
  /// assembly isn't loadable, GetType returns null and every test fails.
  /// </summary>
  private static readonly Type game = Type.GetType("_SmallBasicProgram, Game");

  /// <summary>
  /// Routines take no arguments, so input goes into a static field, the routine runs, and the same
  /// field is read back as the output.
  /// </summary>
  private static Primitive Run(string routine, string field, Primitive value)
  {
    // Delimeter is reset to one backslash before every run, so no test depends on what an earlier
    // one left there.
    game.GetField("delimeter", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, (Primitive) "\\");
    game.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
    game.GetMethod(routine, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
    return (Primitive) game.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
  }

  /// <summary>
  /// High hex digits 1, 2, 3 average to 2; low digits are ignored, so #0F0F0F gives 0.
  /// </summary>
  [Theory]
  [InlineData("#000000", "0")]
  [InlineData("#0F0F0F", "0")]
  [InlineData("#1F2F3F", "2")]
  [InlineData("#FFFFFF", "15")]
  public void TheColourTestAveragesTheHighDigitOfEachChannel(string color, string brightness) => Assert.Equal(brightness, Run("colortonumber", "color", color).ToString());

  [Fact]
  public void ALevelFileSkipsItsCommentLines()
  {
    // Five lines, three starting with #, leave 5 and -1 at indices 1 and 2.
    Primitive values = Run("obsahtoarray", "obsah", "#a\r\n#b\r\n5\r\n#c\r\n-1");
    Assert.Equal("2", Microsoft.SmallBasic.Library.Array.GetItemCount(values).ToString());
    Assert.Equal("5", Primitive.GetArrayValue(values, 1).ToString());
    Assert.Equal("-1", Primitive.GetArrayValue(values, 2).ToString());
  }

  /// <summary>
  /// Only the folders and the final .png are dropped; the inner dot stays.
  /// </summary>
  [Fact]
  public void ALevelButtonIsCaptionedWithTheFileNameWithoutPng() => Assert.Equal("My.Level", Run("pouzesoubor", "soubor", "C:\\games\\levels\\My.Level.png").ToString());
}
