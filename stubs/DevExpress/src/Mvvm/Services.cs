// Stand-in for DevExpress.Mvvm (not served): UICommand, message enums, dialog and message-box service contracts, written from the project's calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace DevExpress.Mvvm
{
    public enum MessageButton { OK, OKCancel, YesNoCancel, YesNo }

    public enum MessageResult { None, OK, Cancel, Yes, No }

    public enum MessageIcon { None, Error, Question, Warning, Information, Hand = Error, Stop = Error, Exclamation = Warning, Asterisk = Information }

    /// <summary>A button of a dialog: its caption, the command it runs, and whether it closes the dialog.
    /// The placement given to the long constructor is not kept: the stand-in's dialog lays its buttons out in order.</summary>
    public class UICommand
    {
        public UICommand()
        {
            AllowCloseWindow = true;
        }

        public UICommand(object id, object caption, ICommand command, bool isDefault, bool isCancel, object tag = null, bool allowCloseWindow = true, Dock placement = Dock.Right)
        {
            Id = id;
            Caption = caption;
            Command = command;
            IsDefault = isDefault;
            IsCancel = isCancel;
            Tag = tag;
            AllowCloseWindow = allowCloseWindow;
        }

        public object Id { get; set; }
        public object Caption { get; set; }
        public ICommand Command { get; set; }
        public bool IsDefault { get; set; }
        public bool IsCancel { get; set; }
        public object Tag { get; set; }
        public bool AllowCloseWindow { get; set; }

        /// <summary>The commands for a set of message buttons, each carrying its MessageResult as Id.</summary>
        public static List<UICommand> GenerateFromMessageButton(MessageButton button)
        {
            var results = new List<MessageResult>();
            switch (button)
            {
                case MessageButton.OK: results.Add(MessageResult.OK); break;
                case MessageButton.OKCancel: results.AddRange(new[] { MessageResult.OK, MessageResult.Cancel }); break;
                case MessageButton.YesNo: results.AddRange(new[] { MessageResult.Yes, MessageResult.No }); break;
                case MessageButton.YesNoCancel: results.AddRange(new[] { MessageResult.Yes, MessageResult.No, MessageResult.Cancel }); break;
            }
            return results.Select(r => new UICommand
            {
                Id = r,
                Caption = r.ToString(),
                IsDefault = r == MessageResult.OK || r == MessageResult.Yes,
                IsCancel = r == MessageResult.Cancel || (r == MessageResult.No && button == MessageButton.YesNo)
            }).ToList();
        }
    }

    /// <summary>Shows a view model in a modal dialog with the given commands as buttons; returns the command that closed it.</summary>
    public interface IDialogService
    {
        UICommand ShowDialog(IEnumerable<UICommand> dialogCommands, string title, object viewModel);
    }

    public interface IMessageBoxService
    {
        MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult);
    }

    /// <summary>Looked up by the report editor; no member of it is called.</summary>
    public interface IOpenFileDialogService
    {
    }

    /// <summary>Looked up by the report editor; no member of it is called.</summary>
    public interface ISaveFileDialogService
    {
    }

    public static class DialogServiceExtensions
    {
        public static MessageResult ShowDialog(this IDialogService service, MessageButton dialogButtons, string title, object viewModel)
        {
            UICommand result = service.ShowDialog(UICommand.GenerateFromMessageButton(dialogButtons), title, viewModel);
            return result?.Id is MessageResult messageResult ? messageResult : MessageResult.None;
        }
    }

    public static class MessageBoxServiceExtensions
    {
        public static MessageResult ShowMessage(this IMessageBoxService service, string messageBoxText)
        {
            return service.ShowMessage(messageBoxText, string.Empty, MessageButton.OK, MessageIcon.None);
        }

        public static MessageResult ShowMessage(this IMessageBoxService service, string messageBoxText, string caption)
        {
            return service.ShowMessage(messageBoxText, caption, MessageButton.OK, MessageIcon.None);
        }

        public static MessageResult ShowMessage(this IMessageBoxService service, string messageBoxText, string caption, MessageButton button)
        {
            return service.ShowMessage(messageBoxText, caption, button, MessageIcon.None);
        }

        public static MessageResult ShowMessage(this IMessageBoxService service, string messageBoxText, string caption, MessageButton button, MessageIcon icon)
        {
            MessageResult defaultResult = button == MessageButton.YesNo || button == MessageButton.YesNoCancel ? MessageResult.Yes : MessageResult.OK;
            return service.Show(messageBoxText, caption, button, icon, defaultResult);
        }
    }
}
