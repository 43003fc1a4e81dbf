/*
 * Command that closes the window passed as its parameter; it can execute only when that parameter
 * is a Window.
 */
using System;
using System.Windows;
using FendeVel.Utilities.Commands;

namespace FendeVel.Utilities.WPF.Commands
{
    public class CloseThisWindowCommand : Command
    {
        #region Overrides of Command

        /// <inheritdoc />
        public override Boolean CanExecute(Object parameter) => parameter is Window;

        /// <inheritdoc />
        public override void Execute(Object parameter)
        {
            // Other parameters are ignored rather than thrown on.
            if (CanExecute(parameter))
                (parameter as Window)?.Close();
        }

        #endregion
    }
}
