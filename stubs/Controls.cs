// Replacement for the Small Basic library's Controls, written from the game's calls: Windows Forms
// buttons and text boxes on the graphics window, made and read on the window's own thread.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.SmallBasic.Library
{
  public static class Controls
  {
    private static readonly Dictionary<string, Control> controls = new Dictionary<string, Control>();

    public static event SmallBasicCallback ButtonClicked;

    public static Primitive LastClickedButton { get; private set; }

    private static Primitive Add(string kind, Func<string, Control> create, Primitive left, Primitive top) => GraphicsWindow.Window.Run(() =>
    {
      string name = kind + (controls.Count + 1);
      Control control = create(name);
      control.Location = new Point((int) left.Number, (int) top.Number);
      GraphicsWindow.Window.Controls.Add(control);
      controls[name] = control;
      return (Primitive) name;
    });

    public static Primitive AddButton(Primitive caption, Primitive left, Primitive top) => Add("Button", name =>
    {
      var button = new Button { Text = caption.ToString(), AutoSize = true };
      button.Click += (sender, e) =>
      {
        LastClickedButton = name;
        ButtonClicked?.Invoke();
      };
      return button;
    }, left, top);

    public static Primitive AddTextBox(Primitive left, Primitive top) => Add("TextBox", name => new TextBox { Width = 200 }, left, top);

    public static Primitive GetButtonCaption(Primitive buttonName) => GraphicsWindow.Window.Run(() => controls[buttonName.ToString()].Text);

    public static void SetTextBoxText(Primitive textBoxName, Primitive text) => GraphicsWindow.Window.Run(() => controls[textBoxName.ToString()].Text = text.ToString());

    public static Primitive GetTextBoxText(Primitive textBoxName) => GraphicsWindow.Window.Run(() => controls[textBoxName.ToString()].Text);

    public static void HideControl(Primitive controlName) => GraphicsWindow.Window.Run(() => controls[controlName.ToString()].Visible = false);
  }
}
