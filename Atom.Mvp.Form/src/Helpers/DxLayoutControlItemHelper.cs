using System.Drawing;
using Atom.Core;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;

namespace Atom.Mvp.Form.Helpers;

public static class DxLayoutControlItemHelper
{
    /// <summary>
    /// Utilize esta string no Tag do LayoutControlItem para que o metodo de "ReadOnly" seja ignorado
    /// </summary>
    public const string DoNotChangeEditor = "#DONTCHANGEEDITOR#";

    /// <summary>
    /// Percorre todos os <see cref="LayoutControlItem"/> dentro da coleção
    /// e define o valor da propriedade <see cref="RepositoryItem.ReadOnly"/>
    /// nos controles de edição correspondentes
    /// </summary>
    /// <param name="itemCollection">
    /// Coleção de itens do layout (normalmente <c>FieldLayoutControl.Items</c>)
    /// </param>
    /// <param name="isReadonly">
    /// Quando <c>true</c>, define os editores como somente leitura;
    /// quando <c>false</c>, permite edição
    /// </param>
    /// <remarks>
    /// O método percorre apenas itens do tipo <see cref="LayoutControlItem"/>
    /// e verifica se o controle hospedado é um editor suportado.
    /// Somente então acessa e configura a propriedade
    /// <see cref="RepositoryItem.ReadOnly"/> do repositório do editor.
    ///
    /// Para que determinado campo NÃO seja alterado, informe
    /// o valor <see cref="DoNotChangeEditor"/> na propriedade
    /// <see cref="BaseLayoutItem.Tag"/> do respectivo
    /// <see cref="LayoutControlItem"/>. Isso permite manter campos
    /// obrigatórios como editáveis mesmo quando o formulário
    /// está em modo somente leitura
    /// </remarks>
    public static void SetReadOnlyEditControls(this BaseItemCollection itemCollection, bool isReadonly)
    {
        if (itemCollection is null)
            return;

        // Only top-level items of this collection are visited; items nested inside groups are not
        // reached here.
        foreach (var item in itemCollection)
            if (item is LayoutControlItem layoutItem)
                if (layoutItem.Tag is not string tagItem || tagItem != DoNotChangeEditor)
                    switch (layoutItem.Control)
                    {
                        case TextEdit textEdit:
                            if (textEdit?.Properties != null) textEdit.Properties.ReadOnly = isReadonly;
                            break;

                        case CheckEdit checkEdit:
                            if (checkEdit?.Properties != null) checkEdit.Properties.ReadOnly = isReadonly;
                            break;

                        case TokenEdit tokenEdit:
                            if (tokenEdit?.Properties != null) tokenEdit.Properties.ReadOnly = isReadonly;
                            break;
                    }
    }

    public static void SetInfoToolTip(this LayoutControlItem layoutControlItem, string toolTip)
    {
        layoutControlItem.ImageOptions.SvgImage = Resources.iconInfo2;
        layoutControlItem.ImageOptions.SvgImageSize = new Size(14, 14);
        layoutControlItem.ImageOptions.Alignment = ContentAlignment.MiddleRight;
        layoutControlItem.OptionsToolTip.IconImmediateToolTip = true;
        // The tooltip title is taken from the item's text at call time; later text changes do not
        // update it.
        layoutControlItem.OptionsToolTip.IconToolTipTitle = layoutControlItem.Text;
        layoutControlItem.OptionsToolTip.IconToolTip = toolTip;
    }

    public static void SetInfoToolTip(this LayoutControlGroup layoutControlGroup, string toolTip)
    {
        layoutControlGroup.CaptionImageOptions.Location = GroupElementLocation.AfterText;
        layoutControlGroup.CaptionImageOptions.SvgImage = Resources.iconInfo2;
        layoutControlGroup.CaptionImageOptions.SvgImageSize = new Size(14, 14);
        layoutControlGroup.OptionsToolTip.IconImmediateToolTip = true;
        layoutControlGroup.OptionsToolTip.IconToolTipTitle = layoutControlGroup.Text;
        layoutControlGroup.OptionsToolTip.IconToolTip = toolTip;
    }

    public static void SetInfoToolTip(this SvgImageBox svgImageBox, string? toolTip = null)
    {
        svgImageBox.SvgImage = Resources.iconInfo2;
        svgImageBox.Size = new Size(14, 14);
        svgImageBox.ShowToolTips = DefaultBoolean.True;

        // An existing ToolTipTitle is kept; the text is used only when no title is set yet.
        if (svgImageBox.ToolTipTitle.IsNullOrEmpty() && !svgImageBox.Text.IsNullOrEmpty())
            svgImageBox.ToolTipTitle = svgImageBox.Text;

        // A null or empty toolTip leaves any tooltip already on the box unchanged.
        if (!toolTip.IsNullOrEmpty())
            svgImageBox.ToolTip = toolTip;
    }
}
