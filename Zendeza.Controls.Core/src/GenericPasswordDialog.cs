/*
 * Asks for a password through a modal dialog on the given IDialogService. The dialog offers OK and
 * Cancel commands that belong to a GenericPasswordViewModel, which is built from the parent view
 * model and the password to compare against. Success means only that the dialog returned the view
 * model's OK command; any checking of the entered password happens inside that view model.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI;
using Zendeza.Controls.Core.ViewModel;
using Zendeza.Framework.Utility;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;

namespace Zendeza.Controls.Core
{
    public static class GenericPasswordDialog
    {
        private static readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());

        public static bool AskGenericPassword(object parentViewModel, IDialogService dialogService, string dialogTitle, string passwordCompare)
        {
            bool isPasswordAlreadyGiven = false;
            if (!GenericPasswordDialogBox(dialogTitle, passwordCompare, isPasswordAlreadyGiven, dialogService, parentViewModel))
                return false;

            return true;
        }

        private static bool GenericPasswordDialogBox(string dialogTitle, string passwordCompare, bool isPasswordAlreadyGiven, IDialogService dialogService, object parentViewModel)
        {
            if (!isPasswordAlreadyGiven)
            {
                GenericPasswordViewModel ViewModel = new GenericPasswordViewModel(parentViewModel, passwordCompare);
                var messages = new List<UICommand>
                {
                    ViewModel.CommandOk,
                    ViewModel.CommandCancel
                };

                // ShowDialog returns the command the dialog ended with, and this compares it by
                // reference with CommandOk, so Cancel or any other result gives false.
                if (dialogService.ShowDialog(messages, dialogTitle, ViewModel) != ViewModel.CommandOk)
                    return false;

                isPasswordAlreadyGiven = true;
                return true;
            }
            else
                return true;
        }
    }
}
