// Stand-in for DevExpress.Xpf.Editors (not served): plain WPF editors carrying the members the project uses; they draw nothing of their own.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using DevExpress.XtraEditors.DXErrorProvider;

namespace DevExpress.Xpf.Editors
{
    public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);
    public delegate void EditValueChangingEventHandler(object sender, EditValueChangingEventArgs e);
    public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);
    public delegate void CustomDisplayTextEventHandler(object sender, CustomDisplayTextEventArgs e);

    public class EditValueChangedEventArgs : RoutedEventArgs
    {
        public EditValueChangedEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    public class EditValueChangingEventArgs : RoutedEventArgs
    {
        public EditValueChangingEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
        public bool IsCancel { get; set; }
    }

    public class ValidationEventArgs : RoutedEventArgs
    {
        public ValidationEventArgs(RoutedEvent routedEvent, object source, object value) : base(routedEvent, source)
        {
            Value = value;
            IsValid = true;
        }

        public object Value { get; private set; }
        public bool IsValid { get; set; }
        public object ErrorContent { get; set; }
        public ErrorType ErrorType { get; set; }
    }

    public class CustomDisplayTextEventArgs : RoutedEventArgs
    {
        public CustomDisplayTextEventArgs(object editValue, string displayText)
        {
            EditValue = editValue;
            DisplayText = displayText;
        }

        public object EditValue { get; private set; }
        public string DisplayText { get; set; }
    }

    public enum MaskType { None, Numeric }

    /// <summary>
    /// An editor holding an EditValue. Setting EditValue first raises EditValueChanging (which may cancel
    /// the change), then Validate (which may reject it), then EditValueChanged.
    /// </summary>
    public class BaseEdit : Control
    {
        public static readonly RoutedEvent EditValueChangedEvent = EventManager.RegisterRoutedEvent(
            "EditValueChanged", RoutingStrategy.Direct, typeof(EditValueChangedEventHandler), typeof(BaseEdit));
        public static readonly RoutedEvent EditValueChangingEvent = EventManager.RegisterRoutedEvent(
            "EditValueChanging", RoutingStrategy.Direct, typeof(EditValueChangingEventHandler), typeof(BaseEdit));
        public static readonly RoutedEvent ValidateEvent = EventManager.RegisterRoutedEvent(
            "Validate", RoutingStrategy.Direct, typeof(ValidationEventHandler), typeof(BaseEdit));
        public static readonly RoutedEvent EditorActivatedEvent = EventManager.RegisterRoutedEvent(
            "EditorActivated", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(BaseEdit));
        public static readonly RoutedEvent CustomDisplayTextEvent = EventManager.RegisterRoutedEvent(
            "CustomDisplayText", RoutingStrategy.Direct, typeof(CustomDisplayTextEventHandler), typeof(BaseEdit));

        public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register(
            "EditValue", typeof(object), typeof(BaseEdit),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnEditValueChanged, CoerceEditValue));

        public object EditValue
        {
            get { return GetValue(EditValueProperty); }
            set { SetValue(EditValueProperty, value); }
        }

        public event EditValueChangedEventHandler EditValueChanged
        {
            add { AddHandler(EditValueChangedEvent, value); }
            remove { RemoveHandler(EditValueChangedEvent, value); }
        }

        public event EditValueChangingEventHandler EditValueChanging
        {
            add { AddHandler(EditValueChangingEvent, value); }
            remove { RemoveHandler(EditValueChangingEvent, value); }
        }

        public event ValidationEventHandler Validate
        {
            add { AddHandler(ValidateEvent, value); }
            remove { RemoveHandler(ValidateEvent, value); }
        }

        public event RoutedEventHandler EditorActivated
        {
            add { AddHandler(EditorActivatedEvent, value); }
            remove { RemoveHandler(EditorActivatedEvent, value); }
        }

        public event CustomDisplayTextEventHandler CustomDisplayText
        {
            add { AddHandler(CustomDisplayTextEvent, value); }
            remove { RemoveHandler(CustomDisplayTextEvent, value); }
        }

        public virtual void SelectAll()
        {
        }

        private static object CoerceEditValue(DependencyObject d, object baseValue)
        {
            var edit = (BaseEdit)d;
            object current = edit.GetValue(EditValueProperty);
            if (Equals(current, baseValue))
                return baseValue;
            var changing = new EditValueChangingEventArgs(current, baseValue) { RoutedEvent = EditValueChangingEvent };
            edit.RaiseEvent(changing);
            if (changing.IsCancel)
                return current;
            var validation = new ValidationEventArgs(ValidateEvent, edit, baseValue);
            edit.RaiseEvent(validation);
            return validation.IsValid ? baseValue : current;
        }

        private static void OnEditValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var edit = (BaseEdit)d;
            edit.OnEditValueChanged(e.OldValue, e.NewValue);
            edit.RaiseEvent(new EditValueChangedEventArgs(e.OldValue, e.NewValue) { RoutedEvent = EditValueChangedEvent });
        }

        protected virtual void OnEditValueChanged(object oldValue, object newValue)
        {
        }
    }

    public class TextEdit : BaseEdit
    {
        public static readonly DependencyProperty MaskTypeProperty = DependencyProperty.Register(
            "MaskType", typeof(MaskType), typeof(TextEdit), new PropertyMetadata(MaskType.None));

        public MaskType MaskType
        {
            get { return (MaskType)GetValue(MaskTypeProperty); }
            set { SetValue(MaskTypeProperty, value); }
        }

        public string Text
        {
            get { return EditValue == null ? string.Empty : Convert.ToString(EditValue); }
            set { EditValue = value; }
        }
    }

    public class PasswordBoxEdit : TextEdit
    {
    }

    public class CheckEdit : BaseEdit
    {
        public bool? IsChecked
        {
            get { return EditValue as bool?; }
            set { EditValue = value; }
        }
    }

    public class SpinEdit : TextEdit
    {
        public decimal Value
        {
            get { return EditValue == null ? 0m : Convert.ToDecimal(EditValue); }
            set { EditValue = value; }
        }
    }

    public abstract class BaseEditStyleSettings : DependencyObject
    {
    }

    /// <summary>Makes a ComboBoxEdit hold a list of checked items as its EditValue.</summary>
    public class CheckedComboBoxStyleSettings : BaseEditStyleSettings
    {
    }

    public class ProgressBarMarqueeStyleSettings : BaseEditStyleSettings
    {
    }

    /// <summary>
    /// A list editor. Its EditValue is the selected item, or — with CheckedComboBoxStyleSettings — a list
    /// of the checked items. SelectedItem, SelectedIndex and SelectedItems follow the EditValue.
    /// </summary>
    public class ComboBoxEdit : TextEdit
    {
        public static readonly RoutedEvent SelectedIndexChangedEvent = EventManager.RegisterRoutedEvent(
            "SelectedIndexChanged", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(ComboBoxEdit));

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(object), typeof(ComboBoxEdit), new PropertyMetadata(null));
        public static readonly DependencyProperty DisplayMemberProperty = DependencyProperty.Register(
            "DisplayMember", typeof(string), typeof(ComboBoxEdit), new PropertyMetadata(null));
        public static readonly DependencyProperty IsTextEditableProperty = DependencyProperty.Register(
            "IsTextEditable", typeof(bool), typeof(ComboBoxEdit), new PropertyMetadata(true));
        public static readonly DependencyProperty SeparatorStringProperty = DependencyProperty.Register(
            "SeparatorString", typeof(string), typeof(ComboBoxEdit), new PropertyMetadata("; "));
        public static readonly DependencyProperty StyleSettingsProperty = DependencyProperty.Register(
            "StyleSettings", typeof(BaseEditStyleSettings), typeof(ComboBoxEdit), new PropertyMetadata(null));
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            "SelectedItem", typeof(object), typeof(ComboBoxEdit),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((ComboBoxEdit)d).OnSelectedItemChanged(e.NewValue)));

        private readonly ArrayList items = new ArrayList();
        private bool syncing;

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>Items given in markup, used when no ItemsSource is set.</summary>
        public IList Items { get { return items; } }

        public string DisplayMember
        {
            get { return (string)GetValue(DisplayMemberProperty); }
            set { SetValue(DisplayMemberProperty, value); }
        }

        public bool IsTextEditable
        {
            get { return (bool)GetValue(IsTextEditableProperty); }
            set { SetValue(IsTextEditableProperty, value); }
        }

        public string SeparatorString
        {
            get { return (string)GetValue(SeparatorStringProperty); }
            set { SetValue(SeparatorStringProperty, value); }
        }

        public BaseEditStyleSettings StyleSettings
        {
            get { return (BaseEditStyleSettings)GetValue(StyleSettingsProperty); }
            set { SetValue(StyleSettingsProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public int SelectedIndex
        {
            get { return IndexOf(SelectedItem); }
            set { SelectedItem = value >= 0 && value < Source.Count ? Source[value] : null; }
        }

        /// <summary>The checked items (checked style) or the selected item.</summary>
        public IList SelectedItems
        {
            get
            {
                if (EditValue is IList list && !(EditValue is string))
                    return list;
                return SelectedItem == null ? new ArrayList() : new ArrayList { SelectedItem };
            }
        }

        public event RoutedEventHandler SelectedIndexChanged
        {
            add { AddHandler(SelectedIndexChangedEvent, value); }
            remove { RemoveHandler(SelectedIndexChangedEvent, value); }
        }

        private IList Source
        {
            get
            {
                if (ItemsSource is IList list)
                    return list;
                if (ItemsSource is IEnumerable enumerable)
                    return new ArrayList(new System.Collections.Generic.List<object>(System.Linq.Enumerable.Cast<object>(enumerable)));
                return items;
            }
        }

        private int IndexOf(object item)
        {
            return item == null ? -1 : Source.IndexOf(item);
        }

        private void OnSelectedItemChanged(object item)
        {
            if (syncing)
                return;
            syncing = true;
            try
            {
                if (!(StyleSettings is CheckedComboBoxStyleSettings))
                    EditValue = item;
            }
            finally
            {
                syncing = false;
            }
            RaiseEvent(new RoutedEventArgs(SelectedIndexChangedEvent, this));
        }

        protected override void OnEditValueChanged(object oldValue, object newValue)
        {
            if (syncing || StyleSettings is CheckedComboBoxStyleSettings)
                return;
            syncing = true;
            try
            {
                object previous = SelectedItem;
                SelectedItem = newValue;
                if (!Equals(previous, newValue))
                    RaiseEvent(new RoutedEventArgs(SelectedIndexChangedEvent, this));
            }
            finally
            {
                syncing = false;
            }
        }
    }

    public class ProgressBarEdit : BaseEdit
    {
        public static readonly DependencyProperty StyleSettingsProperty = DependencyProperty.Register(
            "StyleSettings", typeof(BaseEditStyleSettings), typeof(ProgressBarEdit), new PropertyMetadata(null));

        public BaseEditStyleSettings StyleSettings
        {
            get { return (BaseEditStyleSettings)GetValue(StyleSettingsProperty); }
            set { SetValue(StyleSettingsProperty, value); }
        }

        /// <summary>True while the marquee style is set.</summary>
        public bool IsIndeterminate { get { return StyleSettings is ProgressBarMarqueeStyleSettings; } }
    }
}

namespace DevExpress.Xpf.Editors.Settings
{
    using DevExpress.Xpf.Editors;

    /// <summary>What a bar edit item's editor is to be; kept as plain values.</summary>
    public abstract class BaseEditSettings : DependencyObject
    {
    }

    public class TextEditSettings : BaseEditSettings
    {
        public MaskType MaskType { get; set; }
        public string Mask { get; set; }
        public int MaxLength { get; set; }
    }

    public class ComboBoxEditSettings : TextEditSettings
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(object), typeof(ComboBoxEditSettings), new PropertyMetadata(null));
        public static readonly DependencyProperty DisplayMemberProperty = DependencyProperty.Register(
            "DisplayMember", typeof(string), typeof(ComboBoxEditSettings), new PropertyMetadata(null));
        public static readonly DependencyProperty IsTextEditableProperty = DependencyProperty.Register(
            "IsTextEditable", typeof(bool), typeof(ComboBoxEditSettings), new PropertyMetadata(true));

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public string DisplayMember
        {
            get { return (string)GetValue(DisplayMemberProperty); }
            set { SetValue(DisplayMemberProperty, value); }
        }

        public bool IsTextEditable
        {
            get { return (bool)GetValue(IsTextEditableProperty); }
            set { SetValue(IsTextEditableProperty, value); }
        }
    }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    public enum ErrorType { None, Information, Warning, Critical }
}
