// Stand-in for DevExpress.Xpf.RichEdit, DevExpress.XtraRichEdit and DevExpress.Xpf.Office (not served): a WPF RichTextBox that loads
// and saves documents, its document API (caret, selection, text, RTF of a range) over the text box, the command and service types the
// report editor names, and the ribbon items it creates; no document engine.
using System;
using System.IO;
using System.IO.Packaging;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DevExpress.Xpf.Bars;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;

namespace DevExpress.XtraRichEdit
{
    public enum DocumentFormat { Undefined, PlainText, Rtf, Html, OpenXml, Doc, OpenDocument }

    public enum FieldsHighlightMode { Auto, Never, Always }

    public class MergeFieldName
    {
        public MergeFieldName()
        {
        }

        public MergeFieldName(string name, string displayName)
        {
            Name = name;
            DisplayName = displayName;
        }

        public string Name { get; set; }
        public string DisplayName { get; set; }
    }

    public delegate void CustomizeMergeFieldsEventHandler(object sender, CustomizeMergeFieldsEventArgs e);
    public delegate void RichEditUnhandledExceptionEventHandler(object sender, RichEditUnhandledExceptionEventArgs e);
    public delegate void RichEditInvalidFormatExceptionEventHandler(object sender, RichEditInvalidFormatExceptionEventArgs e);

    /// <summary>Lets a handler give the merge fields offered to the user.</summary>
    public class CustomizeMergeFieldsEventArgs : EventArgs
    {
        public MergeFieldName[] MergeFieldsNames { get; set; }
    }

    public class RichEditUnhandledExceptionEventArgs : EventArgs
    {
        public RichEditUnhandledExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
        public bool Handled { get; set; }
    }

    public class RichEditInvalidFormatExceptionEventArgs : EventArgs
    {
        public RichEditInvalidFormatExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }

    /// <summary>A control that holds a document.</summary>
    public interface IRichEditControl
    {
        Document Document { get; }
    }

    /// <summary>
    /// Loads and saves one document without a document engine: plain text and RTF go through a WPF
    /// FlowDocument; any other format is kept as the bytes read and written back unchanged. A new
    /// document saved as OpenXml is an empty word-processing package.
    /// </summary>
    public class DocumentStore
    {
        private byte[] rawContent;
        private DocumentFormat rawFormat;

        public DocumentStore(FlowDocument flowDocument)
        {
            FlowDocument = flowDocument;
        }

        public FlowDocument FlowDocument { get; set; }

        internal static bool IsShown(DocumentFormat format)
        {
            return format == DocumentFormat.PlainText || format == DocumentFormat.Rtf;
        }

        public void Load(Stream stream, DocumentFormat format)
        {
            var memory = new MemoryStream();
            stream.CopyTo(memory);
            FlowDocument.Blocks.Clear();
            rawContent = null;
            if (IsShown(format))
            {
                memory.Position = 0;
                new TextRange(FlowDocument.ContentStart, FlowDocument.ContentEnd).Load(memory, format == DocumentFormat.Rtf ? DataFormats.Rtf : DataFormats.Text);
            }
            else
            {
                rawContent = memory.ToArray();
                rawFormat = format;
            }
        }

        public void CreateNew()
        {
            FlowDocument.Blocks.Clear();
            rawContent = null;
        }

        public void Save(string path, DocumentFormat format)
        {
            using (var file = File.Create(path))
            {
                if (rawContent != null && (format == rawFormat || !IsShown(format)))
                    file.Write(rawContent, 0, rawContent.Length);
                else if (IsShown(format))
                    new TextRange(FlowDocument.ContentStart, FlowDocument.ContentEnd).Save(file, format == DocumentFormat.Rtf ? DataFormats.Rtf : DataFormats.Text);
                else if (format == DocumentFormat.OpenXml)
                    WriteEmptyOpenXml(file);
                else
                    throw new NotSupportedException("Saving as " + format + " needs a document engine.");
            }
        }

        private static void WriteEmptyOpenXml(Stream stream)
        {
            using (Package package = Package.Open(stream, FileMode.Create))
            {
                var uri = new Uri("/word/document.xml", UriKind.Relative);
                PackagePart part = package.CreatePart(uri, "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml");
                byte[] xml = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" +
                    "<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body><w:p/></w:body></w:document>");
                using (Stream partStream = part.GetStream())
                    partStream.Write(xml, 0, xml.Length);
                package.CreateRelationship(uri, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument");
            }
        }
    }

    /// <summary>A document without a control, to create and save documents.</summary>
    public class RichEditDocumentServer : IDisposable
    {
        private readonly DocumentStore store = new DocumentStore(new FlowDocument());

        public void CreateNewDocument(bool raiseDocumentClosing)
        {
            store.CreateNew();
        }

        public void SaveDocument(string fileName, DocumentFormat format)
        {
            store.Save(fileName, format);
        }

        public void Dispose()
        {
        }
    }
}

namespace DevExpress.XtraRichEdit.API.Native
{
    /// <summary>A place in a document (a WPF text pointer).</summary>
    public class DocumentPosition
    {
        internal DocumentPosition(TextPointer pointer)
        {
            Pointer = pointer;
        }

        internal TextPointer Pointer { get; private set; }
    }

    /// <summary>A stretch of a document (a WPF text range).</summary>
    public class DocumentRange
    {
        internal DocumentRange(TextPointer start, TextPointer end)
        {
            TextRange = new TextRange(start, end);
        }

        internal TextRange TextRange { get; private set; }

        public int Length
        {
            get { return TextRange.Text.Length; }
        }
    }

    /// <summary>The character formatting of a range, applied by Document.EndUpdateCharacters.</summary>
    public class CharacterProperties
    {
        internal CharacterProperties(DocumentRange range)
        {
            Range = range;
        }

        internal DocumentRange Range { get; private set; }

        public System.Drawing.Color? BackColor { get; set; }
    }

    /// <summary>The document of a rich edit control: its text, caret and selection are those of the WPF text box.</summary>
    public class Document
    {
        private readonly DocumentStore store;
        private readonly RichTextBox box;

        internal Document(DocumentStore store, RichTextBox box)
        {
            this.store = store;
            this.box = box;
        }

        public DocumentPosition CaretPosition
        {
            get { return new DocumentPosition(box.CaretPosition); }
        }

        public DocumentRange Selection
        {
            get { return new DocumentRange(box.Selection.Start, box.Selection.End); }
        }

        public string Text
        {
            get { return new TextRange(store.FlowDocument.ContentStart, store.FlowDocument.ContentEnd).Text; }
        }

        public DocumentRange InsertText(DocumentPosition pos, string text)
        {
            var range = new TextRange(pos.Pointer, pos.Pointer);
            range.Text = text;
            return new DocumentRange(range.Start, range.End);
        }

        public string GetRtfText(DocumentRange range)
        {
            using (var memory = new MemoryStream())
            {
                range.TextRange.Save(memory, DataFormats.Rtf);
                return Encoding.Default.GetString(memory.ToArray());
            }
        }

        public CharacterProperties BeginUpdateCharacters(DocumentRange range)
        {
            return new CharacterProperties(range);
        }

        public void EndUpdateCharacters(CharacterProperties properties)
        {
            if (properties.BackColor.HasValue)
            {
                System.Drawing.Color c = properties.BackColor.Value;
                properties.Range.TextRange.ApplyPropertyValue(TextElement.BackgroundProperty,
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B)));
            }
        }

        public void SaveDocument(string fileName, DocumentFormat format)
        {
            store.Save(fileName, format);
        }
    }
}

namespace DevExpress.XtraRichEdit.Commands
{
    public enum RichEditCommandId { FileSave, ToggleViewMergedData }

    /// <summary>A command acting on a rich edit control; ExecuteCore does the work.</summary>
    public abstract class RichEditCommand
    {
        protected RichEditCommand(IRichEditControl control)
        {
            Control = control;
        }

        public IRichEditControl Control { get; private set; }

        public void Execute()
        {
            ExecuteCore();
        }

        protected abstract void ExecuteCore();
    }

    /// <summary>Saves the control's document under its current file name.</summary>
    public class SaveDocumentCommand : RichEditCommand
    {
        public SaveDocumentCommand(IRichEditControl control) : base(control)
        {
        }

        protected override void ExecuteCore()
        {
            if (Control is DevExpress.Xpf.RichEdit.RichEditControl editor && !string.IsNullOrEmpty(editor.Options.DocumentSaveOptions.CurrentFileName))
            {
                editor.SaveDocument(editor.Options.DocumentSaveOptions.CurrentFileName, DocumentFormat.OpenXml);
                editor.Modified = false;
            }
        }
    }

    /// <summary>Switches between showing merge fields and their merged data.</summary>
    public class ToggleViewMergedDataCommand : RichEditCommand
    {
        public ToggleViewMergedDataCommand(IRichEditControl control) : base(control)
        {
        }

        protected override void ExecuteCore()
        {
            if (Control is DevExpress.Xpf.RichEdit.RichEditControl editor)
                editor.Options.MailMerge.ViewMergedData = !editor.Options.MailMerge.ViewMergedData;
        }
    }
}

namespace DevExpress.XtraRichEdit.Services
{
    using DevExpress.XtraRichEdit.Commands;

    public interface IRichEditCommandFactoryService
    {
        RichEditCommand CreateCommand(RichEditCommandId id);
    }
}

namespace DevExpress.XtraRichEdit.Internal
{
    /// <summary>The inner part of a rich edit control that keyboard handlers are given.</summary>
    public class InnerRichEditControl
    {
        public InnerRichEditControl(IRichEditControl owner)
        {
            Owner = owner;
        }

        public IRichEditControl Owner { get; private set; }
    }
}

namespace DevExpress.XtraRichEdit.Services.Implementation
{
    using DevExpress.Portable.Input;
    using DevExpress.Utils.KeyboardHandler;
    using DevExpress.XtraRichEdit.Commands;
    using DevExpress.XtraRichEdit.Internal;

    /// <summary>Receives the keys of a rich edit control.</summary>
    public class RichEditKeyboardHandlerService
    {
        private readonly InnerRichEditControl control;

        public RichEditKeyboardHandlerService(InnerRichEditControl control)
        {
            this.control = control;
            Handler = new CommandBasedKeyboardHandler<RichEditCommandId>();
        }

        public object Handler { get; private set; }

        /// <summary>Ctrl+S runs the control's FileSave command; other keys are left to the text box.</summary>
        public virtual void OnKeyDown(PortableKeyEventArgs e)
        {
            var owner = control == null ? null : control.Owner as DevExpress.Xpf.RichEdit.RichEditControl;
            if (owner != null && e.Modifiers == PortableKeys.Control && e.KeyCode == PortableKeys.S)
                owner.GetService<DevExpress.XtraRichEdit.Services.IRichEditCommandFactoryService>().CreateCommand(RichEditCommandId.FileSave).Execute();
        }

        public virtual void OnKeyUp(PortableKeyEventArgs e)
        {
        }
    }
}

namespace DevExpress.Xpf.RichEdit
{
    public class DocumentSaveOptions
    {
        public string CurrentFileName { get; set; }
    }

    public class UpdateFieldOptions
    {
        public bool Date { get; set; } = true;
        public bool Time { get; set; } = true;
    }

    public class DocImportOptions
    {
        public UpdateFieldOptions UpdateField { get; } = new UpdateFieldOptions();
    }

    public class ImportOptions
    {
        public DocImportOptions Doc { get; } = new DocImportOptions();
    }

    public class MailMergeOptions
    {
        public bool ViewMergedData { get; set; }

        /// <summary>The records merged into the document's fields (kept; the stand-in draws no fields).</summary>
        public object DataSource { get; set; }
    }

    public class FieldOptions
    {
        public DevExpress.XtraRichEdit.FieldsHighlightMode HighlightMode { get; set; }
    }

    public class RichEditControlOptions
    {
        public DocumentSaveOptions DocumentSaveOptions { get; } = new DocumentSaveOptions();
        public ImportOptions Import { get; } = new ImportOptions();
        public MailMergeOptions MailMerge { get; } = new MailMergeOptions();
        public FieldOptions Fields { get; } = new FieldOptions();
    }

    public class PopupMenuShowingEventArgs : RoutedEventArgs
    {
    }

    /// <summary>
    /// A WPF RichTextBox that loads and saves whole documents (see DocumentStore), marks itself Modified
    /// when its content changes, and reports load failures through InvalidFormatException.
    /// </summary>
    public class RichEditControl : RichTextBox, IRichEditControl
    {
        private readonly DocumentStore store;
        private bool modified;
        private bool loading;

        private readonly System.Collections.Generic.Dictionary<Type, object> services = new System.Collections.Generic.Dictionary<Type, object>();

        public RichEditControl()
        {
            store = new DocumentStore(base.Document);
            Document = new DevExpress.XtraRichEdit.API.Native.Document(store, this);
            InnerControl = new DevExpress.XtraRichEdit.Internal.InnerRichEditControl(this);
            services[typeof(DevExpress.XtraRichEdit.Services.IRichEditCommandFactoryService)] = new CommandFactoryService(this);
            services[typeof(DevExpress.XtraRichEdit.Services.Implementation.RichEditKeyboardHandlerService)] =
                new DevExpress.XtraRichEdit.Services.Implementation.RichEditKeyboardHandlerService(InnerControl);
            TextChanged += (s, e) =>
            {
                if (loading)
                    return;
                Modified = true;
                ContentChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        public RichEditControlOptions Options { get; } = new RichEditControlOptions();

        public DevExpress.XtraRichEdit.Internal.InnerRichEditControl InnerControl { get; private set; }

        /// <summary>The command factory or keyboard handler the control uses.</summary>
        public T GetService<T>() where T : class
        {
            object service;
            return services.TryGetValue(typeof(T), out service) ? (T)service : null;
        }

        public void ReplaceService<T>(T service) where T : class
        {
            services[typeof(T)] = service;
        }

        /// <summary>Ctrl+digit and Ctrl+S go to the keyboard handler.</summary>
        protected override void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            bool digit = e.Key >= System.Windows.Input.Key.D0 && e.Key <= System.Windows.Input.Key.D9;
            if (System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Control && (digit || e.Key == System.Windows.Input.Key.S))
            {
                var key = digit ? DevExpress.Portable.Input.PortableKeys.D0 + (e.Key - System.Windows.Input.Key.D0) : DevExpress.Portable.Input.PortableKeys.S;
                GetService<DevExpress.XtraRichEdit.Services.Implementation.RichEditKeyboardHandlerService>()
                    .OnKeyDown(new DevExpress.Portable.Input.PortableKeyEventArgs(key | DevExpress.Portable.Input.PortableKeys.Control));
                e.Handled = true;
                return;
            }
            base.OnPreviewKeyDown(e);
        }

        /// <summary>Puts the content of a plain-text or RTF document at the caret.</summary>
        public void InsertDocument(Stream stream, DocumentFormat format)
        {
            if (!DocumentStore.IsShown(format))
                throw new NotSupportedException("Inserting " + format + " needs a document engine.");
            var range = new TextRange(CaretPosition, CaretPosition);
            range.Load(stream, format == DocumentFormat.Rtf ? DataFormats.Rtf : DataFormats.Text);
        }

        public void ExportToPdf(string fileName)
        {
            throw new NotSupportedException("Exporting to PDF needs a document engine.");
        }

        /// <summary>The document API over the text box's content (the text box's own FlowDocument stays base.Document).</summary>
        public new DevExpress.XtraRichEdit.API.Native.Document Document { get; private set; }

        public bool Modified
        {
            get { return modified; }
            set
            {
                if (modified == value)
                    return;
                modified = value;
                ModifiedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler ContentChanged;
        public event EventHandler ModifiedChanged;
        public event CustomizeMergeFieldsEventHandler CustomizeMergeFields;
        public event RichEditUnhandledExceptionEventHandler UnhandledException;
        public event RichEditInvalidFormatExceptionEventHandler InvalidFormatException;

        public void LoadDocument(string fileName, DocumentFormat format)
        {
            using (var stream = File.OpenRead(fileName))
                if (Load(stream, format))
                    Options.DocumentSaveOptions.CurrentFileName = fileName;
        }

        public void LoadDocumentTemplate(Stream stream, DocumentFormat format)
        {
            if (Load(stream, format))
                Options.DocumentSaveOptions.CurrentFileName = null;
        }

        public void SaveDocument(string fileName, DocumentFormat format)
        {
            store.Save(fileName, format);
        }

        private bool Load(Stream stream, DocumentFormat format)
        {
            loading = true;
            try
            {
                store.Load(stream, format);
                Modified = false;
                return true;
            }
            catch (Exception ex) when (ex is ArgumentException || ex is IOException || ex is NotSupportedException)
            {
                InvalidFormatException?.Invoke(this, new RichEditInvalidFormatExceptionEventArgs(ex));
                return false;
            }
            finally
            {
                loading = false;
            }
        }
    }
}

namespace DevExpress.Xpf.RichEdit
{
    using DevExpress.XtraRichEdit.Commands;

    /// <summary>The commands a rich edit control runs unless a replaced factory gives others.</summary>
    internal class CommandFactoryService : DevExpress.XtraRichEdit.Services.IRichEditCommandFactoryService
    {
        private readonly RichEditControl control;

        public CommandFactoryService(RichEditControl control)
        {
            this.control = control;
        }

        public RichEditCommand CreateCommand(RichEditCommandId id)
        {
            if (id == RichEditCommandId.FileSave)
                return new SaveDocumentCommand(control);
            return new ToggleViewMergedDataCommand(control);
        }
    }
}

namespace DevExpress.Xpf.RichEdit.UI
{
    public class GalleryStyleItem : BarItem
    {
    }

    public class ReviewersBarSubItem : BarSubItem
    {
    }

    public class PaperKindBarListItem : BarItem
    {
    }

    public class InsertMergeFieldsBarSubItem : BarSubItem
    {
    }
}

namespace DevExpress.Xpf.Office.UI
{
    public class BarButtonColorEditItem : BarItem
    {
    }

    public class BarSplitButtonColorEditItem : BarItem
    {
    }
}
