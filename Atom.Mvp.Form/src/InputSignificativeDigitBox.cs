using System;
using System.Windows.Forms;
using static Atom.Mvp.Form.FormConstants;

namespace Atom.Mvp.Form
{
    /// <summary>
    ///     Demande à l'utilisateur un chiffre.
    /// </summary>
    public partial class InputSignificativeDigitBox : DevExpress.XtraEditors.XtraForm
    {
        #region constructor / Variable

        /// <summary>
        ///     Constructeur.
        /// </summary>
        public InputSignificativeDigitBox()
        {
            InitializeComponent();
        }

        /// <summary>
        ///     Constructeur.
        /// </summary>
        /// <param name="title">Titre de la boîte de dialogue (peut être null ou vide).</param>
        /// <param name="inputText">Texte de la demande de saisie.</param>
        /// <param name="minValue">Valeur min  du chiffre à saisir</param>
        /// <param name="maxValue">Valeur max  du chiffre à saisir</param>
        /// <param name="initialValue">Valeur initiale du chiffre à saisir (peut être null)</param>
        public InputSignificativeDigitBox(string title, string inputText, int minValue, int maxValue, int initialValue)
            : this()
        {
            if (!string.IsNullOrWhiteSpace(title))
            {
                Text = title;
            }
            if (!string.IsNullOrWhiteSpace(inputText))
            {
                lblInputText.Text = inputText;
            }
            // The bounds are set before the value, so the designer's 1 to 16 range no longer
            // applies when the initial value is assigned.
            spinValue.Properties.MinValue = minValue;
            spinValue.Properties.MaxValue = maxValue;
            spinValue.Value = initialValue;
            spinValue.Properties.MaskSettings.Set(MaskType, MaskTypeNumeric);
            // Keeps the integer overload to whole-number values, matching the (int) cast in
            // SignificativeDigit.
            spinValue.Properties.IsFloatValue = false;
        }

        /// <summary>
        ///     Constructeur.
        /// </summary>
        /// <param name="title">Titre de la boîte de dialogue (peut être null ou vide).</param>
        /// <param name="inputText">Texte de la demande de saisie.</param>
        /// <param name="minValue">Valeur min  du chiffre à saisir</param>
        /// <param name="maxValue">Valeur max  du chiffre à saisir</param>
        /// <param name="initialValue">Valeur initiale du chiffre à saisir (peut être null)</param>
        public InputSignificativeDigitBox(string title, string inputText, decimal minValue, decimal maxValue,
                                          decimal initialValue, int nbDecimal = 2) : this()
        {
            if (!string.IsNullOrWhiteSpace(title))
            {
                Text = title;
            }
            if (!string.IsNullOrWhiteSpace(inputText))
            {
                lblInputText.Text = inputText;
            }
            spinValue.Properties.MinValue = minValue;
            spinValue.Properties.MaxValue = maxValue;
            // A zero or negative initial value starts at 0, even when minValue is negative.
            spinValue.Value = initialValue > 0 ? initialValue : 0;
            // With nbDecimal 3 the mask is MaskTypeNumericPrefix followed by "000". With 0 or
            // less, the integer mask is used.
            spinValue.Properties.MaskSettings.Set(MaskType, (nbDecimal > 0) ? MaskTypeNumericPrefix + new string('0', nbDecimal) : MaskTypeNumericInt);

        }
        #endregion

        #region Property

        /// <summary>
        ///     Retourne la valeur que l'utilisateur veut stocker avec le nombre de décimal des infos à récupérer
        /// </summary>
        public int SignificativeDigit => (int)spinValue.Value;

        /// <summary>
        ///     Retourne la valeur que l'utilisateur veut stocker avec le nombre de décimal des infos à récupérer
        /// </summary>
        public decimal SignificativeDigitDecimal => spinValue.Value;

        #endregion

        #region Events

        private void InputDecimalBox_Load(object sender, EventArgs e)
        {
            spinValue.Focus();
        }

        private void spinValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter closes with OK only when the editor's value passes validation. Otherwise the
            // dialog stays open.
            if (e.KeyChar == '\r' && spinValue.DoValidate())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        #endregion
    }
}
