using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Atom.Core;
using DevExpress.XtraGrid.Views.Grid;

namespace Atom.Mvp.Form.Helpers;

/// <summary>
///     Helper robusto para guardar/restaurar selección, foco, filas expandidas y detalles maestros (vista detalle)
///     em um DevExpress GridView (Grid/WinForms), SEM depender de handles efêmeros de agrupamento.
///     Uso típico:
///         var state = new DxGridViewStateHelper<long, ManutEntity>(grid, x => x.Id);
///         state.SaveGridViewState();
///         ... recarrega Reset/BeginUpdate/EndUpdate ...
///         state.RestoreGridViewState();
/// </summary>
public class DxGridViewStateHelper<TID, TDATA>
    where TDATA : class {
    /// <summary>
    ///     Estrutura para identificar uma linha de forma estável, combinando:
    ///     - Chave (TID)
    ///     - Level
    /// </summary>
    public struct RowInfo {
        /// <summary>
        ///     Identificador de negócio da linha (ver aqui o enunciado da existência do método Getter na construção)
        /// </summary>
        public TID Id;

        /// <summary>
        ///     Level original no momento do Save (0 comum, detalhe 1/2 etc).
        /// </summary>
        public int Level;
    }

    private readonly Func<TDATA, TID> _getId;
    private readonly GridView _gridView;
    private IEnumerable<RowInfo>? _expandedMasterRowsId = null;
    private IEnumerable<RowInfo>? _expandedRowsId = null;
    private bool _hasCurrentStateSaved = false;
    private TID _rowFocusedId;
    private IEnumerable<RowInfo>? _selectedRowsId = null;
    private int _topRowIndex = -1;

    /// <summary>
    ///     Construtor
    /// </summary>
    /// <param name="grid">GridView (Grid) do DevExpress.</param>
    /// <param name="getId">Getter da chave (TID) para uma linha (TDATA).</param>
    public DxGridViewStateHelper(GridView grid, Func<TDATA, TID> getId) {
        if (grid == null) throw new ArgumentNullException(nameof(grid));
        if (getId == null) throw new ArgumentNullException(nameof(getId));

        _gridView = grid;
        _getId = getId;
    }

    /// <summary>
    ///     Deslocamento, em índices visíveis, entre a linha com foco e a linha do topo.
    /// </summary>
    public int TopRowIndex => _topRowIndex;

    /// <summary>
    ///     Propriedade <see cref="TopRowIndex" />
    /// </summary>
    private void SetTopRowIndex(int a) {
        _topRowIndex = a;
    }

    /// <summary>
    ///     Identificador da linha que estava com foco (se existir).
    /// </summary>
    public TID FocusedRowId => _rowFocusedId;

    /// <summary>
    ///     Propriedade <see cref="FocusedRowId" />
    /// </summary>
    private void SetFocusedRowId(TID a) {
        _rowFocusedId = a;
    }

    /// <summary>
    ///     Identificadores das linhas selecionadas (podem estar invisíveis logo após reload/agrupamento).
    /// </summary>
    public IEnumerable<RowInfo>? SelectedRowsId => _selectedRowsId;

    /// <summary>
    ///     Propriedade <see cref="SelectedRowsId" />
    /// </summary>
    private void SetSelectedRowsId(IEnumerable<RowInfo>? a) {
        _selectedRowsId = a;
    }

    /// <summary>
    ///     Identificadores das linhas expandidas no GroupRow (grupos expandidos).
    ///     Obs.: guardamos o "contexto" capturado do GroupRow (linha de dados do grupo).
    /// </summary>
    public IEnumerable<RowInfo>? ExpandedRowsId => _expandedRowsId;

    /// <summary>
    ///     Propriedade <see cref="ExpandedRowsId" />
    /// </summary>
    private void SetExpandedRowsId(IEnumerable<RowInfo>? a) {
        _expandedRowsId = a;
    }

    /// <summary>
    ///     Identificadores das linhas com detalhe "master" expandido (viewMode = MasterDetail / SetMasterRowExpanded(...)).
    /// </summary>
    public IEnumerable<RowInfo>? ExpandedMasterRowsId => _expandedMasterRowsId;

    /// <summary>
    ///     Propriedade <see cref="ExpandedMasterRowsId" />
    /// </summary>
    private void SetExpandedMasterRowsId(IEnumerable<RowInfo>? a) {
        _expandedMasterRowsId = a;
    }

    /// <summary>
    ///     Indica os itens que estão selecionados (visuais / <see cref="GridView.FocusedRowHandle" />)
    /// </summary>
    public bool HasSelectedRows => !_selectedRowsId.IsNullOrEmpty();

    /// <summary>
    ///     Indica as linhas expandidas por agrupamento.
    /// </summary>
    public bool HasExpandedRows => !_expandedRowsId.IsNullOrEmpty();

    /// <summary>
    ///     Indica se as linhas expandidas são do tipo mestre-detalhe
    /// </summary>
    public bool HasMasterExpandedRows => !_expandedMasterRowsId.IsNullOrEmpty();

    /// <summary>
    ///     Indica se tem um estado capturado previamente "Cache"
    /// </summary>
    public bool HasCurrentStateSaved => _hasCurrentStateSaved;

    /// <summary>
    ///     Propriedade <see cref="HasCurrentStateSaved" />
    /// </summary>
    private void SetHasCurrentStateSaved(bool a) {
        _hasCurrentStateSaved = a;
    }

    /// <summary>
    ///     Salva o estado atual do GridView:
    ///     - foco / <see cref="SetFocusedRowId(TID)" />
    ///     - seleção (inclui invisíveis) / <see cref="SetSelectedRowsId(IEnumerable{RowInfo})" />
    ///     - grupos expandidos /
    ///     <see cref="SetExpandedRowsId(IEnumerable{RowInfo})" />
    ///     - detalhes master expandidos (detail master view) /
    ///     <see cref="SetExpandedMasterRowsId(IEnumerable{RowInfo})" />
    ///     - Top row / <see cref="SetTopRowIndex(int)" />
    /// </summary>
    public Result SaveGridViewState() {
        var result = Result.Ok();

        try {
            // With no focused data row the focused id falls back to default(TID); a focused group row
            // uses its data row.
            var focusedRow = GetFocusedDataRow();
            SetFocusedRowId(focusedRow != null ? _getId(focusedRow)! : default);
            SaveSelectedRows();
            SaveExpandedRowsExpanded();
            SaveExpandedMasterRowsId();
            SaveTopRowIndex();

            // The flag is set only after every capture step succeeds, so a failed save leaves any
            // earlier state marked as unsaved or unchanged.
            SetHasCurrentStateSaved(true);
        } catch (Exception e) {
            result = Result.Fail(e.Message);
        }

        return result;
    }

    /// <summary>
    ///     Restaura:
    ///     - seleção e foco (mesmo que estejam ocultas)  / <see cref="RestoreSelectedRows" />
    ///     - grupos expandidos  / <see cref="RestoreExpandedRows" />
    ///     - detalhes master expandidos, em master mode  /
    ///     <see cref="RestoreExpandedMasterRows" />
    ///     - posição da barra <see cref="RestoreTopRow" />
    /// </summary>
    public Result RestoreGridViewState() {
        // Restoring without a prior save is a successful no-op, so callers can call it
        // unconditionally after every reload.
        if (!HasCurrentStateSaved) return Result.Ok();

        var result = Result.Ok();

        try {
            // The outer BeginSelection/EndSelection pair batches selection changes made by all
            // restore steps below.
            _gridView.BeginSelection();

            if (HasSelectedRows)
                RestoreSelectedRows();
            else
                _gridView.ClearSelection();

            if (HasExpandedRows) RestoreExpandedRows();

            if (HasMasterExpandedRows) RestoreExpandedMasterRows();

            // The scroll position is restored last, because expanding groups and details shifts
            // visible indexes.
            RestoreTopRow();
        } catch (Exception e) {
            result = Result.Fail(e.Message);
        } finally {
            _gridView.EndSelection();
            // The saved state is consumed even when restore fails, so a second restore without a
            // new save does nothing.
            SetHasCurrentStateSaved(false);
        }

        return result;
    }

    /// <summary>
    ///     Limpa completamente os dados
    /// </summary>
    public void Clear() {
        SetTopRowIndex(-1);
        SetFocusedRowId(default);
        SetSelectedRowsId(null);
        SetExpandedRowsId(null);
        SetExpandedMasterRowsId(null);
        SetHasCurrentStateSaved(false);
    }

    /// <summary>
    ///     Guarda a posição visível da linha com foco relativa à linha do topo (TopRow) em índices visíveis.
    ///     Obs.: isso representa o offset do scroll do grid, não o Id da linha no topo.
    /// </summary>
    private void SaveTopRowIndex() {
        // Example: the focused row at visible index 12 with the top row at 8 stores an offset of
        // 4.
        var handle = _gridView.GetVisibleIndex(_gridView.FocusedRowHandle);
        var topRow = _gridView.TopRowIndex;
        SetTopRowIndex(handle - topRow);
    }

    /// <summary>
    ///     Restaura a posição visível do foco + top row.
    ///     MakeRowVisible expande grupo pai necessário e o ponteiro FocusedRowHandle fica no lugar correto.
    /// </summary>
    private void RestoreTopRow() {
        // Making the focused row visible first gives it a valid visible index for computing the
        // new top row.
        _gridView.MakeRowVisible(_gridView.FocusedRowHandle, true);
        // Subtracting the saved offset puts the focused row back at the same distance from the top
        // as before the reload.
        _gridView.TopRowIndex = _gridView.GetVisibleIndex(_gridView.FocusedRowHandle) - TopRowIndex;
    }

    /// <summary>
    ///     Linha de dados com foco; para um group row, a linha de dados do grupo.
    /// </summary>
    private TDATA? GetFocusedDataRow() {
        var handle = _gridView.FocusedRowHandle;
        if (_gridView.IsGroupRow(handle)) handle = _gridView.GetDataRowHandleByGroupRowHandle(handle);
        return _gridView.GetRow(handle) as TDATA;
    }

    /// <summary>
    ///     Captura a seleção atual + o foco, incluindo linhas invisíveis, mesmo se o handle for efêmero de agrupamento.
    /// </summary>
    private void SaveSelectedRows() {
        var rowHandlesSelected = _gridView.GetSelectedRows();
        var selectedRows = new List<RowInfo>();

        if (!rowHandlesSelected.IsNullOrEmpty())
            foreach (var item in rowHandlesSelected) {
                var rowHandle = item;

                // The level is read from the original handle, before a group handle is swapped for
                // a data handle.
                RowInfo row = new() {
                    Level = _gridView.GetRowLevel(rowHandle)
                };

                // Negative handles are group rows; their data-row handle supplies a business id
                // for the group.
                if (rowHandle < 0) rowHandle = _gridView.GetDataRowHandleByGroupRowHandle(rowHandle);

                row.Id = _getId(_gridView.GetRow(rowHandle) as TDATA)!;

                selectedRows.Add(row);
            }

        var focusedRow = GetFocusedDataRow();

        if (focusedRow != null) {
            RowInfo rowSelected = new() {
                Id = _getId(focusedRow)!,
                Level = _gridView.GetRowLevel(_gridView.FocusedRowHandle)
            };

            // The focused row is appended whenever it exists, even when it is not selected, so
            // restore can find and refocus it.
            selectedRows.Add(rowSelected);
        }

        SetSelectedRowsId(selectedRows);
    }

    /// <summary>
    ///     Captura todos os grupos expandidos atualmente.
    ///     Como handles de group row são efêmeros, usamos o "contexto" do grupo (linha de
    ///     dados do grupo).
    /// </summary>
    private void SaveExpandedRowsExpanded() {
        SetExpandedRowsId(null);
        var rows = new List<RowInfo>();

        // Without grouped columns the state stays null, so HasExpandedRows is false and restore
        // skips group expansion.
        if (_gridView.GroupedColumns.Count == 0) return;

        // Group row handles are consecutive negatives starting at -1, so the scan stops at the
        // first invalid handle.
        for (var handle = -1; handle > int.MinValue; handle--) {
            if (!_gridView.IsValidRowHandle(handle)) break;

            if (!_gridView.GetRowExpanded(handle)) continue;

            RowInfo row = new();
            //A captura devir ser feita dessa forma!
            var handleData = _gridView.GetDataRowHandleByGroupRowHandle(handle);

            row.Id = _getId(_gridView.GetRow(handleData) as TDATA)!;
            row.Level = _gridView.GetRowLevel(handle);

            rows.Add(row);
        }

        SetExpandedRowsId(rows);
    }

    /// <summary>
    ///     Captura detalhes "master" expandidos no master mode.
    /// </summary>
    private void SaveExpandedMasterRowsId() {
        SetExpandedMasterRowsId(null);
        var rows = new List<RowInfo>();

        // Only a view in master mode can have expanded details; otherwise the state stays null.
        if (!_gridView.OptionsDetail.EnableMasterViewMode) return;

        // The loop index is passed as a row handle to the master-row calls.
        for (var visibleIndex = 0; visibleIndex < _gridView.RowCount; visibleIndex++)
            if (_gridView.GetMasterRowExpanded(visibleIndex)) {
                RowInfo row = new();
                row.Id = _getId(_gridView.GetRow(visibleIndex) as TDATA)!;
                row.Level = _gridView.GetRowLevel(visibleIndex);
                rows.Add(row);
            }

        SetExpandedMasterRowsId(rows);
    }

    /// <summary>
    ///     Restaura a seleção (com suporte a linhas invisíveis).
    ///     Passo 1: tenta combinar pelo Id entre os dados da fonte de dados.
    ///     Passo 2: se o level não bater, navega pelos ascendentes do GridView para encontrar o ancestral no mesmo nível do Save.
    /// </summary>
    private void RestoreSelectedRows() {
        _gridView.BeginSelection();

        try {
            _gridView.ClearSelection();

            foreach (var row in SelectedRowsId!) {
                var handleSelected = GetHandleFromId(row);

                // The focused row is set from the handle before the not-found check, so a missing
                // focused row sets FocusedRowHandle to int.MinValue.
                if (FocusedRowId?.Equals(row.Id) == true) _gridView.FocusedRowHandle = handleSelected;

                if (handleSelected != int.MinValue) _gridView.SelectRow(handleSelected);
            }
        } finally {
            _gridView.EndSelection();
        }
    }

    /// <summary>
    ///     Restaura grupos expandidos.
    ///     Colapsa tudo e reexpande apenas o que estava expandido usando o contexto do grupo (Id + level).
    /// </summary>
    private void RestoreExpandedRows() {
        if (!HasExpandedRows || _gridView.GroupedColumns.Count == 0) return;

        _gridView.BeginUpdate();

        try {
            // Everything is collapsed first, so only the groups that were saved end up expanded.
            _gridView.CollapseAllGroups();

            foreach (var row in ExpandedRowsId!) ExpandRowGroupFromId(row);
        } finally {
            _gridView.EndUpdate();
        }
    }

    /// <summary>
    ///     Restaura detalhes "master" expandidos no master mode.
    /// </summary>
    private void RestoreExpandedMasterRows() {
        if (!HasMasterExpandedRows || !_gridView.OptionsDetail.EnableMasterViewMode) return;

        _gridView.BeginUpdate();

        try {
            _gridView.CollapseAllDetails();

            foreach (var row in ExpandedMasterRowsId!) ExpandMasterRowFromId(row);
        } finally {
            _gridView.EndUpdate();
        }
    }

    /// <summary>
    ///     "Pesquisa" o Handle (index/ponteiro) unico da linha.
    ///     Processo em dois passos:
    ///     1) Pesquisa nos registros da fonte de dados (DataSource)
    ///     2) Navega pelos ascendentes do <see cref="GridView" /> até encontrar o Level compatível (Group-level)
    /// </summary>
    /// <returns><see cref="int.MinValue" />, em caso de da linha nao ser encontrada.</returns>
    private int GetHandleFromId(RowInfo rowId) {
        var handle = int.MinValue;

        // Pesquisa "combinando" com a a fonte de dados
        var dataSource = _gridView.DataSource as IEnumerable<TDATA> ??
                         (_gridView.DataSource as BindingSource)?.Cast<TDATA>();
        if (dataSource == null) return handle;

        var idx = 0;

        foreach (var item in dataSource) {
            if (item != null && _getId(item)!.Equals(rowId.Id)) {
                // The position in the data source is turned into the grid's row handle, which
                // differs from the index once sorting or grouping applies.
                handle = _gridView.GetRowHandle(idx);
                break;
            }

            idx++;
        }

        // A different level means the saved row was a group row, so the ancestor at the saved
        // level is returned instead of the data row.
        if (handle != int.MinValue && _gridView.GetRowLevel(handle) != rowId.Level)
            return GetHandleParentFromId(rowId, handle);

        return handle;
    }

    /// <summary>
    ///     Percorre os ascendentes a partir de um handle (linha combinada) até chegar num pai com o mesmo Level que antes
    ///     estava expandido.
    /// </summary>
    private int GetHandleParentFromId(RowInfo row, int handleGroup) {
        var parentH = _gridView.GetParentRowHandle(handleGroup);
        while (_gridView.IsValidRowHandle(parentH) && _gridView.GetRowLevel(parentH) != row.Level)
            parentH = _gridView.GetParentRowHandle(parentH);

        return _gridView.IsValidRowHandle(parentH) ? parentH : int.MinValue;
    }

    /// <summary>
    ///     Expande um grupo localizado pelo Id do RowInfo.
    /// </summary>
    private void ExpandRowGroupFromId(RowInfo row) {
        var handleI = GetMasterViewHandleFromId(row);

        if (handleI != int.MinValue) {
            //Pesquisa na pilha de ascendentes a linha Alvo (Group-level)
            var handle = GetHandleParentFromId(row, handleI);
            // The last argument false expands only this group and leaves its child groups as they
            // are.
            _gridView.SetRowExpanded(handle, true, false);
        }
    }

    /// <summary>
    ///     Expande o detalhe mestre de uma linha localizada pelo Id.
    /// </summary>
    private void ExpandMasterRowFromId(RowInfo row) {
        var handle = GetMasterViewHandleFromId(row);

        if (handle != int.MinValue) _gridView.SetMasterRowExpanded(handle, true);
    }

    /// <summary>
    ///     Pesquisa o handle (índice/ponteiro) unico da Linha em um <see cref="GridView" />
    /// </summary>
    private int GetMasterViewHandleFromId(RowInfo rowId) {
        var handle = int.MinValue;
        var dataSource = _gridView.DataSource as IEnumerable<TDATA>;
        var bindingSource = _gridView.DataSource as BindingSource;

        // As in GetHandleFromId, a BindingSource is also searched, so its items must cast to
        // TDATA.
        if (dataSource == null && bindingSource == null) return handle;

        var idx = 0;

        if (dataSource != null)
            foreach (var item in dataSource) {
                if (item != null && _getId(item)!.Equals(rowId.Id)) {
                    handle = _gridView.GetRowHandle(idx);
                    break;
                }

                idx++;
            }
        else
            foreach (TDATA item in bindingSource!) {
                if (item != null && _getId(item)!.Equals(rowId.Id)) {
                    handle = _gridView.GetRowHandle(idx);
                    break;
                }

                idx++;
            }

        return handle;
    }
}
