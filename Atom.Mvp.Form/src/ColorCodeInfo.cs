/*
 * Pairs a color with a string code, and ToString returns that code.
 */
using System.Drawing;

namespace Atom.Mvp.Form
{
   internal partial struct ColorCodeInfo
   {
      private readonly Color _color;
      private readonly string _code;
      public ColorCodeInfo(Color color, string code)
      {
         _color = color;
         _code = code;
      }

      public override string ToString()
      {
         return Code;
      }
   }
}
