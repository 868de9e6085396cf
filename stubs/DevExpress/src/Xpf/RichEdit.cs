// Stand-in for DevExpress.Xpf.RichEdit, DevExpress.XtraRichEdit and DevExpress.Xpf.Office (not served): a WPF RichTextBox that loads
// and saves documents (RTF, plain text and OpenXml's text and paragraphs, through a document store without WPF types) and fills their
// merge fields from its mail-merge data source, its document API (caret, selection, text, RTF of a range) over the text box, the
// command and service types the report editor names, and the ribbon items it creates; no document engine.
extern alias OpenXml;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DevExpress.Xpf.Bars;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using Ox = OpenXml::DocumentFormat.OpenXml;
using W = OpenXml::DocumentFormat.OpenXml.Wordprocessing;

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
    /// Loads and saves one document without a document engine and without WPF types: it holds the document as RTF
    /// (what a control shows and hands back before saving), reads and writes RTF, plain text and OpenXml (text,
    /// tabs, line breaks and paragraphs, through DocumentFormat.OpenXml), and replaces merge fields by the values
    /// of a data source. Any other format is kept as the bytes read and written back unchanged.
    /// </summary>
    public class DocumentStore
    {
        internal static readonly Encoding RtfBytes = Encoding.GetEncoding(28591);
        private static readonly Encoding Ansi = Encoding.GetEncoding(1252);
        private const string RtfHeader = "{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0 Times New Roman;}}\r\n";
        private static readonly HashSet<string> Destinations = new HashSet<string> { "fonttbl", "colortbl", "stylesheet", "info",
            "pict", "fldinst", "header", "footer", "headerl", "headerr", "headerf", "footerl", "footerr", "footerf", "listtable",
            "listoverridetable", "rsidtbl", "xmlnstbl", "generator", "themedata", "colorschememapping", "latentstyles", "datastore", "nonshppict" };

        private byte[] rawContent;
        private DocumentFormat rawFormat;

        /// <summary>The document as RTF.</summary>
        public string Rtf { get; set; } = "";

        /// <summary>The text of each paragraph (tab and line break as \t and \n).</summary>
        public List<string> Paragraphs
        {
            get { return ReadParagraphs(Rtf); }
        }

        internal static bool IsText(DocumentFormat format)
        {
            return format == DocumentFormat.PlainText || format == DocumentFormat.Rtf;
        }

        /// <summary>
        /// Only RTF, plain text and OpenXml become visible content. Html, Doc and OpenDocument are
        /// kept as bytes and show an empty document, whereas DevExpress imports them. OpenXml keeps
        /// only paragraphs, text, tabs, line breaks and fields, not formatting.
        /// </summary>
        public void Load(Stream stream, DocumentFormat format)
        {
            var memory = new MemoryStream();
            stream.CopyTo(memory);
            memory.Position = 0;
            CreateNew();
            if (format == DocumentFormat.Rtf)
                Rtf = RtfBytes.GetString(memory.ToArray());
            else if (format == DocumentFormat.PlainText)
                Rtf = WriteRtf(new StreamReader(memory, true).ReadToEnd().Split(new[] { "\r\n", "\n" }, StringSplitOptions.None));
            else if (format == DocumentFormat.OpenXml)
                Rtf = ReadOpenXml(memory);
            else
            {
                rawContent = memory.ToArray();
                rawFormat = format;
            }
        }

        public void CreateNew()
        {
            Rtf = "";
            rawContent = null;
        }

        /// <summary>
        /// Without bytes loaded in that format, saving as Html, Doc or OpenDocument throws, whereas
        /// DevExpress converts to each of these formats. OpenXml output holds plain paragraphs with
        /// no formatting.
        /// </summary>
        public void Save(string path, DocumentFormat format)
        {
            using (var file = File.Create(path))
            {
                if (rawContent != null && (format == rawFormat || !IsText(format)))
                    file.Write(rawContent, 0, rawContent.Length);
                else if (format == DocumentFormat.Rtf)
                    file.Write(RtfBytes.GetBytes(Rtf), 0, RtfBytes.GetByteCount(Rtf));
                else if (format == DocumentFormat.PlainText)
                    using (var writer = new StreamWriter(file))
                        writer.Write(string.Join("\r\n", Paragraphs));
                else if (format == DocumentFormat.OpenXml)
                    WriteOpenXml(file, Paragraphs);
                else
                    throw new NotSupportedException("Saving as " + format + " needs a document engine.");
            }
        }

        /// <summary>
        /// Replaces each MERGEFIELD of the document by the value of the property it names in the data source's first
        /// record (a dictionary such as an ExpandoObject, or an object's properties); a field naming none stays.
        /// </summary>
        public void Merge(object dataSource)
        {
            object record = dataSource is IEnumerable records && !(dataSource is string) ? records.Cast<object>().FirstOrDefault() : dataSource;
            if (record == null)
                return;
            string rtf = Rtf;
            for (int start = rtf.IndexOf("{\\field", StringComparison.Ordinal); start >= 0; start = rtf.IndexOf("{\\field", start + 1, StringComparison.Ordinal))
            {
                string group = rtf.Substring(start, GroupEnd(rtf, start) + 1 - start);
                int instruction = group.LastIndexOf('{', Math.Max(0, group.IndexOf("\\fldinst", StringComparison.Ordinal)));
                string code = string.Concat(ReadParagraphs(group.Substring(instruction, GroupEnd(group, instruction) + 1 - instruction)
                    .Replace("\\*\\fldinst", "").Replace("\\fldinst", "")));
                Match field = Regex.Match(code, @"^\s*MERGEFIELD\s+(?:""([^""]*)""|(\S+))", RegexOptions.IgnoreCase);
                object value;
                if (field.Success && TryGetValue(record, field.Groups[1].Success ? field.Groups[1].Value : field.Groups[2].Value, out value))
                    rtf = rtf.Remove(start, group.Length).Insert(start, "{" + Escape(Convert.ToString(value)) + "}");
            }
            Rtf = rtf;
        }

        private static bool TryGetValue(object record, string name, out object value)
        {
            var dictionary = record as IDictionary<string, object>;
            string key = dictionary?.Keys.FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));
            PropertyInfo property = dictionary == null
                ? record.GetType().GetProperties().FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) : null;
            value = key != null ? dictionary[key] : property?.GetValue(record);
            return key != null || property != null;
        }

        /// <summary>The index of the brace closing the group opened at start.</summary>
        private static int GroupEnd(string rtf, int start)
        {
            int depth = 0;
            for (int i = start; i < rtf.Length; i++)
            {
                if (rtf[i] == '\\')
                    i++;
                else if (rtf[i] == '{')
                    depth++;
                else if (rtf[i] == '}' && --depth == 0)
                    return i;
            }
            return rtf.Length - 1;
        }

        private static string Escape(string text)
        {
            var rtf = new StringBuilder();
            foreach (char c in text ?? "")
                rtf.Append(c == '\\' || c == '{' || c == '}' ? "\\" + c : c == '\t' ? "\\tab " : c == '\n' ? "\\line "
                    : c > 127 ? "\\u" + (short)c + "?" : c.ToString());
            return rtf.ToString();
        }

        private static string WriteRtf(IEnumerable<string> paragraphs)
        {
            return RtfHeader + string.Concat(paragraphs.Select(p => Escape(p) + "\\par\r\n")) + "}";
        }

        /// <summary>The text of the paragraphs of an RTF document: destinations (fonts, colours, field codes...) are skipped.</summary>
        private static List<string> ReadParagraphs(string rtf)
        {
            var paragraphs = new List<string>();
            var text = new StringBuilder();
            var skipped = new Stack<bool>();
            bool skipping = false, groupStart = false;
            int unicodeSkip = 1, toSkip = 0;
            for (int i = 0; i < rtf.Length; i++)
            {
                char c = rtf[i];
                bool first = groupStart;
                groupStart = c == '{';
                string emit = c.ToString();
                if (c == '{')
                {
                    skipped.Push(skipping);
                    continue;
                }
                if (c == '}')
                {
                    skipping = skipped.Count > 0 && skipped.Pop();
                    continue;
                }
                if (c == '\r' || c == '\n')
                    continue;
                if (c == '\\' && i + 1 < rtf.Length)
                {
                    char next = rtf[++i];
                    if (next == '\'' && i + 2 < rtf.Length)
                    {
                        emit = Ansi.GetString(new[] { Convert.ToByte(rtf.Substring(i + 1, 2), 16) });
                        i += 2;
                    }
                    else if (next == '*')
                    {
                        skipping |= first;
                        continue;
                    }
                    else if (!char.IsLetter(next))
                        emit = next == '~' ? "\u00A0" : next == '_' ? "-" : next == '-' ? "" : next.ToString();
                    else
                    {
                        int wordStart = i;
                        while (i < rtf.Length && char.IsLetter(rtf[i]))
                            i++;
                        string word = rtf.Substring(wordStart, i - wordStart);
                        int paramStart = i;
                        while (i < rtf.Length && (char.IsDigit(rtf[i]) || (i == paramStart && rtf[i] == '-')))
                            i++;
                        int param;
                        bool hasParam = int.TryParse(rtf.Substring(paramStart, i - paramStart), out param);
                        if (i >= rtf.Length || rtf[i] != ' ')
                            i--;
                        if (first && Destinations.Contains(word))
                            skipping = true;
                        if (word == "uc")
                            unicodeSkip = hasParam ? param : 1;
                        if (skipping)
                            continue;
                        // A control word in the stand-in text of a \u character counts as one character.
                        if (toSkip > 0)
                        {
                            toSkip--;
                            continue;
                        }
                        if (word == "par" || word == "row")
                        {
                            paragraphs.Add(text.ToString());
                            text.Clear();
                        }
                        else if (word == "u")
                        {
                            text.Append((char)(ushort)(short)param);
                            toSkip = unicodeSkip;
                        }
                        if (word != "tab" && word != "cell" && word != "line")
                            continue;
                        emit = word == "line" ? "\n" : "\t";
                    }
                }
                if (skipping)
                    continue;
                if (toSkip > 0)
                    toSkip--;
                else
                    text.Append(emit);
            }
            if (text.Length > 0)
                paragraphs.Add(text.ToString());
            return paragraphs;
        }

        /// <summary>An OpenXml document as RTF: its paragraphs' text, tabs and line breaks, fields as RTF fields.</summary>
        private static string ReadOpenXml(Stream stream)
        {
            var rtf = new StringBuilder(RtfHeader);
            using (var document = Ox.Packaging.WordprocessingDocument.Open(stream, false))
            {
                foreach (var paragraph in document.MainDocumentPart.Document.Body.Descendants<W.Paragraph>())
                {
                    string instruction = null;
                    bool result = false;
                    var shown = new StringBuilder();
                    foreach (var element in paragraph.Descendants())
                    {
                        var fieldChar = element as W.FieldChar;
                        var type = fieldChar?.FieldCharType?.Value;
                        if (type == W.FieldCharValues.Begin)
                            instruction = "";
                        else if (type == W.FieldCharValues.Separate)
                            result = true;
                        else if (type == W.FieldCharValues.End && instruction != null)
                        {
                            rtf.Append(Field(instruction, shown.ToString()));
                            instruction = null;
                            result = false;
                            shown.Clear();
                        }
                        else if (element is W.FieldCode code && instruction != null && !result)
                            instruction += code.Text;
                        else if (element is W.SimpleField simple && instruction == null)
                            rtf.Append(Field(simple.Instruction?.Value, simple.InnerText));
                        else if (element.Ancestors<W.SimpleField>().Any() || (instruction != null && !result))
                            continue;
                        else if (element is W.Text || element is W.TabChar || element is W.Break)
                        {
                            string text = element is W.Text ? element.InnerText : element is W.TabChar ? "\t" : "\n";
                            if (instruction != null)
                                shown.Append(text);
                            else
                                rtf.Append(Escape(text));
                        }
                    }
                    rtf.Append("\\par\r\n");
                }
            }
            return rtf.Append("}").ToString();
        }

        private static string Field(string instruction, string shown)
        {
            return "{\\field{\\*\\fldinst " + Escape(instruction) + "}{\\fldrslt " + Escape(shown) + "}}";
        }

        private static void WriteOpenXml(Stream stream, List<string> paragraphs)
        {
            using (var document = Ox.Packaging.WordprocessingDocument.Create(stream, Ox.WordprocessingDocumentType.Document))
            {
                var body = new W.Body();
                foreach (string paragraph in paragraphs.Count == 0 ? new List<string> { "" } : paragraphs)
                {
                    var run = new W.Run();
                    foreach (string piece in Regex.Split(paragraph, "([\t\n])").Where(p => p.Length > 0))
                        run.Append(piece == "\t" ? new W.TabChar() : piece == "\n" ? (Ox.OpenXmlElement)new W.Break()
                            : new W.Text(piece) { Space = Ox.SpaceProcessingModeValues.Preserve });
                    body.Append(new W.Paragraph(run));
                }
                document.AddMainDocumentPart().Document = new W.Document(body);
            }
        }
    }

    /// <summary>A document without a control, to create and save documents.</summary>
    public class RichEditDocumentServer : IDisposable
    {
        private readonly DocumentStore store = new DocumentStore();

        /// <summary>
        /// The raiseDocumentClosing argument is ignored in this stub; DevExpress raises
        /// DocumentClosing when it is true.
        /// </summary>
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
        private readonly DevExpress.Xpf.RichEdit.RichEditControl box;

        internal Document(DevExpress.Xpf.RichEdit.RichEditControl box)
        {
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
            get { return new TextRange(((RichTextBox)box).Document.ContentStart, ((RichTextBox)box).Document.ContentEnd).Text; }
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

        /// <summary>
        /// Only BackColor is applied here; no other character formatting reaches the text.
        /// </summary>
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
            box.SaveDocument(fileName, format);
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

        /// <summary>
        /// This stub always writes OpenXml and does nothing when there is no current file name.
        /// DevExpress saves in the document's own format and asks for a file name when none is set.
        /// </summary>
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
        private bool viewMergedData;

        internal event EventHandler ViewMergedDataChanged;

        /// <summary>On, the document's merge fields are replaced by the values of the first record of DataSource.</summary>
        public bool ViewMergedData
        {
            get { return viewMergedData; }
            set
            {
                if (viewMergedData == value)
                    return;
                viewMergedData = value;
                ViewMergedDataChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>The records merged into the document's fields.</summary>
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
    /// A WPF RichTextBox that loads and saves whole documents (see DocumentStore; it shows the store's RTF and hands
    /// it back its own before saving), fills the merge fields of a document still as loaded while ViewMergedData is
    /// on, marks itself Modified when its content changes, and reports load failures through InvalidFormatException.
    /// </summary>
    public class RichEditControl : RichTextBox, IRichEditControl
    {
        private readonly DocumentStore store;
        private bool modified;
        private bool loading;

        private readonly System.Collections.Generic.Dictionary<Type, object> services = new System.Collections.Generic.Dictionary<Type, object>();

        public RichEditControl()
        {
            store = new DocumentStore();
            Document = new DevExpress.XtraRichEdit.API.Native.Document(this);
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
            // The switch is ignored once the document is Modified. Merging rewrites the store's
            // RTF in place, so turning ViewMergedData off again does not bring the fields back,
            // unlike DevExpress, which toggles between field codes and results.
            Options.MailMerge.ViewMergedDataChanged += (s, e) =>
            {
                if (!Modified)
                    Show();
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
            // Only Ctrl+digit and Ctrl+S reach the keyboard handler service. Every other key is
            // left to the WPF RichTextBox.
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

        /// <summary>Puts the content of a plain-text, RTF or OpenXml document at the caret.</summary>
        public void InsertDocument(Stream stream, DocumentFormat format)
        {
            if (!DocumentStore.IsText(format) && format != DocumentFormat.OpenXml)
                throw new NotSupportedException("Inserting " + format + " needs a document engine.");
            var inserted = new DocumentStore();
            inserted.Load(stream, format);
            new TextRange(CaretPosition, CaretPosition).Load(new MemoryStream(DocumentStore.RtfBytes.GetBytes(inserted.Rtf)), DataFormats.Rtf);
        }

        /// <summary>
        /// DevExpress exports the document to PDF; this stub always throws.
        /// </summary>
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
        /// <summary>
        /// CustomizeMergeFields and UnhandledException are declared but never raised in this stub.
        /// </summary>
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
            using (var rtf = new MemoryStream())
            {
                new TextRange(base.Document.ContentStart, base.Document.ContentEnd).Save(rtf, DataFormats.Rtf);
                store.Rtf = DocumentStore.RtfBytes.GetString(rtf.ToArray());
            }
            store.Save(fileName, format);
        }

        /// <summary>Shows the store's document, its merge fields filled while ViewMergedData is on.</summary>
        private void Show()
        {
            bool wasLoading = loading;
            loading = true;
            try
            {
                if (Options.MailMerge.ViewMergedData)
                    store.Merge(Options.MailMerge.DataSource);
                base.Document.Blocks.Clear();
                if (store.Rtf.Length > 0)
                    new TextRange(base.Document.ContentStart, base.Document.ContentEnd).Load(new MemoryStream(DocumentStore.RtfBytes.GetBytes(store.Rtf)), DataFormats.Rtf);
            }
            finally
            {
                loading = wasLoading;
            }
        }

        private bool Load(Stream stream, DocumentFormat format)
        {
            loading = true;
            try
            {
                store.Load(stream, format);
                Show();
                Modified = false;
                return true;
            }
            catch (Exception ex) when (ex is ArgumentException || ex is IOException || ex is FormatException || ex is NotSupportedException)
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
            // Any id other than FileSave yields the merged-data toggle here; DevExpress creates
            // the command that matches each id.
            if (id == RichEditCommandId.FileSave)
                return new SaveDocumentCommand(control);
            return new ToggleViewMergedDataCommand(control);
        }
    }
}

namespace DevExpress.Xpf.RichEdit.UI
{
    /// <summary>
    /// These ribbon items add nothing to BarItem and BarSubItem, so they show none of the
    /// galleries, lists or colour pickers of the DevExpress items.
    /// </summary>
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
