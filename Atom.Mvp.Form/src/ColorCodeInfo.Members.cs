namespace Atom.Mvp.Form
{
   internal partial struct ColorCodeInfo
   {
      /// <summary>
      /// The code shown for the colour.
      /// </summary>
      public string Code => _code;
   }
}
