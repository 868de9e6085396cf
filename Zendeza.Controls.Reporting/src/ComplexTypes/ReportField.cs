namespace Zendeza.Controls.Reporting.ComplexTypes
{
    /// <summary>
    /// A merge field offered by the insert-fields window: its name and the text it stands for.
    /// </summary>
    public class ReportField
    {
        public string Name { get; set; }

        public string Content { get; set; }
    }
}
