// Replacement for the Small Basic library's Primitive, written from the game's calls: a value that is
// text, a number (kept as invariant text) or an array of such values.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Microsoft.SmallBasic.Library
{
  public delegate void SmallBasicCallback();

  public struct Primitive
  {
    private readonly string text;
    private readonly Dictionary<string, Primitive> items;

    private Primitive(string text, Dictionary<string, Primitive> items)
    {
      this.text = text;
      this.items = items;
    }

    public static implicit operator Primitive(string text) => new Primitive(text, null);

    /// <summary>
    /// The library keeps numbers as decimal, while here they are doubles written back in round-trip
    /// form. So 0.1 + 0.2 gives 0.30000000000000004 here, where the library gives 0.3.
    /// </summary>
    public static implicit operator Primitive(double number) => new Primitive(number.ToString("R", CultureInfo.InvariantCulture), null);

    public override string ToString() => text ?? "";

    internal bool TryNumber(out double number) => double.TryParse(ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out number);

    internal double Number => TryNumber(out double number) ? number : 0.0;

    internal Dictionary<string, Primitive> Items => items ?? new Dictionary<string, Primitive>();

    private static Primitive Bool(bool value) => value ? "True" : "False";

    public static bool ConvertToBoolean(Primitive value) => string.Equals(value.ToString(), "True", StringComparison.OrdinalIgnoreCase);

    public static Primitive op_And(Primitive left, Primitive right) => Bool(ConvertToBoolean(left) && ConvertToBoolean(right));

    public static Primitive op_Or(Primitive left, Primitive right) => Bool(ConvertToBoolean(left) || ConvertToBoolean(right));

    public static Primitive SetArrayValue(Primitive value, Primitive array, Primitive index)
    {
      var copy = new Dictionary<string, Primitive>(array.Items, StringComparer.OrdinalIgnoreCase);
      copy[index.ToString()] = value;
      return new Primitive(null, copy);
    }

    public static Primitive GetArrayValue(Primitive array, Primitive index) => array.Items.TryGetValue(index.ToString(), out Primitive value) ? value : "";

    public static Primitive operator +(Primitive left, Primitive right)
    {
      if (left.TryNumber(out double a) && right.TryNumber(out double b))
        return a + b;
      return left.ToString() + right.ToString();
    }

    public static Primitive operator -(Primitive left, Primitive right) => left.Number - right.Number;

    public static Primitive operator *(Primitive left, Primitive right) => left.Number * right.Number;

    public static Primitive operator /(Primitive left, Primitive right) => left.Number / right.Number;

    public static Primitive operator -(Primitive value) => -value.Number;

    public static Primitive operator <(Primitive left, Primitive right) => Bool(left.Number < right.Number);

    public static Primitive operator >(Primitive left, Primitive right) => Bool(left.Number > right.Number);

    public static Primitive operator <=(Primitive left, Primitive right) => Bool(left.Number <= right.Number);

    public static Primitive operator >=(Primitive left, Primitive right) => Bool(left.Number >= right.Number);

    public static Primitive operator ==(Primitive left, Primitive right)
    {
      if (left.TryNumber(out double a) && right.TryNumber(out double b))
        return Bool(a == b);
      return Bool(string.Equals(left.ToString(), right.ToString(), StringComparison.OrdinalIgnoreCase));
    }

    public static Primitive operator !=(Primitive left, Primitive right) => Bool(!ConvertToBoolean(left == right));
  }
}
