using System.Drawing;
using System.Windows.Forms;
using Atom.Mvp.Form.Utils;

namespace Atom.Mvp.Form.Controls
{
    /// <summary>
    /// Элемент управления для перемещения дизайн-контрола
    /// </summary>
    public sealed class MoveButton : Control
    {
        readonly DesignablePanel _designableControl;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="designableControl">Дизайн-контрол, который привязана данная кнопка перемещения</param>
        public MoveButton(DesignablePanel designableControl)
        {
            // Must run first, because the size is taken from the background image it loads.
            InitializeComponent();
            this.Size = this.BackgroundImage.Size;
            // Stays hidden until ShowControl(true) places it.
            this.Visible = false;

            _designableControl = designableControl;
        }

        /// <summary>
        /// Обновление текущего состояния позиции кнопки перемещения
        /// </summary>
        public bool UpdateLocation()
        {
            if (_designableControl == null)
                return false;

            // Кнопка перемещения ставится выше дизайнера и слегка смещена вправо от его левого края
            this.Location = new Point(_designableControl.Left + 9, _designableControl.Top - this.Height / 2);
            return true;
        }

        /// <summary>
        /// Метод, показывающий или скрывающий кнопку перемещения
        /// </summary>
        /// <param name="show">true - показать, false - скрыть</param>
        public void ShowControl(bool show)
        {
            if (!show)
            {
                Visible = false;
                return;
            }

            // When there is no bound control, visibility is left as it was.
            if (UpdateLocation())
            {
                Visible = true;
            }
        }

        /// <summary>
        /// Обработка освобождения всех задействованных им ресурсов
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.BackgroundImage = SvgFactory.GetImage("Resources.PositionIcon.svg", new Size(16, 16), this);
            this.Cursor = Cursors.SizeAll;

            this.ResumeLayout(false);
        }
    }
}
