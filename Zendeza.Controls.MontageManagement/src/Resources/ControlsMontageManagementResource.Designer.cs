namespace Zendeza.Controls.MontageManagement.Resources {
    using System;
    
    
    /// <summary>
    ///   Classe di risorse fortemente tipizzate per la ricerca di stringhe localizzate e così via.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder.
    // tramite uno strumento quale ResGen o Visual Studio.
    // Per aggiungere o rimuovere un membro, modificare il file con estensione ResX ed eseguire nuovamente ResGen
    // con l'opzione /str oppure ricompilare il progetto VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ControlsMontageManagementResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ControlsMontageManagementResource() {
        }
        
        /// <summary>
        ///   Restituisce la cache di ResourceManager restituita dalla classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Zendeza.Controls.MontageManagement.Resources.ControlsMontageManagementRes" +
                            "ource", typeof(ControlsMontageManagementResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Esegue l'override della proprietà CurrentUICulture del thread corrente per tutte le
        ///   ricerche di risorse eseguite tramite questa classe di risorse fortemente tipizzata.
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
        
        /// <summary>
        ///   Cerca una stringa localizza simile a Auto detect Bipolar channels.
        /// </summary>
        public static string BarButtonAutoSetupBipolar {
            get {
                return ResourceManager.GetString("BarButtonAutoSetupBipolar", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Auto detect Monopolar channels.
        /// </summary>
        public static string BarButtonAutoSetupMonopolar {
            get {
                return ResourceManager.GetString("BarButtonAutoSetupMonopolar", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Auto detect number of lines.
        /// </summary>
        public static string BarButtonAutoSetupNumberOfLines {
            get {
                return ResourceManager.GetString("BarButtonAutoSetupNumberOfLines", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Close.
        /// </summary>
        public static string BarButtonClose {
            get {
                return ResourceManager.GetString("BarButtonClose", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Export Montage.
        /// </summary>
        public static string BarButtonExportMontage {
            get {
                return ResourceManager.GetString("BarButtonExportMontage", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Import Montage.
        /// </summary>
        public static string BarButtonImportMontage {
            get {
                return ResourceManager.GetString("BarButtonImportMontage", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Active Montages Only.
        /// </summary>
        public static string BarButtonMontageArchive {
            get {
                return ResourceManager.GetString("BarButtonMontageArchive", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a New.
        /// </summary>
        public static string BarButtonMontageCreateNew {
            get {
                return ResourceManager.GetString("BarButtonMontageCreateNew", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Delete.
        /// </summary>
        public static string BarButtonMontageDelete {
            get {
                return ResourceManager.GetString("BarButtonMontageDelete", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Duplicate.
        /// </summary>
        public static string BarButtonMontageDuplicate {
            get {
                return ResourceManager.GetString("BarButtonMontageDuplicate", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a New Montage Group.
        /// </summary>
        public static string BarButtonMontageGroupAdd {
            get {
                return ResourceManager.GetString("BarButtonMontageGroupAdd", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Edit Montage Group.
        /// </summary>
        public static string BarButtonMontageGroupEditName {
            get {
                return ResourceManager.GetString("BarButtonMontageGroupEditName", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Move Down.
        /// </summary>
        public static string BarButtonMontageGroupMoveDown {
            get {
                return ResourceManager.GetString("BarButtonMontageGroupMoveDown", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Move Up.
        /// </summary>
        public static string BarButtonMontageGroupMoveUp {
            get {
                return ResourceManager.GetString("BarButtonMontageGroupMoveUp", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Add Line.
        /// </summary>
        public static string BarButtonMontageLineAdd {
            get {
                return ResourceManager.GetString("BarButtonMontageLineAdd", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Copy Lines.
        /// </summary>
        public static string BarButtonMontageLineCopy {
            get {
                return ResourceManager.GetString("BarButtonMontageLineCopy", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Cut Lines.
        /// </summary>
        public static string BarButtonMontageLineCut {
            get {
                return ResourceManager.GetString("BarButtonMontageLineCut", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Delete Lines.
        /// </summary>
        public static string BarButtonMontageLineDelete {
            get {
                return ResourceManager.GetString("BarButtonMontageLineDelete", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Paste Lines.
        /// </summary>
        public static string BarButtonMontageLinePaste {
            get {
                return ResourceManager.GetString("BarButtonMontageLinePaste", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Select All Lines.
        /// </summary>
        public static string BarButtonMontageLineSelectAll {
            get {
                return ResourceManager.GetString("BarButtonMontageLineSelectAll", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Redo.
        /// </summary>
        public static string BarButtonRedo {
            get {
                return ResourceManager.GetString("BarButtonRedo", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Save.
        /// </summary>
        public static string BarButtonSave {
            get {
                return ResourceManager.GetString("BarButtonSave", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Undo.
        /// </summary>
        public static string BarButtonUndo {
            get {
                return ResourceManager.GetString("BarButtonUndo", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Starting Electrode.
        /// </summary>
        public static string BarEditStartingElectrode {
            get {
                return ResourceManager.GetString("BarEditStartingElectrode", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Change size of 
        ///the channel appearance in this window.
        /// </summary>
        public static string BarTooltipButtonLargeSmall {
            get {
                return ResourceManager.GetString("BarTooltipButtonLargeSmall", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a N°.
        /// </summary>
        public static string GridColumnHeaderReference {
            get {
                return ResourceManager.GetString("GridColumnHeaderReference", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Derivation.
        /// </summary>
        public static string GridMontageLinesBandHeaderDerivation {
            get {
                return ResourceManager.GetString("GridMontageLinesBandHeaderDerivation", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Filter.
        /// </summary>
        public static string GridMontageLinesBandHeaderFilter {
            get {
                return ResourceManager.GetString("GridMontageLinesBandHeaderFilter", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Gain.
        /// </summary>
        public static string GridMontageLinesBandHeaderGain {
            get {
                return ResourceManager.GetString("GridMontageLinesBandHeaderGain", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Trace Properties.
        /// </summary>
        public static string GridMontageLinesBandHeaderTraceProperties {
            get {
                return ResourceManager.GetString("GridMontageLinesBandHeaderTraceProperties", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Clipping Type.
        /// </summary>
        public static string GridMontageLinesColumnHeaderClipping {
            get {
                return ResourceManager.GetString("GridMontageLinesColumnHeaderClipping", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Color.
        /// </summary>
        public static string GridMontageLinesColumnHeaderColor {
            get {
                return ResourceManager.GetString("GridMontageLinesColumnHeaderColor", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Comment.
        /// </summary>
        public static string GridMontageLinesColumnHeaderComment {
            get {
                return ResourceManager.GetString("GridMontageLinesColumnHeaderComment", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Filter Type.
        /// </summary>
        public static string GridMontageLinesColumnHeaderFilterType {
            get {
                return ResourceManager.GetString("GridMontageLinesColumnHeaderFilterType", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Gain.
        /// </summary>
        public static string GridMontageLinesColumnHeaderGain {
            get {
                return ResourceManager.GetString("GridMontageLinesColumnHeaderGain", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a High Pass.
        /// </summary>
        public static string GridMontageLinesColumnHeaderHighPass {
            get {
                return ResourceManager.GetString("GridMontageLinesColumnHeaderHighPass", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Label Inverting.
        /// </summary>
        public static string GridMontageLinesColumnHeaderLabelInverting {
            get {
                return ResourceManager.GetString("GridMontageLinesColumnHeaderLabelInverting", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Label N.I..
        /// </summary>
        public static string GridMontageLinesColumnHeaderLabelNotInverting {
            get {
                return ResourceManager.GetString("GridMontageLinesColumnHeaderLabelNotInverting", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Line Type.
        /// </summary>
        public static string GridMontageLinesColumnHeaderLineType {
            get {
                return ResourceManager.GetString("GridMontageLinesColumnHeaderLineType", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Use homogeneous value gain.
        /// </summary>
        public static string GridMontageLinesColumnHeaderLinkedToMasterGain {
            get {
                return ResourceManager.GetString("GridMontageLinesColumnHeaderLinkedToMasterGain", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Use homogeneous value H.P..
        /// </summary>
        public static string GridMontageLinesColumnHeaderLinkedToMasterHighPass {
            get {
                return ResourceManager.GetString("GridMontageLinesColumnHeaderLinkedToMasterHighPass", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Use homogeneous value L.P..
        /// </summary>
        public static string GridMontageLinesColumnHeaderLinkedToMasterLowPass {
            get {
                return ResourceManager.GetString("GridMontageLinesColumnHeaderLinkedToMasterLowPass", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Use homogeneous value notch.
        /// </summary>
        public static string GridMontageLinesColumnHeaderLinkedToMasterNotch {
            get {
                return ResourceManager.GetString("GridMontageLinesColumnHeaderLinkedToMasterNotch", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Low Pass.
        /// </summary>
        public static string GridMontageLinesColumnHeaderLowPass {
            get {
                return ResourceManager.GetString("GridMontageLinesColumnHeaderLowPass", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Locked.
        /// </summary>
        public static string GridMontagesColHeaderLocked {
            get {
                return ResourceManager.GetString("GridMontagesColHeaderLocked", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Type.
        /// </summary>
        public static string GridMontagesColHeaderMontageType {
            get {
                return ResourceManager.GetString("GridMontagesColHeaderMontageType", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Montage.
        /// </summary>
        public static string GridMontagesColHeaderName {
            get {
                return ResourceManager.GetString("GridMontagesColHeaderName", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Show EEG amplifier signals.
        /// </summary>
        public static string InputChannelSelectorCheckShowAllInputs {
            get {
                return ResourceManager.GetString("InputChannelSelectorCheckShowAllInputs", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Reference.
        /// </summary>
        public static string InputChannelSelectorStrReference {
            get {
                return ResourceManager.GetString("InputChannelSelectorStrReference", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a D.C..
        /// </summary>
        public static string InputChannelSelectorTabDC {
            get {
                return ResourceManager.GetString("InputChannelSelectorTabDC", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a EEG.
        /// </summary>
        public static string InputChannelSelectorTabEeg {
            get {
                return ResourceManager.GetString("InputChannelSelectorTabEeg", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Marker.
        /// </summary>
        public static string InputChannelSelectorTabMarker {
            get {
                return ResourceManager.GetString("InputChannelSelectorTabMarker", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a P.O.S..
        /// </summary>
        public static string InputChannelSelectorTabOxymeter {
            get {
                return ResourceManager.GetString("InputChannelSelectorTabOxymeter", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Polygraphic.
        /// </summary>
        public static string InputChannelSelectorTabPolygraphic {
            get {
                return ResourceManager.GetString("InputChannelSelectorTabPolygraphic", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Map positions are not defined for this montage.
        /// </summary>
        public static string MontageViewStrMapPositionsUndefined {
            get {
                return ResourceManager.GetString("MontageViewStrMapPositionsUndefined", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Linked to master gain.
        /// </summary>
        public static string PopupCheckLinkedToMasterGain {
            get {
                return ResourceManager.GetString("PopupCheckLinkedToMasterGain", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Linked to master high pass.
        /// </summary>
        public static string PopupCheckLinkedToMasterHighPass {
            get {
                return ResourceManager.GetString("PopupCheckLinkedToMasterHighPass", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Linked to master low pass.
        /// </summary>
        public static string PopupCheckLinkedToMasterLowPass {
            get {
                return ResourceManager.GetString("PopupCheckLinkedToMasterLowPass", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Linked to master notch.
        /// </summary>
        public static string PopupCheckLinkedToMasterNotch {
            get {
                return ResourceManager.GetString("PopupCheckLinkedToMasterNotch", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Type.
        /// </summary>
        public static string PopupComboClippingType {
            get {
                return ResourceManager.GetString("PopupComboClippingType", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Type.
        /// </summary>
        public static string PopupComboFilterType {
            get {
                return ResourceManager.GetString("PopupComboFilterType", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Gain.
        /// </summary>
        public static string PopupComboGain {
            get {
                return ResourceManager.GetString("PopupComboGain", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a High Pass.
        /// </summary>
        public static string PopupComboHighPass {
            get {
                return ResourceManager.GetString("PopupComboHighPass", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Label Inverting.
        /// </summary>
        public static string PopupComboLabelInverting {
            get {
                return ResourceManager.GetString("PopupComboLabelInverting", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Label N.I..
        /// </summary>
        public static string PopupComboLabelNotInverting {
            get {
                return ResourceManager.GetString("PopupComboLabelNotInverting", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Line Type.
        /// </summary>
        public static string PopupComboLineType {
            get {
                return ResourceManager.GetString("PopupComboLineType", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Low Pass.
        /// </summary>
        public static string PopupComboLowPass {
            get {
                return ResourceManager.GetString("PopupComboLowPass", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Derivation Comment.
        /// </summary>
        public static string PopupDerivationComment {
            get {
                return ResourceManager.GetString("PopupDerivationComment", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Trace Color.
        /// </summary>
        public static string PopupTraceColor {
            get {
                return ResourceManager.GetString("PopupTraceColor", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Groups.
        /// </summary>
        public static string RibbonPageGroupGroups {
            get {
                return ResourceManager.GetString("RibbonPageGroupGroups", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Lines.
        /// </summary>
        public static string RibbonPageGroupLines {
            get {
                return ResourceManager.GetString("RibbonPageGroupLines", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Montages.
        /// </summary>
        public static string RibbonPageGroupMontages {
            get {
                return ResourceManager.GetString("RibbonPageGroupMontages", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Tools.
        /// </summary>
        public static string RibbonPageGroupTools {
            get {
                return ResourceManager.GetString("RibbonPageGroupTools", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Base time.
        /// </summary>
        public static string StrBaseTime {
            get {
                return ResourceManager.GetString("StrBaseTime", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Auto.
        /// </summary>
        public static string StrClippingTypeAuto {
            get {
                return ResourceManager.GetString("StrClippingTypeAuto", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a None.
        /// </summary>
        public static string StrClippingTypeNone {
            get {
                return ResourceManager.GetString("StrClippingTypeNone", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Cancel.
        /// </summary>
        public static string StrCommandCancel {
            get {
                return ResourceManager.GetString("StrCommandCancel", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Ok.
        /// </summary>
        public static string StrCommandOk {
            get {
                return ResourceManager.GetString("StrCommandOk", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Lock.
        /// </summary>
        public static string StrDialogLockTitle {
            get {
                return ResourceManager.GetString("StrDialogLockTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Unlock.
        /// </summary>
        public static string StrDialogUnlockTitle {
            get {
                return ResourceManager.GetString("StrDialogUnlockTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a General properties.
        /// </summary>
        public static string StrGeneralProperties {
            get {
                return ResourceManager.GetString("StrGeneralProperties", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Bars.
        /// </summary>
        public static string StrGraphicLineTypeLines {
            get {
                return ResourceManager.GetString("StrGraphicLineTypeLines", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Bars and Numbers.
        /// </summary>
        public static string StrGraphicLineTypeLinesAndNumbers {
            get {
                return ResourceManager.GetString("StrGraphicLineTypeLinesAndNumbers", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Numbers.
        /// </summary>
        public static string StrGraphicLineTypeNumbers {
            get {
                return ResourceManager.GetString("StrGraphicLineTypeNumbers", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Group.
        /// </summary>
        public static string StrGroup {
            get {
                return ResourceManager.GetString("StrGroup", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Master gain.
        /// </summary>
        public static string StrMasterGain {
            get {
                return ResourceManager.GetString("StrMasterGain", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Master high pass.
        /// </summary>
        public static string StrMasterHighPass {
            get {
                return ResourceManager.GetString("StrMasterHighPass", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Master low pass.
        /// </summary>
        public static string StrMasterLowPass {
            get {
                return ResourceManager.GetString("StrMasterLowPass", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Master notch.
        /// </summary>
        public static string StrMasterNotch {
            get {
                return ResourceManager.GetString("StrMasterNotch", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Montage selected is not up to date. Do you want update it?.
        /// </summary>
        public static string StrMessageArchive {
            get {
                return ResourceManager.GetString("StrMessageArchive", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Montage Group Confirm.
        /// </summary>
        public static string StrMessageBoxArchiveTitle {
            get {
                return ResourceManager.GetString("StrMessageBoxArchiveTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Invalid password.
        /// </summary>
        public static string StrMessageInvalidPassword {
            get {
                return ResourceManager.GetString("StrMessageInvalidPassword", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Not all montage lines are visible on this layout. Do you want erase them?.
        /// </summary>
        public static string StrMessageMontageFull {
            get {
                return ResourceManager.GetString("StrMessageMontageFull", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Some lines in this montage have not been saved.
        ///Do you want to save now?.
        /// </summary>
        public static string StrMessageSaveChanges {
            get {
                return ResourceManager.GetString("StrMessageSaveChanges", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Montage Lines.
        /// </summary>
        public static string StrMontageLines {
            get {
                return ResourceManager.GetString("StrMontageLines", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a New Group Name.
        /// </summary>
        public static string StrNewGroup {
            get {
                return ResourceManager.GetString("StrNewGroup", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Number of Lines.
        /// </summary>
        public static string StrNumberOfLines {
            get {
                return ResourceManager.GetString("StrNumberOfLines", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Reference.
        /// </summary>
        public static string StrReference {
            get {
                return ResourceManager.GetString("StrReference", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a A1A2.
        /// </summary>
        public static string StrReferenceTypeA1A2 {
            get {
                return ResourceManager.GetString("StrReferenceTypeA1A2", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a AVG.
        /// </summary>
        public static string StrReferenceTypeAVG {
            get {
                return ResourceManager.GetString("StrReferenceTypeAVG", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a G2.
        /// </summary>
        public static string StrReferenceTypeG2 {
            get {
                return ResourceManager.GetString("StrReferenceTypeG2", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a SRC.
        /// </summary>
        public static string StrReferenceTypeSRC {
            get {
                return ResourceManager.GetString("StrReferenceTypeSRC", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Montage is locked by an operator;
        ///you cannot change it.
        ///
        ///
        ///Click to unlock.
        /// </summary>
        public static string StrTooltipMontageLocked {
            get {
                return ResourceManager.GetString("StrTooltipMontageLocked", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Select All.
        /// </summary>
        public static string WindowAvgSetupButtonSelectAll {
            get {
                return ResourceManager.GetString("WindowAvgSetupButtonSelectAll", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Select None.
        /// </summary>
        public static string WindowAvgSetupButtonSelectNone {
            get {
                return ResourceManager.GetString("WindowAvgSetupButtonSelectNone", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Average Setup.
        /// </summary>
        public static string WindowAvgSetupCaption {
            get {
                return ResourceManager.GetString("WindowAvgSetupCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a Channel.
        /// </summary>
        public static string WindowAvgSetupColumnHeaderElectrodeLabel {
            get {
                return ResourceManager.GetString("WindowAvgSetupColumnHeaderElectrodeLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizza simile a In Avg.
        /// </summary>
        public static string WindowAvgSetupColumnHeaderPresentInAvg {
            get {
                return ResourceManager.GetString("WindowAvgSetupColumnHeaderPresentInAvg", resourceCulture);
            }
        }
    }
}
