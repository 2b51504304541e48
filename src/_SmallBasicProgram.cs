/*
 * Runs a keyboard-steered rocket game on the Small Basic library, with all state kept in static
 * Primitive fields that every method reads and writes. _Main sets up the window and asset paths
 * and fades in a splash image. It then calls showlevels, which shows one button per level image
 * and polls until the ButtonClicked handler levelchoosen has checksummed and parsed the chosen
 * level into checkpoint and hole arrays. _Main then draws the level image, calls init to place the
 * rocket and checkpoints, and loops every delay milliseconds: it applies thrust, hole forces and
 * gravity, collects checkpoints and ends a run on bright pixels or the window edge. A win or a
 * crash calls init again, while keydown and keyup only change acceleration and turn, which the
 * loop reads on its next frame.
 */
using Microsoft.SmallBasic.Library;
using Microsoft.SmallBasic.Library.Internal;

internal sealed class _SmallBasicProgram
{
  /// <summary>
  /// Mode flag compared as the strings "true" and "false". When "true", assets come from a web
  /// path, the level list holds one fixed entry, level text is split on ";" and the pixel read is
  /// replaced by a constant black colour.
  /// </summary>
  private static Primitive web;

  private static Primitive programname;

  private static Primitive path;

  /// <summary>
  /// Path separator that pouzesoubor strips up to when turning a level file path into a button
  /// caption.
  /// </summary>
  private static Primitive delimeter;

  /// <summary>
  /// Array of level file paths, indexed from 1; showlevels turns only the entries ending in ".png"
  /// into buttons.
  /// </summary>
  private static Primitive levely;

  private static Primitive image;

  private static Primitive splash;

  /// <summary>
  /// Loop counter shared by _Main, init, showlevels, levelchoosen and colortonumber; each loop sets
  /// it before use, so a method with an i loop must not be called from inside another method's i
  /// loop.
  /// </summary>
  private static Primitive i;

  private static Primitive lvl;

  /// <summary>
  /// Keyed array for the chosen level: "name" is the button caption, "path" is the image path,
  /// "system" and "sinslavy" are flags held as the strings "true" and "false". "path" is set last
  /// by levelchoosen and polled by showlevels.
  /// </summary>
  private static Primitive level;

  private static Primitive nicklabel;

  private static Primitive nickname;

  private static Primitive g;

  private static Primitive r;

  private static Primitive rocket;

  /// <summary>
  /// Rocket heading in degrees; 0 points up because the loop derives direction as (sin, -cos).
  /// </summary>
  private static Primitive angle;

  private static Primitive turn;

  private static Primitive direction;

  /// <summary>
  /// Velocity with keys "x" and "y"; each frame the loop moves the rocket by 5 * velocity * delay /
  /// 1000 pixels.
  /// </summary>
  private static Primitive velocity;

  private static Primitive acceleration;

  /// <summary>
  /// Frame time in milliseconds, used both as the Program.Delay wait and as the physics time step.
  /// </summary>
  private static Primitive delay;

  private static Primitive slowdown;

  private static Primitive len;

  /// <summary>
  /// Holes indexed from 1, each with "typ", signed strength "sila", "show", "x", "y" and a "shape"
  /// that init creates once.
  /// </summary>
  private static Primitive diry;

  private static Primitive dira_dir;

  private static Primitive x;

  private static Primitive y;

  private static Primitive dira_acc;

  private static Primitive gravity;

  private static Primitive all;

  /// <summary>
  /// Checkpoints indexed from 1: "x" and "y" come from the level file, while init sets "shape",
  /// "done", "angle" and "anglespeed".
  /// </summary>
  private static Primitive checkpointy;

  private static Primitive dx;

  private static Primitive dy;

  private static Primitive dist;

  private static Primitive endtime;

  private static Primitive seconds;

  private static Primitive starttime;

  /// <summary>
  /// First holds the pixel colour string, then colortonumber overwrites it with a number from 0 to
  /// 15.
  /// </summary>
  private static Primitive color;

  private static Primitive rocketsoundstart;

  private static Primitive j;

  private static Primitive soubor;

  private static Primitive button;

  /// <summary>
  /// Holds raw file text first; after obsahtoarray it is a 1-based array of level lines that
  /// levelchoosen walks with j.
  /// </summary>
  private static Primitive obsah;

  /// <summary>
  /// Keys "png_sum" and "txt_sum", filled by levelchoosen and compared by checkintegrity.
  /// </summary>
  private static Primitive checksum;

  private static Primitive pocet;

  private static Primitive b;

  private static Primitive coltonum;

  private static Primitive oldobsah;

  private static Primitive k;

  private static Primitive enter;

  private static Primitive pos;
  internal static void _Main()
  {
    SmallBasicApplication.BeginProgram();
    // Fixed to "false", so the local-file branches run throughout; every test of web switches
    // together.
    _SmallBasicProgram.web = "false";
    _SmallBasicProgram.programname = "Gravity Damnation 1.3";
    GraphicsWindow.Hide();
    GraphicsWindow.BackgroundColor = "black";
    GraphicsWindow.CanResize = "false";
    GraphicsWindow.Title = _SmallBasicProgram.programname;
    GraphicsWindow.Width = 960.0;
    GraphicsWindow.Height = 720.0;
    GraphicsWindow.Left = (Desktop.Width - 960.0) / 2.0;
    // 40 is taken off the desktop height before halving, which puts the window 20 px above centre;
    // for a 1080 px desktop, (1080 - 720 - 40) / 2 = 160.
    GraphicsWindow.Top = (Desktop.Height - 720.0 - 40.0) / 2.0;
    GraphicsWindow.BrushColor = "Black";
    if (Primitive.ConvertToBoolean(_SmallBasicProgram.web == "true"))
    {
      _SmallBasicProgram.path = Primitive.SetArrayValue("http://www.games.example/files/programy/GravityDamnation/images/", _SmallBasicProgram.path, "images");
      _SmallBasicProgram.path = Primitive.SetArrayValue("http://www.games.example/files/programy/GravityDamnation/levels/", _SmallBasicProgram.path, "levels");
      _SmallBasicProgram.path = Primitive.SetArrayValue("http://www.games.example/files/programy/GravityDamnation/sounds/", _SmallBasicProgram.path, "sounds");
      _SmallBasicProgram.delimeter = "/";
      // In web mode the list has only this one entry at index 1, so showlevels shows a single
      // button.
      _SmallBasicProgram.levely = Primitive.SetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.path, "levels") + (Primitive) "Level-02.png", _SmallBasicProgram.levely, 1.0);
    }
    else
    {
      _SmallBasicProgram.path = Primitive.SetArrayValue(Program.Directory + (Primitive) "\\images\\", _SmallBasicProgram.path, "images");
      _SmallBasicProgram.path = Primitive.SetArrayValue(Program.Directory + (Primitive) "\\levels\\", _SmallBasicProgram.path, "levels");
      _SmallBasicProgram.path = Primitive.SetArrayValue(Program.Directory + (Primitive) "\\sounds\\", _SmallBasicProgram.path, "sounds");
      _SmallBasicProgram.delimeter = "\\";
      // Returns every file in the levels folder, .txt files included; showlevels filters to .png.
      _SmallBasicProgram.levely = File.GetFiles(Primitive.GetArrayValue(_SmallBasicProgram.path, "levels"));
    }
    _SmallBasicProgram.image = Primitive.SetArrayValue(ImageList.LoadImage(Primitive.GetArrayValue(_SmallBasicProgram.path, "images") + (Primitive) "splashscreen.jpg"), _SmallBasicProgram.image, "splash");
    _SmallBasicProgram.image = Primitive.SetArrayValue(ImageList.LoadImage(Primitive.GetArrayValue(_SmallBasicProgram.path, "images") + (Primitive) "rocket.png"), _SmallBasicProgram.image, "rocket");
    _SmallBasicProgram.image = Primitive.SetArrayValue(ImageList.LoadImage(Primitive.GetArrayValue(_SmallBasicProgram.path, "images") + (Primitive) "cosmonaut.png"), _SmallBasicProgram.image, "cosmonaut");
    _SmallBasicProgram.image = Primitive.SetArrayValue(ImageList.LoadImage(Primitive.GetArrayValue(_SmallBasicProgram.path, "images") + (Primitive) "whitehole.png"), _SmallBasicProgram.image, "dira-bila");
    _SmallBasicProgram.image = Primitive.SetArrayValue(ImageList.LoadImage(Primitive.GetArrayValue(_SmallBasicProgram.path, "images") + (Primitive) "blackhole.png"), _SmallBasicProgram.image, "dira-cerna");
    _SmallBasicProgram.splash = Shapes.AddImage(Primitive.GetArrayValue(_SmallBasicProgram.image, "splash"));
    // The splash starts fully transparent so the loop below can fade it in once the window is
    // shown.
    Shapes.SetOpacity(_SmallBasicProgram.splash, 0.0);
    GraphicsWindow.Show();
    Program.Delay(1000.0);
    _SmallBasicProgram.i = 0.0;
    // Opacity runs from 0 to 100 in steps of 2: 51 steps of 20 ms, about a one-second fade.
    for (; Primitive.ConvertToBoolean(_SmallBasicProgram.i <= 100.0); _SmallBasicProgram.i += 2.0)
    {
      Shapes.SetOpacity(_SmallBasicProgram.splash, _SmallBasicProgram.i);
      Program.Delay(20.0);
    }
    Program.Delay(1000.0);
    Sound.PlayMusic("C20 D20 E20 F20 G20 A20 B20");
    // Registered before showlevels builds the buttons, because showlevels blocks until this
    // handler sets level "path".
    Controls.ButtonClicked += new SmallBasicCallback(_SmallBasicProgram.levelchoosen);
    // Only "name" is cleared here; "path" stays empty, which keeps the poll in showlevels waiting.
    _SmallBasicProgram.level = Primitive.SetArrayValue("", _SmallBasicProgram.level, "name");
    if (Primitive.ConvertToBoolean(_SmallBasicProgram.web == "false"))
    {
      GraphicsWindow.BrushColor = "white";
      _SmallBasicProgram.nicklabel = Shapes.AddText("Vaše přezdívka (jedno slovo)");
      Shapes.Move(_SmallBasicProgram.nicklabel, GraphicsWindow.Width - 230.0, GraphicsWindow.Height - 120.0);
      GraphicsWindow.BrushColor = "Black";
      _SmallBasicProgram.nickname = Controls.AddTextBox(GraphicsWindow.Width - 230.0, GraphicsWindow.Height - 100.0);
      Controls.SetTextBoxText(_SmallBasicProgram.nickname, File.ReadLine(File.GetSettingsFilePath(), 1.0));
    }
    _SmallBasicProgram.showlevels();
    // Keys are hooked up only after a level has been chosen, so earlier presses do not affect the
    // rocket.
    GraphicsWindow.KeyDown += new SmallBasicCallback(_SmallBasicProgram.keydown);
    GraphicsWindow.KeyUp += new SmallBasicCallback(_SmallBasicProgram.keyup);
    // Paints the level image onto the window background. The loop's GetPixel reads this image for
    // crash detection, so it must be drawn before the loop starts.
    GraphicsWindow.DrawImage(Primitive.GetArrayValue(_SmallBasicProgram.level, "path"), 0.0, 0.0);
    for (_SmallBasicProgram.i = 100.0; Primitive.ConvertToBoolean(_SmallBasicProgram.i >= 0.0); _SmallBasicProgram.i += -2.0)
    {
      Shapes.SetOpacity(_SmallBasicProgram.splash, _SmallBasicProgram.i);
      Program.Delay(20.0);
    }
    // The rocket shape must exist before init, which moves and rotates it.
    _SmallBasicProgram.rocket = Shapes.AddImage(Primitive.GetArrayValue(_SmallBasicProgram.image, "rocket"));
    _SmallBasicProgram.init();
    // Endless frame loop; the only exit is Program.End, which keyup calls on Escape.
    for (; 1.0 > 0.0; )
    {
      _SmallBasicProgram.angle += _SmallBasicProgram.turn;
      Shapes.Rotate(_SmallBasicProgram.rocket, _SmallBasicProgram.angle);
      // Unit heading vector: angle 0 gives (0, -1), pointing up on screen, and angle 90 gives (1,
      // 0), pointing right.
      _SmallBasicProgram.direction = Primitive.SetArrayValue(Math.Sin(Math.GetRadians(_SmallBasicProgram.angle)), _SmallBasicProgram.direction, "x");
      _SmallBasicProgram.direction = Primitive.SetArrayValue(-Math.Cos(Math.GetRadians(_SmallBasicProgram.angle)), _SmallBasicProgram.direction, "y");
      // Thrust: with acceleration 20 and delay 50, each frame adds 20 * 50 / 1000 = 1 along the
      // heading before damping.
      _SmallBasicProgram.velocity = Primitive.SetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.velocity, "x") + Primitive.GetArrayValue(_SmallBasicProgram.direction, "x") * _SmallBasicProgram.acceleration * _SmallBasicProgram.delay / 1000.0, _SmallBasicProgram.velocity, "x");
      // Damping by slowdown 0.99 per frame; without thrust, about 0.99^50 ≈ 0.6 of the speed
      // remains after 50 frames.
      _SmallBasicProgram.velocity = Primitive.SetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.velocity, "x") * _SmallBasicProgram.slowdown, _SmallBasicProgram.velocity, "x");
      _SmallBasicProgram.velocity = Primitive.SetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.velocity, "y") + Primitive.GetArrayValue(_SmallBasicProgram.direction, "y") * _SmallBasicProgram.acceleration * _SmallBasicProgram.delay / 1000.0, _SmallBasicProgram.velocity, "y");
      _SmallBasicProgram.velocity = Primitive.SetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.velocity, "y") * _SmallBasicProgram.slowdown, _SmallBasicProgram.velocity, "y");
      _SmallBasicProgram.len = Math.SquareRoot(Primitive.GetArrayValue(_SmallBasicProgram.velocity, "x") * Primitive.GetArrayValue(_SmallBasicProgram.velocity, "x") + Primitive.GetArrayValue(_SmallBasicProgram.velocity, "y") * Primitive.GetArrayValue(_SmallBasicProgram.velocity, "y"));
      // Below a speed of 0.01 the velocity is set to zero, so damping ends at rest instead of an
      // endless tiny drift.
      if (Primitive.ConvertToBoolean(_SmallBasicProgram.len < 0.01))
      {
        _SmallBasicProgram.velocity = Primitive.SetArrayValue(0.0, _SmallBasicProgram.velocity, "x");
        _SmallBasicProgram.velocity = Primitive.SetArrayValue(0.0, _SmallBasicProgram.velocity, "y");
      }
      for (_SmallBasicProgram.i = 1.0; Primitive.ConvertToBoolean(_SmallBasicProgram.i <= Array.GetItemCount(_SmallBasicProgram.diry)); _SmallBasicProgram.i += 1.0)
      {
        // Vector from the rocket to hole i, which the next lines normalise.
        _SmallBasicProgram.dira_dir = Primitive.SetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.diry, _SmallBasicProgram.i), "x") - _SmallBasicProgram.x, _SmallBasicProgram.dira_dir, "x");
        _SmallBasicProgram.dira_dir = Primitive.SetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.diry, _SmallBasicProgram.i), "y") - _SmallBasicProgram.y, _SmallBasicProgram.dira_dir, "y");
        _SmallBasicProgram.len = Math.SquareRoot(Primitive.GetArrayValue(_SmallBasicProgram.dira_dir, "x") * Primitive.GetArrayValue(_SmallBasicProgram.dira_dir, "x") + Primitive.GetArrayValue(_SmallBasicProgram.dira_dir, "y") * Primitive.GetArrayValue(_SmallBasicProgram.dira_dir, "y"));
        // Distance clamped to at least 5, so the inverse-square force stays finite and no division
        // by zero happens when the rocket sits on a hole.
        if (Primitive.ConvertToBoolean(_SmallBasicProgram.len < 5.0))
          _SmallBasicProgram.len = 5.0;
        _SmallBasicProgram.dira_dir = Primitive.SetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.dira_dir, "x") / _SmallBasicProgram.len, _SmallBasicProgram.dira_dir, "x");
        _SmallBasicProgram.dira_dir = Primitive.SetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.dira_dir, "y") / _SmallBasicProgram.len, _SmallBasicProgram.dira_dir, "y");
        // Inverse-square force with the sign flipped: a positive sila pushes away and a negative
        // sila pulls in. For sila 1 at 100 px, -1 * 100000 / 10000 = -10, which changes velocity
        // by 10 * 50 / 1000 = 0.5 away from the hole per frame.
        _SmallBasicProgram.dira_acc = -Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.diry, _SmallBasicProgram.i), "sila") * 100000.0 / (_SmallBasicProgram.len * _SmallBasicProgram.len);
        _SmallBasicProgram.velocity = Primitive.SetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.velocity, "x") + Primitive.GetArrayValue(_SmallBasicProgram.dira_dir, "x") * _SmallBasicProgram.dira_acc * _SmallBasicProgram.delay / 1000.0, _SmallBasicProgram.velocity, "x");
        _SmallBasicProgram.velocity = Primitive.SetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.velocity, "y") + Primitive.GetArrayValue(_SmallBasicProgram.dira_dir, "y") * _SmallBasicProgram.dira_acc * _SmallBasicProgram.delay / 1000.0, _SmallBasicProgram.velocity, "y");
      }
      // Gravity applies only when positive and adds to y, which points down on screen; a gravity
      // of 10 adds 0.5 per frame at delay 50.
      if (Primitive.ConvertToBoolean(_SmallBasicProgram.gravity > 0.0))
        _SmallBasicProgram.velocity = Primitive.SetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.velocity, "y") + _SmallBasicProgram.gravity * _SmallBasicProgram.delay / 1000.0, _SmallBasicProgram.velocity, "y");
      // At delay 50 this step is 5 * v * 50 / 1000 = v / 4 pixels per frame.
      _SmallBasicProgram.x += 5.0 * Primitive.GetArrayValue(_SmallBasicProgram.velocity, "x") * _SmallBasicProgram.delay / 1000.0;
      _SmallBasicProgram.y += 5.0 * Primitive.GetArrayValue(_SmallBasicProgram.velocity, "y") * _SmallBasicProgram.delay / 1000.0;
      // Centres the rocket image on (x, y) using the loaded image size.
      Shapes.Move(_SmallBasicProgram.rocket, _SmallBasicProgram.x - ImageList.GetWidthOfImage(Primitive.GetArrayValue(_SmallBasicProgram.image, "rocket")) / 2.0, _SmallBasicProgram.y - ImageList.GetHeightOfImage(Primitive.GetArrayValue(_SmallBasicProgram.image, "rocket")) / 2.0);
      // Count of collected checkpoints, rebuilt from zero on every frame.
      _SmallBasicProgram.all = 0.0;
      for (_SmallBasicProgram.i = 1.0; Primitive.ConvertToBoolean(_SmallBasicProgram.i <= Array.GetItemCount(_SmallBasicProgram.checkpointy)); _SmallBasicProgram.i += 1.0)
      {
        // Every checkpoint spins by its anglespeed degrees per frame, hidden ones included.
        _SmallBasicProgram.checkpointy = Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.checkpointy, _SmallBasicProgram.i), "angle") + Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.checkpointy, _SmallBasicProgram.i), "anglespeed"), Primitive.GetArrayValue(_SmallBasicProgram.checkpointy, _SmallBasicProgram.i), "angle"), _SmallBasicProgram.checkpointy, _SmallBasicProgram.i);
        Shapes.Rotate(Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.checkpointy, _SmallBasicProgram.i), "shape"), Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.checkpointy, _SmallBasicProgram.i), "angle"));
        // Only uncollected checkpoints are tested; "done" stays 1 until init resets it.
        if (Primitive.ConvertToBoolean(Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.checkpointy, _SmallBasicProgram.i), "done") != 1.0))
        {
          _SmallBasicProgram.dx = Math.Abs(Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.checkpointy, _SmallBasicProgram.i), "x") - _SmallBasicProgram.x);
          _SmallBasicProgram.dy = Math.Abs(Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.checkpointy, _SmallBasicProgram.i), "y") - _SmallBasicProgram.y);
          _SmallBasicProgram.dist = Math.SquareRoot(_SmallBasicProgram.dx * _SmallBasicProgram.dx + _SmallBasicProgram.dy * _SmallBasicProgram.dy);
          // Pickup radius is 15 px from the rocket centre to the checkpoint position.
          if (Primitive.ConvertToBoolean(_SmallBasicProgram.dist < 15.0))
          {
            Shapes.HideShape(Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.checkpointy, _SmallBasicProgram.i), "shape"));
            _SmallBasicProgram.checkpointy = Primitive.SetArrayValue(Primitive.SetArrayValue(1.0, Primitive.GetArrayValue(_SmallBasicProgram.checkpointy, _SmallBasicProgram.i), "done"), _SmallBasicProgram.checkpointy, _SmallBasicProgram.i);
            Sound.PlayChimes();
          }
        }
        if (Primitive.ConvertToBoolean(Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.checkpointy, _SmallBasicProgram.i), "done") == 1.0))
          _SmallBasicProgram.all += 1.0;
      }
      // A win needs every checkpoint done; a level with no checkpoints gives 0 == 0, so this
      // branch runs on its first frame.
      if (Primitive.ConvertToBoolean(_SmallBasicProgram.all == Array.GetItemCount(_SmallBasicProgram.checkpointy)))
      {
        Sound.Stop(Primitive.GetArrayValue(_SmallBasicProgram.path, "sounds") + (Primitive) "rocket-run.wav");
        _SmallBasicProgram.endtime = Clock.ElapsedMilliseconds;
        // Time counts from starttime, which init sets only after its own pauses.
        _SmallBasicProgram.seconds = (_SmallBasicProgram.endtime - _SmallBasicProgram.starttime) / 1000.0;
        Sound.PlayMusic("C20 D20 E20 F20 G20 A20 B20");
        GraphicsWindow.ShowMessage((Primitive) "Tadaaa! " + _SmallBasicProgram.seconds + (Primitive) " vteřin.", _SmallBasicProgram.programname);
        // A score is sent only in local mode, with a non-empty nickname, and when checkintegrity
        // matched the level files.
        if (Primitive.ConvertToBoolean(Primitive.op_And(Primitive.op_And(_SmallBasicProgram.web == "false", Controls.GetTextBoxText(_SmallBasicProgram.nickname) != ""), Primitive.GetArrayValue(_SmallBasicProgram.level, "sinslavy") == "true")))
        {
          GraphicsWindow.ShowMessage("Teď pošlu tvé skore na internet.", _SmallBasicProgram.programname);
          // The nickname is escaped with Uri.EscapeDataString for the query string; the returned
          // page is not used.
          Network.GetWebPageContents((Primitive) "http://www.games.example/gravity-damnation/insert-score/?nick=" + (Primitive) System.Uri.EscapeDataString(Controls.GetTextBoxText(_SmallBasicProgram.nickname).ToString()) + (Primitive) "&level=" + Primitive.GetArrayValue(_SmallBasicProgram.level, "name") + (Primitive) "&score=" + _SmallBasicProgram.seconds);
        }
        // Restarts the same level with fresh checkpoint angles and the timer reset.
        _SmallBasicProgram.init();
      }
      else
      {
        if (Primitive.ConvertToBoolean(_SmallBasicProgram.web == "true"))
        {
          // With this constant, colortonumber yields 0, so in web mode only leaving the window
          // ends a run.
          _SmallBasicProgram.color = "#000000";
        }
        else
        {
          // Reads the background pixel under the rocket centre, rounded to whole coordinates.
          _SmallBasicProgram.color = GraphicsWindow.GetPixel(Math.Round(_SmallBasicProgram.x), Math.Round(_SmallBasicProgram.y));
        }
        _SmallBasicProgram.colortonumber();
        // A crash happens when the averaged hex digit is above 1 or the centre leaves the window.
        // For example, "#1F1F1F" gives 1 and passes, while "#202020" gives 2 and crashes.
        if (Primitive.ConvertToBoolean(Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(_SmallBasicProgram.color > 1.0, _SmallBasicProgram.x < 0.0), _SmallBasicProgram.x > GraphicsWindow.Width), _SmallBasicProgram.y < 0.0), _SmallBasicProgram.y > GraphicsWindow.Height)))
        {
          Sound.Stop(Primitive.GetArrayValue(_SmallBasicProgram.path, "sounds") + (Primitive) "rocket-run.wav");
          _SmallBasicProgram.endtime = Clock.ElapsedMilliseconds;
          _SmallBasicProgram.seconds = (_SmallBasicProgram.endtime - _SmallBasicProgram.starttime) / 1000.0;
          GraphicsWindow.ShowMessage((Primitive) "Nepovedlo! " + _SmallBasicProgram.seconds + (Primitive) " vteřin. Zkus to znovu.", _SmallBasicProgram.programname);
          _SmallBasicProgram.init();
        }
      }
      if (Primitive.ConvertToBoolean(_SmallBasicProgram.acceleration > 0.0))
      {
        // While thrusting, the rocket sound is restarted once more than 10 s have passed since it
        // last started.
        if (Primitive.ConvertToBoolean(Clock.ElapsedMilliseconds - _SmallBasicProgram.rocketsoundstart > 10000.0))
        {
          Sound.Stop(Primitive.GetArrayValue(_SmallBasicProgram.path, "sounds") + (Primitive) "rocket-run.wav");
          Sound.Play(Primitive.GetArrayValue(_SmallBasicProgram.path, "sounds") + (Primitive) "rocket-run.wav");
          _SmallBasicProgram.rocketsoundstart = Clock.ElapsedMilliseconds;
        }
      }
      else
      {
        Sound.Stop(Primitive.GetArrayValue(_SmallBasicProgram.path, "sounds") + (Primitive) "rocket-run.wav");
        // Zero makes the next thrust frame's gap check pass at once, as long as the clock reading
        // exceeds 10000, so the sound starts immediately.
        _SmallBasicProgram.rocketsoundstart = 0.0;
      }
      if (Primitive.ConvertToBoolean(_SmallBasicProgram.web == "false"))
        GraphicsWindow.Title = _SmallBasicProgram.programname + (Primitive) " " + (Clock.ElapsedMilliseconds - _SmallBasicProgram.starttime) / 1000.0 + (Primitive) " seconds";
      // Sets the frame rate; because delay is also the physics step, changing it in init changes
      // both pace and motion per frame.
      Program.Delay(_SmallBasicProgram.delay);
    }
    TextWindow.PauseIfVisible();
    SmallBasicApplication.EndProgram();
  }

  /// <summary>
  /// Resets the rocket to the window centre at rest, facing up, and pauses about 1.1 s. It then
  /// re-shows and re-randomises every checkpoint, flying each out from the centre, and places the
  /// visible holes. After a further pause of about 2.1 s it records starttime. _Main calls it
  /// before the first frame, after each win and after each crash, and the loop relies on every
  /// field it sets.
  /// </summary>
  internal static void init()
  {
    _SmallBasicProgram.x = GraphicsWindow.Width / 2.0;
    _SmallBasicProgram.y = GraphicsWindow.Height / 2.0;
    _SmallBasicProgram.acceleration = 0.0;
    _SmallBasicProgram.velocity = Primitive.SetArrayValue(0.0, _SmallBasicProgram.velocity, "x");
    _SmallBasicProgram.velocity = Primitive.SetArrayValue(0.0, _SmallBasicProgram.velocity, "y");
    _SmallBasicProgram.direction = Primitive.SetArrayValue(1.0, _SmallBasicProgram.direction, "x");
    _SmallBasicProgram.direction = Primitive.SetArrayValue(0.0, _SmallBasicProgram.direction, "y");
    _SmallBasicProgram.slowdown = 0.99;
    _SmallBasicProgram.delay = 50.0;
    _SmallBasicProgram.turn = 0.0;
    _SmallBasicProgram.angle = 0.0;
    // Fixed offsets 11 and 14 centre the rocket here; the loop later centres it by the measured
    // image size instead.
    Shapes.Move(_SmallBasicProgram.rocket, _SmallBasicProgram.x - 11.0, _SmallBasicProgram.y - 14.0);
    Shapes.Rotate(_SmallBasicProgram.rocket, _SmallBasicProgram.angle);
    // i runs from 0 to 10: eleven waits of 100 ms before the checkpoints reappear.
    for (_SmallBasicProgram.i = 0.0; Primitive.ConvertToBoolean(_SmallBasicProgram.i <= 10.0); _SmallBasicProgram.i += 1.0)
      Program.Delay(100.0);
    for (_SmallBasicProgram.i = 1.0; Primitive.ConvertToBoolean(_SmallBasicProgram.i <= Array.GetItemCount(_SmallBasicProgram.checkpointy)); _SmallBasicProgram.i += 1.0)
    {
      // A shape is created only the first time; later calls reuse it, and ShowShape below undoes
      // the hiding done on pickup.
      if (Primitive.ConvertToBoolean(Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.checkpointy, _SmallBasicProgram.i), "shape") == ""))
      {
        _SmallBasicProgram.checkpointy = Primitive.SetArrayValue(Primitive.SetArrayValue(Shapes.AddImage(Primitive.GetArrayValue(_SmallBasicProgram.image, "cosmonaut")), Primitive.GetArrayValue(_SmallBasicProgram.checkpointy, _SmallBasicProgram.i), "shape"), _SmallBasicProgram.checkpointy, _SmallBasicProgram.i);
      }
      _SmallBasicProgram.checkpointy = Primitive.SetArrayValue(Primitive.SetArrayValue(0.0, Primitive.GetArrayValue(_SmallBasicProgram.checkpointy, _SmallBasicProgram.i), "done"), _SmallBasicProgram.checkpointy, _SmallBasicProgram.i);
      // GetRandomNumber gives 1 to max, so the angle is 1 to 360 and anglespeed is -9 to 10, where
      // 0 means no spin.
      _SmallBasicProgram.checkpointy = Primitive.SetArrayValue(Primitive.SetArrayValue(Math.GetRandomNumber(360.0), Primitive.GetArrayValue(_SmallBasicProgram.checkpointy, _SmallBasicProgram.i), "angle"), _SmallBasicProgram.checkpointy, _SmallBasicProgram.i);
      _SmallBasicProgram.checkpointy = Primitive.SetArrayValue(Primitive.SetArrayValue(Math.GetRandomNumber(20.0) - 10.0, Primitive.GetArrayValue(_SmallBasicProgram.checkpointy, _SmallBasicProgram.i), "anglespeed"), _SmallBasicProgram.checkpointy, _SmallBasicProgram.i);
      // Each checkpoint starts at the rocket centre and Animate slides it to its own position over
      // 1000 ms.
      Shapes.Move(Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.checkpointy, _SmallBasicProgram.i), "shape"), _SmallBasicProgram.x, _SmallBasicProgram.y);
      Shapes.Rotate(Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.checkpointy, _SmallBasicProgram.i), "shape"), Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.checkpointy, _SmallBasicProgram.i), "angle"));
      Shapes.ShowShape(Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.checkpointy, _SmallBasicProgram.i), "shape"));
      Shapes.Animate(Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.checkpointy, _SmallBasicProgram.i), "shape"), Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.checkpointy, _SmallBasicProgram.i), "x") - ImageList.GetWidthOfImage(Primitive.GetArrayValue(_SmallBasicProgram.image, "cosmonaut")) / 2.0, Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.checkpointy, _SmallBasicProgram.i), "y") - ImageList.GetHeightOfImage(Primitive.GetArrayValue(_SmallBasicProgram.image, "cosmonaut")) / 2.0, 1000.0);
    }
    for (_SmallBasicProgram.i = 1.0; Primitive.ConvertToBoolean(_SmallBasicProgram.i <= Array.GetItemCount(_SmallBasicProgram.diry)); _SmallBasicProgram.i += 1.0)
    {
      // Only holes with show equal to "1" get a visible shape; the rest stay invisible but still
      // push or pull in the main loop.
      if (Primitive.ConvertToBoolean(Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.diry, _SmallBasicProgram.i), "show") == "1"))
      {
        if (Primitive.ConvertToBoolean(Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.diry, _SmallBasicProgram.i), "shape") == ""))
        {
          // "dira-" plus typ ("bila" or "cerna") selects one of the two hole images keyed in
          // _Main.
          _SmallBasicProgram.diry = Primitive.SetArrayValue(Primitive.SetArrayValue(Shapes.AddImage(Primitive.GetArrayValue(_SmallBasicProgram.image, (Primitive) "dira-" + Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.diry, _SmallBasicProgram.i), "typ"))), Primitive.GetArrayValue(_SmallBasicProgram.diry, _SmallBasicProgram.i), "shape"), _SmallBasicProgram.diry, _SmallBasicProgram.i);
        }
        Shapes.Move(Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.diry, _SmallBasicProgram.i), "shape"), Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.diry, _SmallBasicProgram.i), "x") - ImageList.GetWidthOfImage(Primitive.GetArrayValue(_SmallBasicProgram.image, (Primitive) "dira-" + Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.diry, _SmallBasicProgram.i), "typ"))) / 2.0, Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.diry, _SmallBasicProgram.i), "y") - ImageList.GetWidthOfImage(Primitive.GetArrayValue(_SmallBasicProgram.image, (Primitive) "dira-" + Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.diry, _SmallBasicProgram.i), "typ"))) / 2.0);
        Shapes.ShowShape(Primitive.GetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.diry, _SmallBasicProgram.i), "shape"));
      }
    }
    // Twenty-one waits of 100 ms; starttime is taken afterwards, so the timer leaves out the
    // pauses and the fly-out animation.
    for (_SmallBasicProgram.i = 0.0; Primitive.ConvertToBoolean(_SmallBasicProgram.i <= 20.0); _SmallBasicProgram.i += 1.0)
      Program.Delay(100.0);
    _SmallBasicProgram.starttime = Clock.ElapsedMilliseconds;
  }

  /// <summary>
  /// Shows one button per .png level entry, then blocks until levelchoosen sets level "path". It
  /// then hides the buttons and, in local mode, saves the nickname and hides its controls.
  /// </summary>
  internal static void showlevels()
  {
    // j counts buttons apart from i, so skipped non-.png files leave no gaps; button k sits at
    // (30, 30 * k).
    for (_SmallBasicProgram.j = 1.0, _SmallBasicProgram.i = 1.0; Primitive.ConvertToBoolean(_SmallBasicProgram.i <= Array.GetItemCount(_SmallBasicProgram.levely)); _SmallBasicProgram.i += 1.0)
    {
      _SmallBasicProgram.soubor = Primitive.GetArrayValue(_SmallBasicProgram.levely, _SmallBasicProgram.i);
      if (Primitive.ConvertToBoolean(Text.EndsWith(_SmallBasicProgram.soubor, ".png")))
      {
        // Rewrites soubor in place from a full path into the caption, which levelchoosen later
        // uses to rebuild the file names.
        _SmallBasicProgram.pouzesoubor();
        _SmallBasicProgram.button = Primitive.SetArrayValue(Controls.AddButton(_SmallBasicProgram.soubor, 30.0, _SmallBasicProgram.j * 30.0), _SmallBasicProgram.button, _SmallBasicProgram.j);
        _SmallBasicProgram.j += 1.0;
      }
    }
    // Polls every 100 ms; the wait ends only when levelchoosen assigns "path" as its last step,
    // after every array has been filled.
    while (Primitive.ConvertToBoolean(Primitive.GetArrayValue(_SmallBasicProgram.level, "path") == ""))
      Program.Delay(100.0);
    for (_SmallBasicProgram.i = 1.0; Primitive.ConvertToBoolean(_SmallBasicProgram.i <= Array.GetItemCount(_SmallBasicProgram.button)); _SmallBasicProgram.i += 1.0)
      Controls.HideControl(Primitive.GetArrayValue(_SmallBasicProgram.button, _SmallBasicProgram.i));
    if (Primitive.ConvertToBoolean(_SmallBasicProgram.web == "false"))
    {
      File.WriteLine(File.GetSettingsFilePath(), 1.0, Controls.GetTextBoxText(_SmallBasicProgram.nickname));
      Controls.HideControl(_SmallBasicProgram.nickname);
      Shapes.HideShape(_SmallBasicProgram.nicklabel);
    }
  }

  /// <summary>
  /// Strips directory parts and the four-character extension from soubor in place; for example,
  /// "C:\g\levels\Level-01.png" becomes "Level-01". Text.GetIndexOf is 1-based and returns 0 when
  /// the delimiter is absent, so the loop stops once no separator remains past the first character.
  /// </summary>
  internal static void pouzesoubor()
  {
    for (; Primitive.ConvertToBoolean(Text.GetIndexOf(_SmallBasicProgram.soubor, _SmallBasicProgram.delimeter) > 0.0); )
      _SmallBasicProgram.soubor = Text.GetSubText(_SmallBasicProgram.soubor, Text.GetIndexOf(_SmallBasicProgram.soubor, _SmallBasicProgram.delimeter) + 1.0, Text.GetLength(_SmallBasicProgram.soubor) - Text.GetIndexOf(_SmallBasicProgram.soubor, "\\"));
    // Drops the last four characters, the ".png" that showlevels required before calling.
    _SmallBasicProgram.soubor = Text.GetSubText(_SmallBasicProgram.soubor, 1.0, Text.GetLength(_SmallBasicProgram.soubor) - 4.0);
  }

  /// <summary>
  /// ButtonClicked handler: it builds the .png and .txt paths from the caption, checksums both
  /// files and parses the text into gravity, checkpoints and holes. It assigns "path" last, which
  /// releases the wait in showlevels.
  /// </summary>
  internal static void levelchoosen()
  {
    _SmallBasicProgram.level = Primitive.SetArrayValue(Controls.GetButtonCaption(Controls.LastClickedButton), _SmallBasicProgram.level, "name");
    _SmallBasicProgram.lvl = Primitive.GetArrayValue(_SmallBasicProgram.path, "levels") + Primitive.GetArrayValue(_SmallBasicProgram.level, "name") + (Primitive) ".png";
    _SmallBasicProgram.soubor = Primitive.GetArrayValue(_SmallBasicProgram.path, "levels") + Primitive.GetArrayValue(_SmallBasicProgram.level, "name") + (Primitive) ".txt";
    // "system" is "true" when the name starts with "Level-" and characters 7 and 8, read as a
    // number, are below 11: "Level-03" gives 3 and "true", "Level-12" gives "false".
    // Text.StartsWith returns the string "True".
    if (Primitive.ConvertToBoolean(Primitive.op_And(Text.StartsWith(Primitive.GetArrayValue(_SmallBasicProgram.level, "name"), "Level-") == "True", Text.GetSubText(Primitive.GetArrayValue(_SmallBasicProgram.level, "name"), 7.0, 2.0) + 0.0 < 11.0)))
      _SmallBasicProgram.level = Primitive.SetArrayValue("true", _SmallBasicProgram.level, "system");
    else
      _SmallBasicProgram.level = Primitive.SetArrayValue("false", _SmallBasicProgram.level, "system");
    _SmallBasicProgram.obsah = File.ReadContents(_SmallBasicProgram.lvl);
    _SmallBasicProgram.checksum = Primitive.SetArrayValue(0.0, _SmallBasicProgram.checksum, "png_sum");
    // Adds the character code of every fourth character (positions 1, 5, 9, …) of the image file
    // read as text.
    for (_SmallBasicProgram.i = 1.0; Primitive.ConvertToBoolean(_SmallBasicProgram.i <= Text.GetLength(_SmallBasicProgram.obsah)); _SmallBasicProgram.i += 4.0)
      _SmallBasicProgram.checksum = Primitive.SetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.checksum, "png_sum") + Text.GetCharacterCode(Text.GetSubText(_SmallBasicProgram.obsah, _SmallBasicProgram.i, 1.0)), _SmallBasicProgram.checksum, "png_sum");
    _SmallBasicProgram.obsah = File.ReadContents(_SmallBasicProgram.soubor);
    _SmallBasicProgram.checksum = Primitive.SetArrayValue(0.0, _SmallBasicProgram.checksum, "txt_sum");
    // Adds the code of every character of the level text file.
    for (_SmallBasicProgram.i = 1.0; Primitive.ConvertToBoolean(_SmallBasicProgram.i <= Text.GetLength(_SmallBasicProgram.obsah)); _SmallBasicProgram.i += 1.0)
      _SmallBasicProgram.checksum = Primitive.SetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.checksum, "txt_sum") + Text.GetCharacterCode(Text.GetSubText(_SmallBasicProgram.obsah, _SmallBasicProgram.i, 1.0)), _SmallBasicProgram.checksum, "txt_sum");
    // Reset before checkintegrity, which can only set it to "true".
    _SmallBasicProgram.level = Primitive.SetArrayValue("false", _SmallBasicProgram.level, "sinslavy");
    _SmallBasicProgram.checkintegrity();
    // In web mode, loadlevelfromweb replaces obsah only for one level; for any other level, obsah
    // keeps the text read for the checksum.
    if (Primitive.ConvertToBoolean(_SmallBasicProgram.web == "true"))
      _SmallBasicProgram.loadlevelfromweb();
    else
      _SmallBasicProgram.obsah = File.ReadContents(_SmallBasicProgram.soubor);
    // After this call, obsah is the 1-based line array, and j walks it as a cursor through the
    // steps below.
    _SmallBasicProgram.obsahtoarray();
    _SmallBasicProgram.j = 1.0;
    // Expected order: gravity, checkpoint count N, then N lines each of x and y, then hole count
    // M, then sila, show, x and y for each hole.
    _SmallBasicProgram.gravity = Primitive.GetArrayValue(_SmallBasicProgram.obsah, _SmallBasicProgram.j);
    _SmallBasicProgram.j += 1.0;
    _SmallBasicProgram.pocet = Primitive.GetArrayValue(_SmallBasicProgram.obsah, _SmallBasicProgram.j);
    _SmallBasicProgram.j += 1.0;
    for (_SmallBasicProgram.i = 1.0; Primitive.ConvertToBoolean(_SmallBasicProgram.i <= _SmallBasicProgram.pocet); _SmallBasicProgram.i += 1.0)
    {
      _SmallBasicProgram.checkpointy = Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.obsah, _SmallBasicProgram.j), Primitive.GetArrayValue(_SmallBasicProgram.checkpointy, _SmallBasicProgram.i), "x"), _SmallBasicProgram.checkpointy, _SmallBasicProgram.i);
      _SmallBasicProgram.j += 1.0;
      _SmallBasicProgram.checkpointy = Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.obsah, _SmallBasicProgram.j), Primitive.GetArrayValue(_SmallBasicProgram.checkpointy, _SmallBasicProgram.i), "y"), _SmallBasicProgram.checkpointy, _SmallBasicProgram.i);
      _SmallBasicProgram.j += 1.0;
    }
    _SmallBasicProgram.pocet = Primitive.GetArrayValue(_SmallBasicProgram.obsah, _SmallBasicProgram.j);
    // diry is cleared before filling, so hole entries from an earlier parse do not remain.
    _SmallBasicProgram.diry = 0.0;
    _SmallBasicProgram.j += 1.0;
    for (_SmallBasicProgram.i = 1.0; Primitive.ConvertToBoolean(_SmallBasicProgram.i <= _SmallBasicProgram.pocet); _SmallBasicProgram.i += 1.0)
    {
      // The sign of sila picks the image: negative gives "cerna", zero or positive gives "bila".
      if (Primitive.ConvertToBoolean(Primitive.GetArrayValue(_SmallBasicProgram.obsah, _SmallBasicProgram.j) < 0.0))
        _SmallBasicProgram.diry = Primitive.SetArrayValue(Primitive.SetArrayValue("cerna", Primitive.GetArrayValue(_SmallBasicProgram.diry, _SmallBasicProgram.i), "typ"), _SmallBasicProgram.diry, _SmallBasicProgram.i);
      else
        _SmallBasicProgram.diry = Primitive.SetArrayValue(Primitive.SetArrayValue("bila", Primitive.GetArrayValue(_SmallBasicProgram.diry, _SmallBasicProgram.i), "typ"), _SmallBasicProgram.diry, _SmallBasicProgram.i);
      // Adding 0.0 stores sila as a number rather than as the raw text.
      _SmallBasicProgram.diry = Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.obsah, _SmallBasicProgram.j) + 0.0, Primitive.GetArrayValue(_SmallBasicProgram.diry, _SmallBasicProgram.i), "sila"), _SmallBasicProgram.diry, _SmallBasicProgram.i);
      _SmallBasicProgram.j += 1.0;
      _SmallBasicProgram.diry = Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.obsah, _SmallBasicProgram.j) + 0.0, Primitive.GetArrayValue(_SmallBasicProgram.diry, _SmallBasicProgram.i), "show"), _SmallBasicProgram.diry, _SmallBasicProgram.i);
      _SmallBasicProgram.j += 1.0;
      _SmallBasicProgram.diry = Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.obsah, _SmallBasicProgram.j), Primitive.GetArrayValue(_SmallBasicProgram.diry, _SmallBasicProgram.i), "x"), _SmallBasicProgram.diry, _SmallBasicProgram.i);
      _SmallBasicProgram.j += 1.0;
      _SmallBasicProgram.diry = Primitive.SetArrayValue(Primitive.SetArrayValue(Primitive.GetArrayValue(_SmallBasicProgram.obsah, _SmallBasicProgram.j), Primitive.GetArrayValue(_SmallBasicProgram.diry, _SmallBasicProgram.i), "y"), _SmallBasicProgram.diry, _SmallBasicProgram.i);
      _SmallBasicProgram.j += 1.0;
    }
    // Set only after all arrays are complete, so the main loop never starts on a half-parsed
    // level.
    _SmallBasicProgram.level = Primitive.SetArrayValue(_SmallBasicProgram.lvl, _SmallBasicProgram.level, "path");
  }

  /// <summary>
  /// Pressing Up sets acceleration to 20, and Left or Right sets turn to -10 or 10 degrees per
  /// frame; the values hold until keyup clears them.
  /// </summary>
  internal static void keydown()
  {
    if (Primitive.ConvertToBoolean(GraphicsWindow.LastKey == "Up"))
      _SmallBasicProgram.acceleration = 20.0;
    if (Primitive.ConvertToBoolean(GraphicsWindow.LastKey == "Left"))
      _SmallBasicProgram.turn = -10.0;
    if (Primitive.ConvertToBoolean(GraphicsWindow.LastKey == "Right"))
      _SmallBasicProgram.turn = 10.0;
  }

  /// <summary>
  /// Releasing Up stops thrust, and releasing either arrow zeroes turn even while the other arrow
  /// is held. Escape ends the program, which is the only way out of the endless loop in _Main.
  /// </summary>
  internal static void keyup()
  {
    if (Primitive.ConvertToBoolean(GraphicsWindow.LastKey == "Up"))
      _SmallBasicProgram.acceleration = 0.0;
    if (Primitive.ConvertToBoolean(GraphicsWindow.LastKey == "Left"))
      _SmallBasicProgram.turn = 0.0;
    if (Primitive.ConvertToBoolean(GraphicsWindow.LastKey == "Right"))
      _SmallBasicProgram.turn = 0.0;
    if (Primitive.ConvertToBoolean(GraphicsWindow.LastKey == "Escape"))
      Program.End();
  }

  /// <summary>
  /// Turns the "#RRGGBB" string in color into the average of the first hex digit of each channel, a
  /// value from 0 to 15. For example, "#A03010" gives (10 + 3 + 1) / 3 ≈ 4.67.
  /// </summary>
  internal static void colortonumber()
  {
    _SmallBasicProgram.r = Text.GetSubText(_SmallBasicProgram.color, 2.0, 1.0);
    _SmallBasicProgram.g = Text.GetSubText(_SmallBasicProgram.color, 4.0, 1.0);
    _SmallBasicProgram.b = Text.GetSubText(_SmallBasicProgram.color, 6.0, 1.0);
    // The digit table is rebuilt on each call: 0 to 9 map to themselves and A to F map to 10 to
    // 15.
    for (_SmallBasicProgram.i = 0.0; Primitive.ConvertToBoolean(_SmallBasicProgram.i <= 9.0); _SmallBasicProgram.i += 1.0)
      _SmallBasicProgram.coltonum = Primitive.SetArrayValue(_SmallBasicProgram.i, _SmallBasicProgram.coltonum, _SmallBasicProgram.i);
    _SmallBasicProgram.coltonum = Primitive.SetArrayValue(10.0, _SmallBasicProgram.coltonum, "A");
    _SmallBasicProgram.coltonum = Primitive.SetArrayValue(11.0, _SmallBasicProgram.coltonum, "B");
    _SmallBasicProgram.coltonum = Primitive.SetArrayValue(12.0, _SmallBasicProgram.coltonum, "C");
    _SmallBasicProgram.coltonum = Primitive.SetArrayValue(13.0, _SmallBasicProgram.coltonum, "D");
    _SmallBasicProgram.coltonum = Primitive.SetArrayValue(14.0, _SmallBasicProgram.coltonum, "E");
    _SmallBasicProgram.coltonum = Primitive.SetArrayValue(15.0, _SmallBasicProgram.coltonum, "F");
    _SmallBasicProgram.color = (Primitive.GetArrayValue(_SmallBasicProgram.coltonum, _SmallBasicProgram.r) + Primitive.GetArrayValue(_SmallBasicProgram.coltonum, _SmallBasicProgram.g) + Primitive.GetArrayValue(_SmallBasicProgram.coltonum, _SmallBasicProgram.b)) / 3.0;
  }

  /// <summary>
  /// Splits obsah into a 1-based array of lines on the separator, skipping lines that start with
  /// "#". The text after the last separator always becomes the final element.
  /// </summary>
  internal static void obsahtoarray()
  {
    _SmallBasicProgram.oldobsah = _SmallBasicProgram.obsah;
    _SmallBasicProgram.obsah = "";
    _SmallBasicProgram.k = 1.0;
    if (Primitive.ConvertToBoolean(_SmallBasicProgram.web == "true"))
    {
      _SmallBasicProgram.enter = ";";
    }
    else
    {
      // Local level files must use CR LF line ends; without them, the whole text ends up in
      // element 1.
      _SmallBasicProgram.enter = Text.GetCharacter(13.0) + Text.GetCharacter(10.0);
    }
    // The update cuts oldobsah just past the separator at pos, which the loop body has already set
    // for this pass.
    for (; Primitive.ConvertToBoolean(Text.GetIndexOf(_SmallBasicProgram.oldobsah, _SmallBasicProgram.enter) > 0.0); _SmallBasicProgram.oldobsah = Text.GetSubTextToEnd(_SmallBasicProgram.oldobsah, _SmallBasicProgram.pos + Text.GetLength(_SmallBasicProgram.enter)))
    {
      _SmallBasicProgram.pos = Text.GetIndexOf(_SmallBasicProgram.oldobsah, _SmallBasicProgram.enter);
      if (Primitive.ConvertToBoolean(Text.StartsWith(_SmallBasicProgram.oldobsah, "#") != "True"))
      {
        // Keeps the text before the separator, without the separator itself.
        _SmallBasicProgram.obsah = Primitive.SetArrayValue(Text.GetSubText(_SmallBasicProgram.oldobsah, 1.0, _SmallBasicProgram.pos - 1.0), _SmallBasicProgram.obsah, _SmallBasicProgram.k);
        _SmallBasicProgram.k += 1.0;
      }
    }
    // The remainder is stored without the "#" check, even when it is empty; for the built-in web
    // string, the trailing "0" becomes the last element and is read as the hole count.
    _SmallBasicProgram.obsah = Primitive.SetArrayValue(_SmallBasicProgram.oldobsah, _SmallBasicProgram.obsah, _SmallBasicProgram.k);
  }

  /// <summary>
  /// Replaces obsah with a built-in ";"-separated level only when soubor is the Level-02 text path.
  /// Parsed, it gives gravity 0, 7 checkpoints from (100, 100) to (750, 300) and 0 holes.
  /// </summary>
  internal static void loadlevelfromweb()
  {
    if (Primitive.ConvertToBoolean(Primitive.GetArrayValue(_SmallBasicProgram.path, "levels") + (Primitive) "Level-02.txt" == _SmallBasicProgram.soubor))
      _SmallBasicProgram.obsah = "0;7;100;100;800;100;100;600;800;600;450;100;150;300;750;300;0";
  }

  /// <summary>
  /// Sets sinslavy to "true" only when the name is one of Level-01 to Level-10 and both sums equal
  /// the fixed pair listed for that name. Since the names differ, at most one test can match.
  /// </summary>
  internal static void checkintegrity()
  {
    if (Primitive.ConvertToBoolean(Primitive.op_And(Primitive.op_And(Primitive.GetArrayValue(_SmallBasicProgram.level, "name") == "Level-01", Primitive.GetArrayValue(_SmallBasicProgram.checksum, "png_sum") == 818825522.0), Primitive.GetArrayValue(_SmallBasicProgram.checksum, "txt_sum") == 62655.0)))
      _SmallBasicProgram.level = Primitive.SetArrayValue("true", _SmallBasicProgram.level, "sinslavy");
    if (Primitive.ConvertToBoolean(Primitive.op_And(Primitive.op_And(Primitive.GetArrayValue(_SmallBasicProgram.level, "name") == "Level-02", Primitive.GetArrayValue(_SmallBasicProgram.checksum, "png_sum") == 2519374795.0), Primitive.GetArrayValue(_SmallBasicProgram.checksum, "txt_sum") == 48590.0)))
      _SmallBasicProgram.level = Primitive.SetArrayValue("true", _SmallBasicProgram.level, "sinslavy");
    if (Primitive.ConvertToBoolean(Primitive.op_And(Primitive.op_And(Primitive.GetArrayValue(_SmallBasicProgram.level, "name") == "Level-03", Primitive.GetArrayValue(_SmallBasicProgram.checksum, "png_sum") == 2519374795.0), Primitive.GetArrayValue(_SmallBasicProgram.checksum, "txt_sum") == 48364.0)))
      _SmallBasicProgram.level = Primitive.SetArrayValue("true", _SmallBasicProgram.level, "sinslavy");
    if (Primitive.ConvertToBoolean(Primitive.op_And(Primitive.op_And(Primitive.GetArrayValue(_SmallBasicProgram.level, "name") == "Level-04", Primitive.GetArrayValue(_SmallBasicProgram.checksum, "png_sum") == 1331137741.0), Primitive.GetArrayValue(_SmallBasicProgram.checksum, "txt_sum") == 50965.0)))
      _SmallBasicProgram.level = Primitive.SetArrayValue("true", _SmallBasicProgram.level, "sinslavy");
    if (Primitive.ConvertToBoolean(Primitive.op_And(Primitive.op_And(Primitive.GetArrayValue(_SmallBasicProgram.level, "name") == "Level-05", Primitive.GetArrayValue(_SmallBasicProgram.checksum, "png_sum") == 1331137741.0), Primitive.GetArrayValue(_SmallBasicProgram.checksum, "txt_sum") == 51157.0)))
      _SmallBasicProgram.level = Primitive.SetArrayValue("true", _SmallBasicProgram.level, "sinslavy");
    if (Primitive.ConvertToBoolean(Primitive.op_And(Primitive.op_And(Primitive.GetArrayValue(_SmallBasicProgram.level, "name") == "Level-06", Primitive.GetArrayValue(_SmallBasicProgram.checksum, "png_sum") == 3631094692.0), Primitive.GetArrayValue(_SmallBasicProgram.checksum, "txt_sum") == 47709.0)))
      _SmallBasicProgram.level = Primitive.SetArrayValue("true", _SmallBasicProgram.level, "sinslavy");
    if (Primitive.ConvertToBoolean(Primitive.op_And(Primitive.op_And(Primitive.GetArrayValue(_SmallBasicProgram.level, "name") == "Level-07", Primitive.GetArrayValue(_SmallBasicProgram.checksum, "png_sum") == 2641658195.0), Primitive.GetArrayValue(_SmallBasicProgram.checksum, "txt_sum") == 54981.0)))
      _SmallBasicProgram.level = Primitive.SetArrayValue("true", _SmallBasicProgram.level, "sinslavy");
    if (Primitive.ConvertToBoolean(Primitive.op_And(Primitive.op_And(Primitive.GetArrayValue(_SmallBasicProgram.level, "name") == "Level-08", Primitive.GetArrayValue(_SmallBasicProgram.checksum, "png_sum") == 2116243720.0), Primitive.GetArrayValue(_SmallBasicProgram.checksum, "txt_sum") == 51229.0)))
      _SmallBasicProgram.level = Primitive.SetArrayValue("true", _SmallBasicProgram.level, "sinslavy");
    if (Primitive.ConvertToBoolean(Primitive.op_And(Primitive.op_And(Primitive.GetArrayValue(_SmallBasicProgram.level, "name") == "Level-09", Primitive.GetArrayValue(_SmallBasicProgram.checksum, "png_sum") == 1952069454.0), Primitive.GetArrayValue(_SmallBasicProgram.checksum, "txt_sum") == 50123.0)))
      _SmallBasicProgram.level = Primitive.SetArrayValue("true", _SmallBasicProgram.level, "sinslavy");
    if (Primitive.ConvertToBoolean(Primitive.op_And(Primitive.op_And(Primitive.GetArrayValue(_SmallBasicProgram.level, "name") == "Level-10", Primitive.GetArrayValue(_SmallBasicProgram.checksum, "png_sum") == 3357455346.0), Primitive.GetArrayValue(_SmallBasicProgram.checksum, "txt_sum") == 54596.0)))
      _SmallBasicProgram.level = Primitive.SetArrayValue("true", _SmallBasicProgram.level, "sinslavy");
    // The warning appears in local mode for a system-named level that failed its check; the win
    // branch in _Main then sends no score.
    if (Primitive.ConvertToBoolean(Primitive.op_And(Primitive.op_And(_SmallBasicProgram.web == "false", Primitive.GetArrayValue(_SmallBasicProgram.level, "system") == "true"), Primitive.GetArrayValue(_SmallBasicProgram.level, "sinslavy") == "false")))
      GraphicsWindow.ShowMessage("Level byl upraven. Skore nebude uloženo.", _SmallBasicProgram.programname);
  }
}
