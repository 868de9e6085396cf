namespace Zendeza.Controls.Printing.Resources {
    /// <summary>
    ///   Чтението на ресурси с една силна типизирана зависимост.
    /// </summary>
    // Този клас е генериран автоматично от класа StronglyTypedResourceBuilder
    // чрез инструмент като ResGen или Visual Studio.
    // За да добавите или премахнете член, редактирайте .ResX файла, след което
    // пуснете отново ResGen с параметъра /str, или запишете отново своя VS проект.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ControlsPrintingResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ControlsPrintingResource() {
        }
        
        /// <summary>
        ///   Връща кеширания ResourceManager екземпляр използван от този клас.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Zendeza.Controls.Printing.Resources.ControlsPrintingResource", typeof(ControlsPrintingResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Презаписва свойството CurrentUICulture на текущата нишка за цялостно
        ///   текущо търсене на ресурси чрез използване на този силно типизиран клас.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string StrBottom {
            get {
                return ResourceManager.GetString("StrBottom", resourceCulture);
            }
        }
        
        public static string StrDeviceHeader {
            get {
                return ResourceManager.GetString("StrDeviceHeader", resourceCulture);
            }
        }
        
        public static string StrDevicePrinter {
            get {
                return ResourceManager.GetString("StrDevicePrinter", resourceCulture);
            }
        }
        
        public static string StrFromMontage {
            get {
                return ResourceManager.GetString("StrFromMontage", resourceCulture);
            }
        }
        
        public static string StrGridHeader {
            get {
                return ResourceManager.GetString("StrGridHeader", resourceCulture);
            }
        }
        
        public static string StrGridStyle {
            get {
                return ResourceManager.GetString("StrGridStyle", resourceCulture);
            }
        }
        
        public static string StrHeadingFirstPageOnly {
            get {
                return ResourceManager.GetString("StrHeadingFirstPageOnly", resourceCulture);
            }
        }
        
        public static string StrHeadingHeader {
            get {
                return ResourceManager.GetString("StrHeadingHeader", resourceCulture);
            }
        }
        
        public static string StrHeadingSize {
            get {
                return ResourceManager.GetString("StrHeadingSize", resourceCulture);
            }
        }
        
        public static string StrLeft {
            get {
                return ResourceManager.GetString("StrLeft", resourceCulture);
            }
        }
        
        public static string StrMarginsHeader {
            get {
                return ResourceManager.GetString("StrMarginsHeader", resourceCulture);
            }
        }
        
        public static string StrPageHeader {
            get {
                return ResourceManager.GetString("StrPageHeader", resourceCulture);
            }
        }
        
        public static string StrPageMarginUnitsCentimeter {
            get {
                return ResourceManager.GetString("StrPageMarginUnitsCentimeter", resourceCulture);
            }
        }
        
        public static string StrPageMarginUnitsInch {
            get {
                return ResourceManager.GetString("StrPageMarginUnitsInch", resourceCulture);
            }
        }
        
        public static string StrPageMarginUnitsPixel {
            get {
                return ResourceManager.GetString("StrPageMarginUnitsPixel", resourceCulture);
            }
        }
        
        public static string StrPageSpeedHeader {
            get {
                return ResourceManager.GetString("StrPageSpeedHeader", resourceCulture);
            }
        }
        
        public static string StrPageSpeedOther {
            get {
                return ResourceManager.GetString("StrPageSpeedOther", resourceCulture);
            }
        }
        
        public static string StrPageSpeedUnit {
            get {
                return ResourceManager.GetString("StrPageSpeedUnit", resourceCulture);
            }
        }
        
        public static string StrPrinterSettings {
            get {
                return ResourceManager.GetString("StrPrinterSettings", resourceCulture);
            }
        }
        
        public static string StrPrintGridTypeMainOnly {
            get {
                return ResourceManager.GetString("StrPrintGridTypeMainOnly", resourceCulture);
            }
        }
        
        public static string StrPrintGridTypeMainWithSubGrid {
            get {
                return ResourceManager.GetString("StrPrintGridTypeMainWithSubGrid", resourceCulture);
            }
        }
        
        public static string StrPrintGridTypeNoGrid {
            get {
                return ResourceManager.GetString("StrPrintGridTypeNoGrid", resourceCulture);
            }
        }
        
        public static string StrPrintHeadingTypeLargeHeading {
            get {
                return ResourceManager.GetString("StrPrintHeadingTypeLargeHeading", resourceCulture);
            }
        }
        
        public static string StrPrintHeadingTypeNoHeading {
            get {
                return ResourceManager.GetString("StrPrintHeadingTypeNoHeading", resourceCulture);
            }
        }
        
        public static string StrPrintHeadingTypeSmallHeading {
            get {
                return ResourceManager.GetString("StrPrintHeadingTypeSmallHeading", resourceCulture);
            }
        }
        
        public static string StrReferenceGainHeader {
            get {
                return ResourceManager.GetString("StrReferenceGainHeader", resourceCulture);
            }
        }
        
        public static string StrRight {
            get {
                return ResourceManager.GetString("StrRight", resourceCulture);
            }
        }
        
        public static string StrSecond {
            get {
                return ResourceManager.GetString("StrSecond", resourceCulture);
            }
        }
        
        public static string StrSelectionsAfter {
            get {
                return ResourceManager.GetString("StrSelectionsAfter", resourceCulture);
            }
        }
        
        public static string StrSelectionsBefore {
            get {
                return ResourceManager.GetString("StrSelectionsBefore", resourceCulture);
            }
        }
        
        public static string StrSelectionsCurrentPage {
            get {
                return ResourceManager.GetString("StrSelectionsCurrentPage", resourceCulture);
            }
        }
        
        public static string StrSelectionsEntireTrace {
            get {
                return ResourceManager.GetString("StrSelectionsEntireTrace", resourceCulture);
            }
        }
        
        public static string StrSelectionsFromAnnotations {
            get {
                return ResourceManager.GetString("StrSelectionsFromAnnotations", resourceCulture);
            }
        }
        
        public static string StrSelectionsHeader {
            get {
                return ResourceManager.GetString("StrSelectionsHeader", resourceCulture);
            }
        }
        
        public static string StrSelectionsSeconds {
            get {
                return ResourceManager.GetString("StrSelectionsSeconds", resourceCulture);
            }
        }
        
        public static string StrShowPrintDialog {
            get {
                return ResourceManager.GetString("StrShowPrintDialog", resourceCulture);
            }
        }
        
        public static string StrTop {
            get {
                return ResourceManager.GetString("StrTop", resourceCulture);
            }
        }
        
        public static string StrTruncatePage {
            get {
                return ResourceManager.GetString("StrTruncatePage", resourceCulture);
            }
        }
    }
}
