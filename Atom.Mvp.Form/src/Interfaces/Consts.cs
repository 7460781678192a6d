namespace Atom.Mvp.Form.Interfaces
{
    /// <summary>
    /// Characters that a masked editor puts in place of the digits not typed yet. A text made of
    /// these alone holds no value.
    /// </summary>
    public static class Consts
    {
        /// <summary>
        /// Placeholder of a mask position still to be filled.
        /// </summary>
        public const string StringFixingReplace = "_";

        /// <summary>
        /// Blank shown for an empty mask position.
        /// </summary>
        public const string StringVirtualSpaceReplace = " ";
    }
}
