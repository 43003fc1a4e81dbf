/*
 * Command that clears the selection of a DataGrid passed as its parameter.
 */
using System;
using System.Windows.Controls;
using FendeVel.Utilities.Commands;

namespace FendeVel.Utilities.WPF.Commands
{
    /// <inheritdoc cref="Command"/>
    /// <summary>Сворачивашка хедера у выбранной строки</summary>
    public class CollapseDataGridRowHeader : Command
    {
        #region Overrides of Command

        /// <inheritdoc />
        public override Boolean CanExecute(Object parameter) => parameter is DataGrid;

        /// <inheritdoc />
        public override void Execute(Object parameter)
        {
            if (!CanExecute(parameter)) return;
            if (!(parameter is DataGrid grid)) return;
            // SelectedIndex -1 means no row is selected, so there is nothing to clear; otherwise
            // writing -1 deselects the current row.
            if (grid.SelectedIndex == -1) return;
            grid.SelectedIndex = -1;
        }
        #endregion
    }
}
