namespace Atom.Mvp
{
    /// <summary>
    /// The program's command-line arguments, set by Main and read by the model.
    /// </summary>
    public sealed class MvpArgs
    {
        #region Private fields

        private static readonly MvpArgs Instance = new MvpArgs();

        private string[] fieldArgs = new string[0];

        #endregion

        #region Properties

        /// <summary>
        /// Never null; setting null stores an empty array.
        /// </summary>
        public string[] Args
        {
            get
            {
                return fieldArgs;
            }
            set
            {
                fieldArgs = value ?? new string[0];
            }
        }

        #endregion

        #region Public methods

        public static MvpArgs GetInstance()
        {
            return Instance;
        }

        #endregion
    }
}
