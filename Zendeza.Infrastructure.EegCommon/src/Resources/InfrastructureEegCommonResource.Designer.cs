namespace Zendeza.Infrastructure.EegCommon.Resources
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class InfrastructureEegCommonResource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal InfrastructureEegCommonResource()
        {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Zendeza.Infrastructure.EegCommon.Resources.InfrastructureEegCommonResource", typeof(InfrastructureEegCommonResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to General.
        /// </summary>
        public static string StrCategoryGeneral
        {
            get
            {
                return ResourceManager.GetString("StrCategoryGeneral", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hfo.
        /// </summary>
        public static string StrCategoryHfo
        {
            get
            {
                return ResourceManager.GetString("StrCategoryHfo", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sleep.
        /// </summary>
        public static string StrCategorySleep
        {
            get
            {
                return ResourceManager.GetString("StrCategorySleep", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Special.
        /// </summary>
        public static string StrCategorySpecial
        {
            get
            {
                return ResourceManager.GetString("StrCategorySpecial", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to annotation.
        /// </summary>
        public static string StrDescriptionAnnotation
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionAnnotation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to arousal.
        /// </summary>
        public static string StrDescriptionArousal
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionArousal", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to central apnea.
        /// </summary>
        public static string StrDescriptionCentralApnea
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionCentralApnea", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to central hypopnea.
        /// </summary>
        public static string StrDescriptionCentralHypopnea
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionCentralHypopnea", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to C4D Resolved Spike detected.
        /// </summary>
        public static string StrDescriptionDetectionResolvedSpikeDetected
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionDetectionResolvedSpikeDetected", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to C4D Rhythmic Burst detected.
        /// </summary>
        public static string StrDescriptionDetectionRhythmicBurstDetected
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionDetectionRhythmicBurstDetected", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to C4D Seizure detected.
        /// </summary>
        public static string StrDescriptionDetectionSeizureDetected
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionDetectionSeizureDetected", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to C4D Spike Burst detected.
        /// </summary>
        public static string StrDescriptionDetectionSpikeBurstDetected
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionDetectionSpikeBurstDetected", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to C4D UnResolved Spike detected.
        /// </summary>
        public static string StrDescriptionDetectionUnresolvedSpikeDetected
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionDetectionUnresolvedSpikeDetected", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to eeg selection.
        /// </summary>
        public static string StrDescriptionEegSelection
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionEegSelection", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to flow limitation.
        /// </summary>
        public static string StrDescriptionFlowLimitation
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionFlowLimitation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to hfo fast ripple.
        /// </summary>
        public static string StrDescriptionHfoFastRipple
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionHfoFastRipple", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to hfo gamma.
        /// </summary>
        public static string StrDescriptionHfoGamma
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionHfoGamma", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to hfo ripple.
        /// </summary>
        public static string StrDescriptionHfoRipple
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionHfoRipple", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to hfo spike.
        /// </summary>
        public static string StrDescriptionHfoSpike
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionHfoSpike", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to hyperventilation.
        /// </summary>
        public static string StrDescriptionHyperventilation
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionHyperventilation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to light on.
        /// </summary>
        public static string StrDescriptionLightsOn
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionLightsOn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to light off.
        /// </summary>
        public static string StrDescriptionLightsOut
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionLightsOut", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to map selection.
        /// </summary>
        public static string StrDescriptionMapSelection
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionMapSelection", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to mixed apnea.
        /// </summary>
        public static string StrDescriptionMixedApnea
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionMixedApnea", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to mixed hypopnea.
        /// </summary>
        public static string StrDescriptionMixedHypopnea
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionMixedHypopnea", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to sleep stage N1.
        /// </summary>
        public static string StrDescriptionN1
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionN1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to sleep stage N2.
        /// </summary>
        public static string StrDescriptionN2
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionN2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to sleep stage N3.
        /// </summary>
        public static string StrDescriptionN3
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionN3", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to apnea not classified.
        /// </summary>
        public static string StrDescriptionNotClassifiedApnea
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionNotClassifiedApnea", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to hypopnea not classified.
        /// </summary>
        public static string StrDescriptionNotClassifiedHypopnea
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionNotClassifiedHypopnea", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to note.
        /// </summary>
        public static string StrDescriptionNote
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionNote", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to acoustic stimulus.
        /// </summary>
        public static string StrDescriptionObservationAcousticStimulus
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionObservationAcousticStimulus", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to artifact.
        /// </summary>
        public static string StrDescriptionObservationArtefact
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionObservationArtefact", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to attention.
        /// </summary>
        public static string StrDescriptionObservationAttention
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionObservationAttention", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to eyes closed.
        /// </summary>
        public static string StrDescriptionObservationEyesClosed
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionObservationEyesClosed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to eyes open.
        /// </summary>
        public static string StrDescriptionObservationEyesOpen
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionObservationEyesOpen", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to patient hyperventilates.
        /// </summary>
        public static string StrDescriptionObservationHyperventilation
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionObservationHyperventilation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to movement.
        /// </summary>
        public static string StrDescriptionObservationMovement
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionObservationMovement", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to painful stimulus.
        /// </summary>
        public static string StrDescriptionObservationPainStimulus
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionObservationPainStimulus", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to seizure.
        /// </summary>
        public static string StrDescriptionObservationSeizure
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionObservationSeizure", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to sleep.
        /// </summary>
        public static string StrDescriptionObservationSleep
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionObservationSleep", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to speaking.
        /// </summary>
        public static string StrDescriptionObservationSpeaking
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionObservationSpeaking", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to obstructive apnea.
        /// </summary>
        public static string StrDescriptionObstructiveApnea
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionObstructiveApnea", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to obstructive hypopnea.
        /// </summary>
        public static string StrDescriptionObstructiveHypopnea
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionObstructiveHypopnea", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to periodical breathing.
        /// </summary>
        public static string StrDescriptionPeriodicalBreathing
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionPeriodicalBreathing", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to photi selection.
        /// </summary>
        public static string StrDescriptionPhoticSelection
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionPhoticSelection", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to read.
        /// </summary>
        public static string StrDescriptionRead
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionRead", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to sleep stage REM.
        /// </summary>
        public static string StrDescriptionRem
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionRem", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to digital trigger.
        /// </summary>
        public static string StrDescriptionTrigger
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionTrigger", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to video selection.
        /// </summary>
        public static string StrDescriptionVideoSelection
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionVideoSelection", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to sleep stage wake.
        /// </summary>
        public static string StrDescriptionWake
        {
            get
            {
                return ResourceManager.GetString("StrDescriptionWake", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ripples/min.
        /// </summary>
        public static string StrHfoStatisticAnalysisTypeFR_min
        {
            get
            {
                return ResourceManager.GetString("StrHfoStatisticAnalysisTypeFR_min", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to FastRipples/min.
        /// </summary>
        public static string StrHfoStatisticAnalysisTypeFRoutR_min
        {
            get
            {
                return ResourceManager.GetString("StrHfoStatisticAnalysisTypeFRoutR_min", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to FastRipples not associated with Spikes/min.
        /// </summary>
        public static string StrHfoStatisticAnalysisTypeFRoutSp_min
        {
            get
            {
                return ResourceManager.GetString("StrHfoStatisticAnalysisTypeFRoutSp_min", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to FastRipples not associated with Spikes or Ripples/min.
        /// </summary>
        public static string StrHfoStatisticAnalysisTypeFRoutSpoutR_min
        {
            get
            {
                return ResourceManager.GetString("StrHfoStatisticAnalysisTypeFRoutSpoutR_min", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to FastRipples associated with Spikes/min.
        /// </summary>
        public static string StrHfoStatisticAnalysisTypeFRwSp_min
        {
            get
            {
                return ResourceManager.GetString("StrHfoStatisticAnalysisTypeFRwSp_min", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to FastRipples associated with Spikes not associated with Ripples/min.
        /// </summary>
        public static string StrHfoStatisticAnalysisTypeFRwSpoutR_min
        {
            get
            {
                return ResourceManager.GetString("StrHfoStatisticAnalysisTypeFRwSpoutR_min", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to FastRipples associated with Spikes and with Ripples/min.
        /// </summary>
        public static string StrHfoStatisticAnalysisTypeFRwSpwR_min
        {
            get
            {
                return ResourceManager.GetString("StrHfoStatisticAnalysisTypeFRwSpwR_min", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to (FastRipples + Ripples)/min.
        /// </summary>
        public static string StrHfoStatisticAnalysisTypeR_min
        {
            get
            {
                return ResourceManager.GetString("StrHfoStatisticAnalysisTypeR_min", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ripples not associated with FastRipples/min.
        /// </summary>
        public static string StrHfoStatisticAnalysisTypeRoutFR_min
        {
            get
            {
                return ResourceManager.GetString("StrHfoStatisticAnalysisTypeRoutFR_min", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ripples not associated with Spikes/min.
        /// </summary>
        public static string StrHfoStatisticAnalysisTypeRoutSp_min
        {
            get
            {
                return ResourceManager.GetString("StrHfoStatisticAnalysisTypeRoutSp_min", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ripples not associated with Spikes or FastRipples/min.
        /// </summary>
        public static string StrHfoStatisticAnalysisTypeRoutSpoutFR_min
        {
            get
            {
                return ResourceManager.GetString("StrHfoStatisticAnalysisTypeRoutSpoutFR_min", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ripples associated with Spikes/min.
        /// </summary>
        public static string StrHfoStatisticAnalysisTypeRwSp_min
        {
            get
            {
                return ResourceManager.GetString("StrHfoStatisticAnalysisTypeRwSp_min", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ripples associated with Spikes not associated with FastRipples/min.
        /// </summary>
        public static string StrHfoStatisticAnalysisTypeRwSpoutFR_min
        {
            get
            {
                return ResourceManager.GetString("StrHfoStatisticAnalysisTypeRwSpoutFR_min", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Spikes/min.
        /// </summary>
        public static string StrHfoStatisticAnalysisTypeSp_min
        {
            get
            {
                return ResourceManager.GetString("StrHfoStatisticAnalysisTypeSp_min", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Spikes associated with FastRipples/min.
        /// </summary>
        public static string StrHfoStatisticAnalysisTypeSpwFR_min
        {
            get
            {
                return ResourceManager.GetString("StrHfoStatisticAnalysisTypeSpwFR_min", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Spikes associated with Ripples/min.
        /// </summary>
        public static string StrHfoStatisticAnalysisTypeSpwR_min
        {
            get
            {
                return ResourceManager.GetString("StrHfoStatisticAnalysisTypeSpwR_min", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to annotation.
        /// </summary>
        public static string StrSubCategoryAnnotation
        {
            get
            {
                return ResourceManager.GetString("StrSubCategoryAnnotation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to detection.
        /// </summary>
        public static string StrSubCategoryDetection
        {
            get
            {
                return ResourceManager.GetString("StrSubCategoryDetection", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to HFO.
        /// </summary>
        public static string StrSubCategoryHfo
        {
            get
            {
                return ResourceManager.GetString("StrSubCategoryHfo", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to observation.
        /// </summary>
        public static string StrSubCategoryObservation
        {
            get
            {
                return ResourceManager.GetString("StrSubCategoryObservation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to respiration.
        /// </summary>
        public static string StrSubCategoryRespiration
        {
            get
            {
                return ResourceManager.GetString("StrSubCategoryRespiration", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to scoring.
        /// </summary>
        public static string StrSubCategoryScoring
        {
            get
            {
                return ResourceManager.GetString("StrSubCategoryScoring", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to selection.
        /// </summary>
        public static string StrSubCategorySelection
        {
            get
            {
                return ResourceManager.GetString("StrSubCategorySelection", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to special annotation.
        /// </summary>
        public static string StrSubCategorySpecialAnnotation
        {
            get
            {
                return ResourceManager.GetString("StrSubCategorySpecialAnnotation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to trigger.
        /// </summary>
        public static string StrSubCategoryTrigger
        {
            get
            {
                return ResourceManager.GetString("StrSubCategoryTrigger", resourceCulture);
            }
        }
    }
}
