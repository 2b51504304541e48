// Replacement for the Small Basic library's GraphicsWindow and Desktop, written from the game's calls:
// a Windows Forms window that runs its own message loop on a thread of its own, so that clicks and keys
// reach the game's handlers while _Main waits in Program.Delay. Images drawn with DrawImage go onto a
// background bitmap, which GetPixel reads; shapes are drawn over it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Microsoft.SmallBasic.Library
{
  internal sealed class Window : Form, IMessageFilter
  {
    internal readonly List<Shape> Shapes = new List<Shape>();
    internal Bitmap Background = new Bitmap(640, 480);
    internal Color BackgroundColor = Color.White;

    internal static Window Start()
    {
      Window window = null;
      var ready = new ManualResetEvent(false);
      var thread = new Thread(() =>
      {
        window = new Window();
        Application.AddMessageFilter(window);
        ready.Set();
        Application.Run();
      });
      thread.IsBackground = true;
      thread.SetApartmentState(ApartmentState.STA);
      thread.Start();
      ready.WaitOne();
      return window;
    }

    private Window()
    {
      StartPosition = FormStartPosition.Manual;
      ClientSize = Background.Size;
      DoubleBuffered = true;
      CreateHandle();
      var timer = new System.Windows.Forms.Timer { Interval = 30 };
      timer.Tick += (sender, e) => Invalidate();
      timer.Start();
      FormClosed += (sender, e) => Program.End();
    }

    internal void Run(Action action)
    {
      if (InvokeRequired)
        Invoke(action);
      else
        action();
    }

    internal T Run<T>(Func<T> function) => InvokeRequired ? (T) Invoke(function) : function();

    public bool PreFilterMessage(ref Message message)
    {
      const int keyDown = 0x100, keyUp = 0x101;
      if (message.Msg == keyDown || message.Msg == keyUp)
        GraphicsWindow.OnKey(message.Msg == keyDown, ((Keys) (int) message.WParam).ToString());
      return false;
    }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      lock (Shapes)
      {
        e.Graphics.DrawImage(Background, 0, 0, Background.Width, Background.Height);
        foreach (Shape shape in Shapes)
          shape.Draw(e.Graphics);
      }
    }
  }

  public static class GraphicsWindow
  {
    internal static readonly Window Window = Window.Start();

    public static event SmallBasicCallback KeyDown, KeyUp;

    public static Primitive LastKey { get; private set; }

    internal static void OnKey(bool down, string key)
    {
      LastKey = key;
      (down ? KeyDown : KeyUp)?.Invoke();
    }

    public static void Show() => Window.Run(Window.Show);

    public static void Hide() => Window.Run(Window.Hide);

    /// <summary>
    /// Title, Left and Top can only be set here, while the library's properties can also be read.
    /// </summary>
    public static Primitive Title
    {
      set => Window.Run(() => Window.Text = value.ToString());
    }

    public static Primitive Left
    {
      set => Window.Run(() => Window.Left = (int) value.Number);
    }

    public static Primitive Top
    {
      set => Window.Run(() => Window.Top = (int) value.Number);
    }

    public static Primitive Width
    {
      get => Window.Background.Width;
      set => Resize((int) value.Number, Window.Background.Height);
    }

    public static Primitive Height
    {
      get => Window.Background.Height;
      set => Resize(Window.Background.Width, (int) value.Number);
    }

    private static void Resize(int width, int height)
    {
      Clear(new Bitmap(width, height), Window.BackgroundColor);
      Window.Run(() => Window.ClientSize = new Size(width, height));
    }

    private static void Clear(Bitmap background, Color color)
    {
      lock (Window.Shapes)
      {
        Window.Background = background;
        Window.BackgroundColor = color;
        using (Graphics graphics = Graphics.FromImage(background))
          graphics.Clear(color);
      }
    }

    public static Primitive CanResize
    {
      set => Window.Run(() =>
      {
        Window.MaximizeBox = Primitive.ConvertToBoolean(value);
        Window.FormBorderStyle = Window.MaximizeBox ? FormBorderStyle.Sizable : FormBorderStyle.FixedSingle;
      });
    }

    public static Primitive BackgroundColor
    {
      set => Clear(Window.Background, ColorTranslator.FromHtml(value.ToString()));
    }

    /// <summary>
    /// BrushColor can only be read from inside this library because its getter is internal, whereas
    /// the library's BrushColor can be read by the game too.
    /// </summary>
    public static Primitive BrushColor { internal get; set; } = "SlateBlue";

    public static void DrawImage(Primitive imageName, Primitive x, Primitive y)
    {
      Image image = ImageList.Find(imageName);
      lock (Window.Shapes)
        using (Graphics graphics = Graphics.FromImage(Window.Background))
          graphics.DrawImage(image, (float) x.Number, (float) y.Number, image.Width, image.Height);
    }

    public static Primitive GetPixel(Primitive x, Primitive y)
    {
      int left = (int) x.Number, top = (int) y.Number;
      Color color;
      lock (Window.Shapes)
        color = left >= 0 && top >= 0 && left < Window.Background.Width && top < Window.Background.Height ? Window.Background.GetPixel(left, top) : Window.BackgroundColor;
      return "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
    }

    public static void ShowMessage(Primitive text, Primitive title) => Window.Run(() => MessageBox.Show(Window, text.ToString(), title.ToString()));
  }

  public static class Desktop
  {
    public static Primitive Width => Screen.PrimaryScreen.Bounds.Width;

    public static Primitive Height => Screen.PrimaryScreen.Bounds.Height;
  }
}
