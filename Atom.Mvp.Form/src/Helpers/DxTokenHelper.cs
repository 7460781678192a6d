using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Utils.Filtering;
using DevExpress.Utils.Filtering.Internal;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraGrid.Views.Grid;
using Atom.Core;

namespace Atom.Mvp.Form.Helpers;

public static class DxTokenHelper
{
    /// <summary>
    /// Ajusta o valor do tokenEdit caso nao seja um texto(clausula like caso seja String)
    /// Usar no EventHandler GridView.FilterPopupExcelParseFilterCriteria 
    /// </summary>
    /// <param name="e"></param>
    /// <param name="gridColumns">Name da columa que tenha o filtro na propriedade Field </param>
    public static void GridViewFilterPopupExcelParseFilterCriteria(FilterPopupExcelParseFilterCriteriaEventArgs? e,
                                                                    IEnumerable<string> gridColumns)
    {
        // Columns not named in gridColumns keep the grid's default filter parsing.
        if (e?.Column is null || gridColumns.IsNullOrEmpty())
            return;

        if (gridColumns.Contains(e.Column.Name))
        {
            if (e.FilterCriteria is FunctionOperator fo)
                //Se a coluna for string a clausula será: Charindex([translatedColumns], ?) > 0
                e.SetValue(((OperandValue)fo.Operands[1]).Value);

            if (e.FilterCriteria is GroupOperator go)
            {
                // Only function operands in an OR group are read back, one value per token,
                // mirroring the OR of Contains built below.
                var values = go.Operands.OfType<FunctionOperator>().Select(fo => ((OperandValue)fo.Operands[1]).Value);
                e.SetValues(values.ToArray());
            }
        }
    }

    /// <summary>
    /// Usar no EventHandler GridView.FilterPopupExcelQueryFilterCriteria 
    /// </summary>
    /// <param name="e"></param>
    /// <param name="gridColumns">Name da columa que tenha o filtro na propriedade Field </param>
    public static void GridViewFilterPopupExcelQueryFilterCriteria(FilterPopupExcelQueryFilterCriteriaEventArgs? e,
                                                                    IEnumerable<string> gridColumns)
    {
        if (e?.Value is null || gridColumns.IsNullOrEmpty()) return;

        if (gridColumns.Contains(e.Column.Name))
        {
            // Each chosen token becomes its own Contains clause, so a row matches when its text
            // holds any chosen word.
            if (e.Value is ICollectionValueViewModel<string> cval && cval?.Values != null)
            {
                var op = new OperandProperty(e.Path);

                var itemCriterias = cval.Values.Select(item =>
                {
                    return new FunctionOperator(FunctionOperatorType.Contains, op, new OperandValue(item));
                });

                //Cria o filtro OR entre as subclausulas Contains
                e.FilterCriteria = CriteriaOperator.Or(itemCriterias);
            }
        }
    }

    /// <summary>
    /// Usar no EventHandler GridView.FilterPopupExcelData 
    /// </summary>
    /// <param name="e"></param>
    /// <param name="gridColumns">Name da columa que tenha o filtro na propriedade Field </param>
    public static void GridViewFilterPopupExcelData(FilterPopupExcelDataEventArgs? e, IEnumerable<string> gridColumns)
    {
        if (e?.Values is null || gridColumns.IsNullOrEmpty()) return;

        if (gridColumns.Contains(e.Column.Name))
        {
            //Limpa o as informações do pop-up e reconstroi com apenas 1 dado de cada palavra separada com ';'
            var words = new HashSet<string>();

            for (var i = 0; i < e.Values.Length; i++)
                if (e.Values[i] is string str && !string.IsNullOrWhiteSpace(str))
                {
                    // Cell values hold several words separated by ';'; each word becomes its own
                    // filter entry.
                    var splitWords = str.Split([';'], StringSplitOptions.RemoveEmptyEntries);
                    if (!splitWords.IsNullOrEmpty())
                        foreach (var item in splitWords)
                            if (!string.IsNullOrWhiteSpace(item))
                                words.Add(item.Trim());
                }

            // The original per-cell values are dropped so that the list shows only distinct words,
            // sorted.
            e.ClearData();
            foreach (var item in words.OrderBy(x => x)) e.AddData(item, item, false);
        }
    }

    /// <summary>
    /// Ajusta o valor do tokenEdit caso nao seja um texto(clausula like caso seja String)
    /// Usar no EventHandler TreeList.FilterPopupExcelParseFilterCriteria 
    /// </summary>
    /// <param name="e"></param>
    /// <param name="gridColumns">Name da columa que tenha o filtro na propriedade Field </param>
    public static void TreeListFilterPopupExcelParseFilterCriteria(DevExpress.XtraTreeList.FilterPopupExcelParseFilterCriteriaEventArgs? e,
                                                                    IEnumerable<string> gridColumns)
    {
        // Same rules as the grid version, applied to TreeList events.
        if (e?.Column is null || gridColumns.IsNullOrEmpty())
            return;

        if (gridColumns.Contains(e.Column.Name))
        {
            if (e.FilterCriteria is FunctionOperator fo)
                //Se a coluna for string a clausula será: Charindex([translatedColumns], ?) > 0
                e.SetValue(((OperandValue)fo.Operands[1]).Value);

            if (e.FilterCriteria is GroupOperator go)
            {
                var values = go.Operands.OfType<FunctionOperator>().Select(fo => ((OperandValue)fo.Operands[1]).Value);
                e.SetValues(values.ToArray());
            }
        }
    }


    /// <summary>
    /// Usar no EventHandler TreeList.FilterPopupExcelQueryFilterCriteria 
    /// </summary>
    /// <param name="e"></param>
    /// <param name="gridColumns">Name da columa que tenha o filtro na propriedade Field </param>
    public static void TreeListFilterPopupExcelQueryFilterCriteria(DevExpress.XtraTreeList.FilterPopupExcelQueryFilterCriteriaEventArgs? e,
                                                                    IEnumerable<string> gridColumns)
    {
        if (e?.Value is null || gridColumns.IsNullOrEmpty())
            return;

        if (gridColumns.Contains(e.Column.Name))
        {
            if (e.Value is ICollectionValueViewModel<string> cval && cval?.Values != null)
            {
                var op = new OperandProperty(e.Path);

                var itemCriterias = cval.Values.Select(item =>
                {
                    return new FunctionOperator(FunctionOperatorType.Contains, op, new OperandValue(item));
                });

                //Cria o filtro OR entre as subclausulas Contains
                e.FilterCriteria = CriteriaOperator.Or(itemCriterias);
            }
        }
    }

    /// <summary>
    /// Usar no EventHandler TreeList.FilterPopupExcelData 
    /// </summary>
    /// <param name="e"></param>
    /// <param name="gridColumns">Name da columa que tenha o filtro na propriedade Field </param>
    public static void TreeListFilterPopupExcelData(DevExpress.XtraTreeList.FilterPopupExcelDataEventArgs? e, IEnumerable<string> gridColumns)
    {
        // Same word splitting and de-duplication as the grid version, for TreeList popups.
        if (e?.Values is null || gridColumns.IsNullOrEmpty()) return;

        if (gridColumns.Contains(e.Column.Name))
        {
            //Limpa o as informações do pop-up e reconstroi com apenas 1 dado de cada palavra separada com ';'
            var words = new HashSet<string>();

            for (var i = 0; i < e.Values.Length; i++)
                if (e.Values[i] is string str && !string.IsNullOrWhiteSpace(str))
                {
                    var splitWords = str.Split([';'], StringSplitOptions.RemoveEmptyEntries);
                    if (!splitWords.IsNullOrEmpty())
                        foreach (var item in splitWords)
                            if (!string.IsNullOrWhiteSpace(item))
                                words.Add(item.Trim());
                }

            e.ClearData();
            foreach (var item in words.OrderBy(x => x)) e.AddData(item, item, false);
        }
    }
}
