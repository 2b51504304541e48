// One test for each of the game's jobs, on the built program as a new user plays it.
using System.Drawing;
using System.IO;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
  /// <summary>
  /// Black ground colour for a test level; the Player constructor fills each level's 960 by 720 png
  /// with the ground colour it is given.
  /// </summary>
  private static readonly Color Space = Color.Black;
  /// <summary>
  /// Level values for Player, whose constructor turns each semicolon into a CRLF line break of the
  /// level's .txt file; Far and AtStart differ only in their third and fourth lines.
  /// </summary>
  private const string Far = "0;1;900;60;0";
  private const string AtStart = "0;1;485;365;0";

  /// <summary>
  /// With two levels, the first button is where WaitForLevels looks (35,35) and the second is 30
  /// pixels lower, while 30 pixels below that the splash still shows, so no third button is drawn.
  /// </summary>
  [Fact]
  public void StartFadesInTheSplashAndShowsOneButtonPerLevelAndTheNicknameBox()
  {
    using (var player = new Player(("A", Space, Far), ("B", Space, Far)))
    {
      player.WaitForLevels();
      Bitmap screen = player.Screen();
      Assert.Equal(Player.Splash, player.At(screen, 480, 360));
      Assert.Equal(Player.Splash, player.At(screen, 959, 719));
      // The splash reaches (959,719), and the pixel diagonally past that corner must be black.
      Assert.Equal(Color.FromArgb(0, 0, 0), player.At(screen, 960, 720));
      Assert.True(player.At(screen, 35, 65).R > 200, "a second button");
      Assert.Equal(Player.Splash, player.At(screen, 35, 95));
      // As with the level buttons, only a red channel above 200 is checked here.
      Assert.True(player.At(screen, 740, 630).R > 200, "the nickname box");
    }
  }

  /// <summary>
  /// Level B gets its own ground and values; the test clicks the second button and checks what is
  /// drawn over the 16,16,16 ground.
  /// </summary>
  [Fact]
  public void ChoosingALevelDrawsItWithTheRocketCosmonautsAndShownHoles()
  {
    Color ground = Color.FromArgb(16, 16, 16);
    using (var player = new Player(("A", Space, Far), ("B", ground, "#gravity;0;#cosmonauts;2;200;150;700;500;#holes;3;-0.01;1;200;500;0.01;1;700;150;-0.01;0;480;600")))
    {
      player.WaitForLevels();
      player.Click(35, 65);
      player.WaitForFlight();
      Bitmap screen = player.Screen();
      // The ground now shows where the first button and the nickname box were, so neither of them
      // is visible any more.
      Assert.Equal(ground, player.At(screen, 35, 35));
      Assert.Equal(ground, player.At(screen, 740, 630));
      Assert.True(player.Sees(screen, 480, 360, Player.Red), "the rocket in the centre");
      // Sees accepts a match anywhere within 14 pixels of the point, so a shape need not be
      // centred exactly on it.
      Assert.True(player.Sees(screen, 200, 150, c => c.R > 200 && c.G > 200 && c.B < 80), "a cosmonaut");
      Assert.True(player.Sees(screen, 700, 500, c => c.R > 200 && c.G > 200 && c.B < 80), "a cosmonaut");
      Assert.True(player.Sees(screen, 200, 500, c => c.R > 100 && c.G < 50 && c.B > 100), "the black hole");
      Assert.True(player.Sees(screen, 700, 150, c => c.R < 50 && c.G > 200 && c.B > 200), "the white hole");
      // Only the bare ground is accepted at (480,600).
      Assert.Equal(ground, player.At(screen, 480, 600));
      // Player wrote Pilot as the settings file's only line before the start, and after a level is
      // chosen the first line must still read Pilot.
      Assert.Equal("Pilot", File.ReadAllLines(Path.Combine(player.Folder, "Game.settings"))[0]);
    }
  }

  [Fact]
  public void FlyingFollowsTheKeysGravityAndHolesWhileTheTitleCountsSeconds()
  {
    using (var player = Player.Choosing("A", Space, Far))
    {
      player.WaitForFlight();
      // Rocket gives the centre of all strongly red pixels, so this point moves when the rocket
      // does.
      PointF start = player.Rocket();
      double seconds = player.Seconds();
      // Right is held before Up, and after a further 300 ms the centre must lie more than 10
      // pixels to the right of where it started.
      player.Hold("Right", 450);
      player.Hold("Up", 400);
      Thread.Sleep(300);
      Assert.True(player.Rocket().X > start.X + 10, "the rocket turned right and flew along its nose");
      Assert.True(player.Seconds() > seconds, "the title counts the seconds");
    }
    // A second game, with other values for level A and no keys pressed, must drift more than 5
    // pixels left and down within one second.
    using (var player = Player.Choosing("A", Space, "5;1;900;60;1;-20;0;200;360"))
    {
      player.WaitForFlight();
      PointF start = player.Rocket();
      Thread.Sleep(1000);
      PointF now = player.Rocket();
      Assert.True(now.X < start.X - 5, "the hole on the left pulls");
      Assert.True(now.Y > start.Y + 5, "gravity pulls down");
    }
  }

  [Fact]
  public void CollectingTheLastCosmonautSaysTadaaaAndStartsTheLevelAgain()
  {
    using (var player = Player.Choosing("A", Space, AtStart))
    {
      // Message presses Return on each box it reads, so the second call reads the box that follows
      // the first one.
      Assert.Matches("^Tadaaa! [0-9.]+ vteřin\\.$", player.Message());
      Assert.StartsWith("Tadaaa! ", player.Message());
    }
  }

  [Theory]
  [InlineData(false)]
  [InlineData(true)]
  public void CrashingIntoABrightPixelOrOutOfTheWindowSaysNepovedloAndStartsAgain(bool flyOut)
  {
    // Without flying out, the ground is white; with it, the ground is black and Up is held for 2.5
    // seconds. In both cases the message must match the whole pattern.
    using (var player = Player.Choosing("A", flyOut ? Space : Color.White, Far))
    {
      if (flyOut)
      {
        player.WaitForFlight();
        player.Hold("Up", 2500);
      }
      Assert.Matches("^Nepovedlo! [0-9.]+ vteřin\\. Zkus to znovu\\.$", player.Message());
      // Only the white-ground case requires a second box, which must begin with the same word.
      if (!flyOut)
        Assert.StartsWith("Nepovedlo! ", player.Message());
    }
  }

  [Fact]
  public void AChangedLevelIsReportedAndItsScoreIsNotSent()
  {
    // The level named Level-01 must first bring the notice checked below, then two boxes that
    // begin like the one in the collecting test.
    using (var player = Player.Choosing("Level-01", Space, AtStart))
    {
      Assert.Equal("Level byl upraven. Skore nebude uloženo.", player.Message());
      Assert.StartsWith("Tadaaa! ", player.Message());
      Assert.StartsWith("Tadaaa! ", player.Message());
    }
  }

  [Fact]
  public void EscapeEndsTheProgram()
  {
    using (var player = Player.Choosing("A", Space, Far))
    {
      player.WaitForFlight();
      // Escape is held for 100 ms during flight. WaitForExit(5000) returns false if the game is
      // still running after five seconds.
      player.Hold("Escape", 100);
      Assert.True(player.Game.WaitForExit(5000), "the program ended");
    }
  }
}
