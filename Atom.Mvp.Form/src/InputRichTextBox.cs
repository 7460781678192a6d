/*
 * A dialog that shows or asks for a text in a rich edit control, with Ok, close and copy buttons.
 * The constructor sets the title, button labels and read-only mode; InputText reads and writes the
 * control's text; HightLightFirstRow paints one range bold in the theme's error colour; the copy
 * button puts the whole text on the clipboard.
 */
using Atom.Mvp.Form.Themes;
using DevExpress.XtraEditors;
using DevExpress.XtraRichEdit.API.Native;
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Atom.Mvp.Form
{
    /// <summary>
    ///     Affiche ou demande un texte à l'utilisateur.
    /// </summary>
    public partial class InputRichTextBox : XtraForm
    {
        #region constructor / Variable

        /// <summary>
        ///     Constructeur.
        /// </summary>
        /// <param name="title">Titre de la boîte de dialogue (peut être null ou vide).</param>
        /// <param name="btCloseLabel">Texte du bouton de fermeture.</param>
        /// <param name="readOnly">Text en lecture seul.</param>
        public InputRichTextBox(string title, string btCloseLabel = "Cancel", bool readOnly = false, string btOkLabel = "Ok")
        {
            // InitializeComponent must run first: it creates rTxtInput and the buttons, and the
            // labels set below replace the designer's "Ok" and "Cancel".
            InitializeComponent();
            Text = title;
            rTxtInput.ReadOnly = readOnly;
            if (readOnly)
            {
                // A read-only dialog keeps only the close button, whose designer DialogResult is
                // Cancel.
                btnOk.Visible = false;
            }
            btnCancel.Text = btCloseLabel;
            btnOk.Text = btOkLabel;
        }
        #endregion

        #region Property
        /// <summary>
        ///     Retourne le texte
        /// </summary>
        public string InputText
        {
            // Reads and writes the editor text directly; the designer sets plain text as the
            // control's save format.
            get => rTxtInput.Text;
            set => rTxtInput.Text = value;
        }
        #endregion

        #region Public methods
        public void HightLightFirstRow(bool value)
        {

            // Formatting is applied only when asked and when there is text to format.
            if (value && !string.IsNullOrEmpty(InputText))
            {
                try
                {
                    DocumentRange[] documentTask = rTxtInput.Document.FindAll(new Regex(""));
                    // Takes the first range FindAll returns, or the whole document when it returns
                    // none.
                    DocumentRange range = documentTask.Length > 0 ? documentTask[0] : rTxtInput.Document.Range;
                    CharacterProperties cpT = rTxtInput.Document.BeginUpdateCharacters(range);
                    // Colours and bolding are set between BeginUpdateCharacters and
                    // EndUpdateCharacters so they apply to the range together.
                    cpT.ForeColor = ThemeHelper.CurrentThemeErrorColor;
                    cpT.Bold = true;
                    rTxtInput.Document.EndUpdateCharacters(cpT);
                }
                catch (Exception)
                {
                    
                }
               
            }
        }
        #endregion

        #region Events

        private void InputRichTextBox_Load(object sender, EventArgs e)
        {
            rTxtInput.Focus();
        }

        private void rTxtInput_PopupMenuShowing(object sender, DevExpress.XtraRichEdit.PopupMenuShowingEventArgs e)
        {
            // Removing every item leaves the editor with an empty context menu.
            e.Menu.Items.Clear();
        }

        private void btnCopyToClipboard_Click(object sender, EventArgs e)
        {
            System.Windows.Clipboard.SetText(rTxtInput.Text);
            DevExpress.Utils.ToolTipController.DefaultController.ShowHint("Le texte a été copié dans le presse papier");
        }

        #endregion
    }
}
