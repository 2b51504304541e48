// Replacement for the Small Basic library's Shapes and ImageList, written from the game's calls: shapes
// are images or texts that the window draws over its background, each moved, turned about its centre,
// faded, hidden or animated.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Microsoft.SmallBasic.Library
{
  internal sealed class Shape
  {
    private static readonly Font font = new Font(FontFamily.GenericSansSerif, 12);
    internal Image Image;
    internal string Text;
    internal Color Color;
    internal double X, Y, Angle, Opacity = 100.0;
    internal bool Hidden;
    private double fromX, fromY, duration;
    private DateTime start;

    internal void MoveTo(Primitive x, Primitive y, Primitive milliseconds)
    {
      PointF now = Position();
      fromX = now.X;
      fromY = now.Y;
      X = x.Number;
      Y = y.Number;
      duration = milliseconds.Number;
      start = DateTime.Now;
    }

    private PointF Position()
    {
      double part = duration > 0.0 ? System.Math.Min(1.0, (DateTime.Now - start).TotalMilliseconds / duration) : 1.0;
      return new PointF((float) (fromX + (X - fromX) * part), (float) (fromY + (Y - fromY) * part));
    }

    internal void Draw(Graphics graphics)
    {
      if (Hidden)
        return;
      SizeF size = Image != null ? Image.Size : graphics.MeasureString(Text, font);
      PointF at = Position();
      GraphicsState state = graphics.Save();
      graphics.TranslateTransform(at.X + size.Width / 2, at.Y + size.Height / 2);
      graphics.RotateTransform((float) Angle);
      if (Image != null)
      {
        var attributes = new ImageAttributes();
        attributes.SetColorMatrix(new ColorMatrix { Matrix33 = (float) (Opacity / 100.0) });
        graphics.DrawImage(Image, new Rectangle(-Image.Width / 2, -Image.Height / 2, Image.Width, Image.Height), 0, 0, Image.Width, Image.Height, GraphicsUnit.Pixel, attributes);
      }
      else
      {
        using (var brush = new SolidBrush(Color.FromArgb((int) (Opacity * 2.55), Color)))
          graphics.DrawString(Text, font, brush, -size.Width / 2, -size.Height / 2);
      }
      graphics.Restore(state);
    }
  }

  public static class Shapes
  {
    private static readonly Dictionary<string, Shape> shapes = new Dictionary<string, Shape>();

    private static Primitive Add(Shape shape)
    {
      lock (GraphicsWindow.Window.Shapes)
      {
        GraphicsWindow.Window.Shapes.Add(shape);
        string name = "Shape" + GraphicsWindow.Window.Shapes.Count;
        shapes[name] = shape;
        return name;
      }
    }

    private static Shape Get(Primitive name)
    {
      lock (GraphicsWindow.Window.Shapes)
        return shapes[name.ToString()];
    }

    public static Primitive AddImage(Primitive imageName) => Add(new Shape { Image = ImageList.Find(imageName) });

    public static Primitive AddText(Primitive text) => Add(new Shape { Text = text.ToString(), Color = ColorTranslator.FromHtml(GraphicsWindow.BrushColor.ToString()) });

    public static void Move(Primitive shapeName, Primitive x, Primitive y) => Get(shapeName).MoveTo(x, y, 0.0);

    public static void Animate(Primitive shapeName, Primitive x, Primitive y, Primitive duration) => Get(shapeName).MoveTo(x, y, duration);

    public static void Rotate(Primitive shapeName, Primitive angle) => Get(shapeName).Angle = angle.Number;

    public static void SetOpacity(Primitive shapeName, Primitive level) => Get(shapeName).Opacity = level.Number;

    public static void HideShape(Primitive shapeName) => Get(shapeName).Hidden = true;

    public static void ShowShape(Primitive shapeName) => Get(shapeName).Hidden = false;
  }

  public static class ImageList
  {
    private static readonly Dictionary<string, Image> images = new Dictionary<string, Image>();

    public static Primitive LoadImage(Primitive imagePath)
    {
      lock (images)
      {
        string name = "ImageList" + (images.Count + 1);
        images[name] = Load(imagePath);
        return name;
      }
    }

    internal static Image Find(Primitive imageNameOrPath)
    {
      lock (images)
        return images.TryGetValue(imageNameOrPath.ToString(), out Image image) ? image : Load(imageNameOrPath);
    }

    // Copied into 32 bits a pixel, which fades also where the file has no alpha of its own.
    private static Image Load(Primitive imagePath)
    {
      // Only a file path loads here, whereas the library's ImageList.LoadImage also accepts a web
      // address.
      using (var file = new Bitmap(File.Local(imagePath)))
        return new Bitmap(file);
    }

    public static Primitive GetWidthOfImage(Primitive imageName) => Find(imageName).Width;

    public static Primitive GetHeightOfImage(Primitive imageName) => Find(imageName).Height;
  }
}
