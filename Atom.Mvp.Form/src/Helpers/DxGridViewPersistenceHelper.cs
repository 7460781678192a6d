using System;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils;
using Atom.Mvp.Form.Controls;
using Atom.Core.Persistence;

namespace Atom.Mvp.Form.Helpers
{
    public static class DxGridViewPersistenceHelper
    {
        /// <summary>
        /// Prefixo para colunas adicionadas (personalizadas) pelo usuário
        /// </summary>
        public const string CUSTOMFIELDNAMEPREFIX = "CUSTOMFIELD_";

        /// <summary>
        /// Retorna um collection contendo a referência para os nomes dos campos das colunas da GridView
        /// </summary>
        /// <param name="grid"></param>
        /// <returns></returns>
        public static IEnumerable<string> GetCurrentColumnFieldNames(GridView grid)
        {
            if (grid?.Columns == null) return [];
            // Takes a snapshot of the field names at this moment. Later changes to the grid's
            // columns do not change the returned array.
            var currentColumnFieldNames = new string[grid.Columns.Count];
            var contador = 0;
            foreach (DevExpress.XtraGrid.Columns.GridColumn column in grid.Columns)
            {
                currentColumnFieldNames[contador++] = column.FieldName;
            }
            return currentColumnFieldNames;
        }

        public static void RemoveColumnsNotAvailableOnOriginalCollection(GridView grid, IEnumerable<string> originalColumnFieldNames)
        {
            // A null list of names leaves the grid untouched rather than removing every column.
            if (grid == null || originalColumnFieldNames == null) return;
            if (originalColumnFieldNames != null)
            {
                // remover a coluna que o usuário colocou manualmente, pois ela não está na nossa lista original da collection de columns originais
                for (var i = grid.Columns.Count - 1; i >= 0; i--)
                {
                    var column = grid.Columns[i];
                    // remover a coluna que o usuário colocou manualmente, pois ela não está na nossa lista original da collection de columns originais
                    if (!originalColumnFieldNames.Contains(column.FieldName))
                    {
                        grid.Columns.RemoveAt(i);
                    }
                }
            }
        }

        public static void RestoreOriginalColumns(GridView grid, IEnumerable<string> originalColumnFieldNames)
        {
            if (grid == null || originalColumnFieldNames == null) return;
            RemoveColumnsNotAvailableOnOriginalCollection(grid, originalColumnFieldNames);
            // procurar pelas colunas que estavam ocultas e exibi-las novamente, caso estejam visíveis na aba de customização
            foreach (DevExpress.XtraGrid.Columns.GridColumn column in grid.Columns)
            {
                // Only columns the user could pick in the customization form are made visible
                // again. Columns hidden from that form stay as they are.
                if (column.OptionsColumn.ShowInCustomizationForm)
                {
                    // para forçar que a propriedade seja aplicada corretamente é necessário agir assim, se alterar usando o método SetVisible, não irá funcionar corretamente para o usuário
                    column.Visible = true;
                }
            }
        }

        public static void RestoreFilter(GridView grid, ObjectListViewFilterPersistenceData filter, out bool doSaveConfig, OptionsLayoutGrid options = null)
        {
            doSaveConfig = false;
            if (grid == null || filter == null) return;

            try
            {
                // NOTE: filtro pode ser compartilhado e a tabela/schema do GridView pode conter colunas diferentes das capturadas no filtro;
                // Antes do RestoreLayoutFromStream, armazenamos o ColumnEdit atual para cada coluna e o reaplicamos após o layout restore para preservar
                // o editor correto caso o layout do filtro recrie colunas sem o repository apropriado (evita aparecer <pesquisar> ao passar o mouse)
                var savedEdits = new Dictionary<string, RepositoryItem>();
                // A filter can be shared, and its saved layout may rebuild columns without the
                // right repository item. The current editors are kept by FieldName so they can be
                // put back after the restore. If two columns share a FieldName, the last one wins.
                foreach (DevExpress.XtraGrid.Columns.GridColumn col in grid.Columns)
                {
                    if (col != null) savedEdits[col.FieldName] = col.ColumnEdit;
                }

                // Clears the current format rules first so that the rules in the saved layout
                // replace them instead of being added to them.
                ClearAllCustomFormattingRules(grid);
                if (grid.Columns != null && filter.GridControlPersistenceData != null)
                {                    
                    using (var ms = new MemoryStream(filter.GridControlPersistenceData))
                    {
                        // A new stream over the array already starts at zero. This line keeps the
                        // read from the start explicit.
                        ms.Position = 0;
                        if (options != null)
                            grid.RestoreLayoutFromStream(ms, options);
                        else
                            grid.RestoreLayoutFromStream(ms);
                    }

                    // reaplica as edições armazenadas para preservar editores que o filtro possa ter substituído erroneamente
                    if (savedEdits.Count > 0)
                    {
                        // Only columns whose FieldName existed before the restore get their editor
                        // back. Columns the layout adds keep whatever editor the layout gave them.
                        foreach (DevExpress.XtraGrid.Columns.GridColumn col in grid.Columns)
                        {
                            if (savedEdits.TryGetValue(col.FieldName, out var editItem))
                            {
                                col.ColumnEdit = editItem;
                            }
                        }
                    }

                    // Expands all groups first, then collapses the saved group row handles. The
                    // other order would let the expand undo the collapses. The saved handles only
                    // line up if the grouping and data match those at save time.
                    grid.ExpandAllGroups();
                    if (filter.IdxCollapseRow != null)
                    {
                        for (var i = 0; i < filter.IdxCollapseRow.Count; i++)
                        {
                            grid.CollapseGroupRow(filter.IdxCollapseRow[i]);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // NOTE: quando ocorrer erro na carga do layout, mantém o desenho atual e evita salvar filtros recém-criados com configuração inválida
                doSaveConfig = false;
            }
        }

        public static void EnabledCustomFormattingRules(this GridView grid)
        {
            // StoreFormatRules makes SaveLayoutToStream include the conditional formatting rules.
            // Without it, the rules a user creates would not be saved with the filter.
            grid.OptionsMenu.ShowConditionalFormattingItem = true;
            grid.OptionsLayout.StoreFormatRules = true;
        }

        public static void ClearAllCustomFormattingRules(this GridView grid)
        {
            if (grid.FormatRules != null) grid.FormatRules.Clear();
        }

        public static void SaveGridControlConfig(GridView grid, ObjectListViewFilterPersistenceData filter)
        {
            using var ms = new MemoryStream();
            grid.SaveLayoutToStream(ms);
            // ToArray copies the whole buffer whatever the position, so resetting it does not
            // change the bytes stored.
            ms.Position = 0;
            filter.GridControlPersistenceData = ms.ToArray();
        }

        public static void SaveAtomDXChartConfig(AtomDXChart chart, ObjectListViewFilterPersistenceData filter)
        {
            // The chart supplies its own layout bytes. They go in the same field that grid layouts
            // use.
            filter.GridControlPersistenceData = chart.SaveLayout();
        }

        public static bool SaveFilter(IView view, object control, Guid selectedFilterId, string currentFilterName, List<ObjectListViewFilterPersistenceData> filterConfigs, string searchTextFilter, AtomPersistenceData advancedOptions, List<int> idxCollapseRow, out Guid newFilterId)
        {
            newFilterId = Guid.Empty;
            if (view == null || control == null || filterConfigs == null) return false;
            var newFilterName = string.Empty;
            // With no filter selected, the dialog starts empty instead of offering the current
            // name.
            if (selectedFilterId == Guid.Empty) currentFilterName = string.Empty;
            using (var input = new InputBox())
            {
                input.Text = nameof(CaptionRes.Grid_TextoSalvarFiltro).GetTranslation();
                input.InputText = currentFilterName ?? string.Empty;
                bool repeat = true;
                do
                {
                    if (input.ShowDialog() == DialogResult.OK)
                    {
                        newFilterName = input.InputText;
                        // IsNullOrWhiteSpace also covers the empty case. Blank input does not end
                        // the loop; the dialog opens again.
                        if (!string.IsNullOrEmpty(newFilterName) && !string.IsNullOrWhiteSpace(newFilterName))
                        {
                            newFilterName = newFilterName.Trim();
                            // Looks for a shared entry with the name first, so a shared filter
                            // takes precedence over a private one with the same name.
                            var currentFilter = filterConfigs.FirstOrDefault(row => row.IsShared && row.FilterName == newFilterName);
                            if (currentFilter == null) currentFilter = filterConfigs.FirstOrDefault(row => row.FilterName == newFilterName);
                            // A match whose FilterId is Guid.Empty is not accepted, so the dialog
                            // is shown again until the user picks another name or cancels.
                            if (currentFilter == null || currentFilter.FilterId != Guid.Empty)
                            {
                                repeat = false;
                                if (currentFilter == null) // cria um novo registro
                                {
                                    newFilterId = Guid.NewGuid();
                                    var newFilter = new ObjectListViewFilterPersistenceData
                                    {
                                        FilterId = newFilterId,
                                        FilterName = newFilterName,
                                        SearchTextFilter = searchTextFilter,
                                        AdvancedOptions = advancedOptions,
                                        IdxCollapseRow = idxCollapseRow
                                    };
                                    if (control is GridView grid) SaveGridControlConfig(grid, newFilter);
                                    else if (control is AtomDXChart chart)
                                    {
                                        SaveAtomDXChartConfig(chart, newFilter);
                                    }
                                    filterConfigs.Add(newFilter);
                                }
                                else
                                {
                                    newFilterId = currentFilter.FilterId;
                                    currentFilter.SearchTextFilter = searchTextFilter;
                                    currentFilter.AdvancedOptions = advancedOptions;
                                    currentFilter.IdxCollapseRow = idxCollapseRow;
                                    // Only shared entries take the trimmed name. A private match
                                    // is left under its existing name.
                                    if (currentFilter.IsShared) currentFilter.FilterName = newFilterName;
                                    if (control is GridView currentGrid) SaveGridControlConfig(currentGrid, currentFilter);
                                    else if (control is AtomDXChart currentChart)
                                    {
                                        SaveAtomDXChartConfig(currentChart, currentFilter);
                                    }
                                }
                                // Returns from inside the using block, so the InputBox is still
                                // disposed. newFilterId then holds either the new or the matched
                                // id.
                                return true;
                            }
                        }
                    }
                    else return false;
                } while (repeat);
            }
            return false;
        }

        public static bool DeleteFilter(IView view, Guid filterId, List<ObjectListViewFilterPersistenceData> filterConfigs)
        {
            if (view == null || filterConfigs == null || filterId == Guid.Empty) return false;
            var classificatorToExclude = false;
            // remover o dicionário atualmente selecionado e atualizar o combo box da aplicação
            view.ShowConfirmationMessageWithCode(CaptionRes.Q1529_1, CaptionRes.Grid_MsgTituloExcluirFiltro, CaptionRes.Grid_MsgDescricaoExcluirLayout,
                response =>
                {
                    if (!response) return;
                    // The entry is removed only inside the confirmation callback. The method
                    // returns true only if that callback has run, and removed the entry, by the
                    // time the call returns.
                    var deleteAt = filterConfigs.FindIndex(row => row.FilterId == filterId);
                    if (deleteAt >= 0) // deve excluir o classificador para que não seja persistido
                    {
                        filterConfigs.RemoveAt(deleteAt);
                        classificatorToExclude = true;
                    }
                });
            return classificatorToExclude;
        }

        public static void ExportObjectListViewFilter(ObjectListViewFilterPersistenceData item, Type[] extraTypeForSerializer = null)
        {
            if (item != null && item.FilterId != Guid.Empty)
            {
                using (var save = new SaveFileDialog())
                {
                    save.OverwritePrompt = true;
                    save.FileName = item.FilterName;
                    save.Filter = CaptionRes.Filter_Xml;
                    if (save.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(save.FileName))
                    {
                        // The extra types must be the same as the ones used on import, or types
                        // derived inside AdvancedOptions cannot be read back.
                        var ser = new XmlSerializer(typeof(ObjectListViewFilterPersistenceData), extraTypeForSerializer);
                        using (var stream = File.Create(save.FileName))
                        {
                            ser.Serialize(stream, item);
                            stream.Close();
                        }
                    }
                }
            }
        }

        public static bool ImportObjectListViewFilter(IView view, List<ObjectListViewFilterPersistenceData> filterConfigs, Type[] extraTypeForSerializer = null)
        {
            if (view == null || filterConfigs == null) return false;
            using (var open = new OpenFileDialog())
            {
                open.Filter = CaptionRes.Filter_Xml;
                if (open.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(open.FileName))
                {
                    ObjectListViewFilterPersistenceData newItem = null;
                    // The extra types must match those used on export. Deserialize throws on
                    // malformed XML, and that exception is not caught here.
                    var ser = new XmlSerializer(typeof(ObjectListViewFilterPersistenceData), extraTypeForSerializer);
                    using (var reader = File.OpenRead(open.FileName))
                    {
                        var temp = ser.Deserialize(reader);
                        // A document whose root is some other type gives null, and then nothing is
                        // imported.
                        newItem = temp as ObjectListViewFilterPersistenceData;
                        reader.Close();
                    }
                    if (newItem != null && filterConfigs != null)
                    {
                        var currentItem = filterConfigs.FirstOrDefault(row => row.FilterId == newItem.FilterId); // localiza apartir do código do filtro
                        // An imported filter whose id matches a private entry is not added to the
                        // list. The user is only warned, and the result depends on the
                        // confirmation response.
                        if (currentItem != null && !currentItem.IsShared) // verificar se o filtro é compartilhado na rede
                        {
                            // o avisa neste evento que o filtro selecionado não será persistido na rede
                            var ret = false;
                            view.ShowConfirmationMessage(CaptionRes.Grid_LayoutCarregadoLocalmente,
                                response =>
                                {
                                    if (response) ret = true;
                                }, MessageIcon.QuestionOrWarning, CaptionRes.Q1529_1);
                            return ret; // neste evento apenas simula a exibição do filtro, memória na tela, sem persistir
                        }
                        var newCaption = newItem.FilterName;
                        // Name clashes are checked with exact, case-sensitive comparison against
                        // the untrimmed imported name. Any clash forces a rename loop that only
                        // ends on a free name or a cancel.
                        if (filterConfigs.Any(row => row.FilterName == newCaption)) // verificar se o filtro existe na rede
                        {
                            // configuração que manda um aviso para o usuário quando o filtro já existe na lista
                            using (var input = new InputBox())
                            {
                                input.Text = nameof(CaptionRes.Grid_TextoImportarFiltroRenomear).GetTranslation();
                                input.InputText = newCaption;
                                var repeat = true;
                                do
                                {
                                    if (input.ShowDialog() == DialogResult.OK) // envio da mensagem para alterar o nome do filtro
                                    {
                                        newCaption = input.InputText;
                                        if (!string.IsNullOrEmpty(newCaption) && !string.IsNullOrWhiteSpace(newCaption))
                                        {
                                            if (!filterConfigs.Any(row => row.FilterName == newCaption)) // verificar se o nome já existe no combobox atual
                                            {
                                                repeat = false;
                                                newItem.FilterName = newCaption;
                                            }
                                        }
                                    }
                                    else return false;
                                } while (repeat);
                            }
                        }
                        // caso o banco identifique o mesmo filterId que já está na lista, será realizado um insert que irá substituir dados na persistência
                        // para corrigir isso aqui, geramos um novo filtro aleatória, mantendo as filterconfigs que não salvaram na rede na lista com filtros iguais
                        // com filtros diferntes
                        if (currentItem != null) newItem.FilterId = Guid.NewGuid();
                        filterConfigs.Add(newItem);
                        return true;
                    }
                }
            }
            return false;
        }

        public static List<IFilterPersistenceData> ToBaseFilterPersistenceData(this List<ObjectListViewFilterPersistenceData> filters)
        {
            if (filters == null) return null;
            // Cast throws InvalidCastException if any element does not implement the target type.
            // A null list gives null, not an empty list.
            return filters.Cast<IFilterPersistenceData>().ToList();
        }

        public static List<ObjectListViewFilterPersistenceData> ToObjectListViewFilterPersistenceData(this List<IFilterPersistenceData> filters)
        {
            if (filters == null) return null;
            // Every element must be an ObjectListViewFilterPersistenceData, or the cast throws.
            return filters.Cast<ObjectListViewFilterPersistenceData>().ToList();
        }
    }
}
