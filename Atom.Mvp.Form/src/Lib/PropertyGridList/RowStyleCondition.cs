using System.Drawing;

namespace Atom.Mvp.Form.Lib.PropertyGridList
{
    /// <summary>
    /// Représente une condition de style de ligne avec couleurs et évaluation conditionnelle.
    /// Utilisé pour personnaliser l'apparence des lignes dans PropertyGridList.
    /// </summary>
    public class RowStyleCondition
    {
        /// <summary>
        /// Either colour can be null to leave that part of the row's appearance unchanged.
        /// </summary>
        private readonly Color? foreColor;
        private readonly Color? backColor;
        /// <summary>
        /// Receives the row object and returns true when the colours should apply.
        /// </summary>
        private readonly Func<object, bool> condition;

        /// <summary>
        /// Initialise une nouvelle instance de RowStyleCondition.
        /// </summary>
        /// <param name="foreColor">Couleur du texte (nullable).</param>
        /// <param name="backColor">Couleur de fond (nullable).</param>
        /// <param name="condition">Fonction de condition qui détermine si le style doit s'appliquer.</param>
        public RowStyleCondition(Color? foreColor, Color? backColor, Func<object, bool> condition)
        {
            this.foreColor = foreColor;
            this.backColor = backColor;
            this.condition = condition;
        }

        /// <summary>
        /// Retourne la couleur du texte à appliquer si la condition est remplie.
        /// </summary>
        public Color? ForeColor => this.foreColor;

        /// <summary>
        /// Retourne la couleur de fond à appliquer si la condition est remplie.
        /// </summary>
        public Color? BackColor => this.backColor;

        /// <summary>
        /// Retourne la fonction de condition qui détermine si ce style doit s'appliquer.
        /// </summary>
        public Func<object, bool> Condition => this.condition;

        /// <summary>
        /// Indique si cette condition est valide (a une condition et au moins une couleur).
        /// </summary>
        public bool IsValid => this.Condition != null && (this.ForeColor.HasValue || this.BackColor.HasValue);
    }
}
