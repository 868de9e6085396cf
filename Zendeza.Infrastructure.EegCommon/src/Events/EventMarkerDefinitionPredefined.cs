/*
 * Builds one fixed, process-wide catalogue of predefined event marker definitions, arranged as a
 * three-level tree: categories, then sub-categories, then marker definitions. The static
 * constructor creates every object once, parents before children, and links each child upward
 * through CategoryDefinition or SubCategoryDefinition. Display names are fixed literals, while
 * descriptions come from the assembly's string resources. Once every object exists, they are
 * gathered into three public lists, and BuildNavigationProperty fills the downward links from each
 * parent to its children by matching IDs. No setup call is needed, because the runtime runs the
 * static constructor before the first use of any static member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;
using Zendeza.Domain.Core.Entities;

namespace Zendeza.Infrastructure.EegCommon.Events
{
    /// <summary>
    /// Everything here is static, so there is only one catalogue. Every caller reading a property
    /// such as CategoryGeneral gets the same object. Categories and sub-categories are assigned
    /// through foreach variables in BuildNavigationProperty, so they are reference types. A change
    /// made to one of them through a named property is therefore seen through the lists as well,
    /// and the reverse also holds.
    /// </summary>
    public static class EventMarkerDefinitionPredefined
    {
        /// <summary>
        /// Filled only at the end of the static constructor, in the order General, Hfo, Sleep,
        /// Special, which differs from the order the categories are built in. These three lists are
        /// plain public fields, not properties. Callers can reassign them or add and remove items.
        /// The parent-to-child links were computed once from their contents at construction time,
        /// so such edits never reach those links.
        /// </summary>
        public static List<EventCategoryDefinition> AllEventCategoryDefinitionPredefined;
        /// <summary>
        /// Holds the nine sub-categories of the four categories, in the order Annotation, Trigger,
        /// Selection, Observation, Detection, DefaultHfo, Respiration, Scoring, Special Annotation.
        /// BuildNavigationProperty walks this order, so each category's SubCategoryDefinitions list
        /// keeps it. For example, General receives Annotation, Trigger, Selection, Observation,
        /// Detection, in that order.
        /// </summary>
        public static List<EventSubCategoryDefinition> AllEventSubCategoryDefinitionPredefined;
        /// <summary>
        /// Holds all 46 marker definitions exposed by the properties below, each exactly once. Read
        /// is listed last, even though it is created first. The four HFO entries appear as Ripple,
        /// FastRipple, Gamma, Spike rather than in declaration order. Each sub-category's
        /// EventMarkerDefinitions list inherits this order, so reordering here changes what callers
        /// see there.
        /// </summary>
        public static List<EventMarkerDefinition> AllEventMarkerDefinitionPredefined;

        /// <summary>
        /// The only category built from a different pattern than the others' children would
        /// suggest: it contains just SubCategorySpecialAnnotation, which in turn contains just
        /// DefinitionRead. All these properties have private setters, so only code inside this
        /// class, here the static constructor, ever assigns them.
        /// </summary>
        public static EventCategoryDefinition CategorySpecial { get; private set; }

        public static EventSubCategoryDefinition SubCategorySpecialAnnotation { get; private set; }

        /// <summary>
        /// The one marker that takes free alphanumeric text yet has CanUpdateText set to false, and
        /// the one interval marker outside the Detection and HFO groups that is placed by click and
        /// drag.
        /// </summary>
        public static EventMarkerDefinition DefinitionRead { get; private set; }

        /// <summary>
        /// Parent of five sub-categories (Annotation, Trigger, Selection, Observation, Detection),
        /// more than any other category here.
        /// </summary>
        public static EventCategoryDefinition CategoryGeneral { get; private set; }

        /// <summary>
        /// Groups DefinitionNote and DefinitionAnnotation. Its Name is "Annotation", the same
        /// string as DefinitionAnnotation's Name. Code that tells the two apart must use the type
        /// or the Guid, not the name.
        /// </summary>
        public static EventSubCategoryDefinition SubCategoryAnnotation { get; private set; }

        /// <summary>
        /// Note and Annotation differ only in text type: Alphanumeric for Note, Memo for
        /// Annotation. Neither sets CanUpdateText, so both keep whatever default
        /// EventMarkerDefinition gives it.
        /// </summary>
        public static EventMarkerDefinition DefinitionNote { get; private set; }
        public static EventMarkerDefinition DefinitionAnnotation { get; private set; }
        /// <summary>
        /// Contains only DefinitionDigitalTrigger, a single-point marker on all lines whose
        /// alphanumeric text is not fixed to the definition description.
        /// </summary>
        public static EventSubCategoryDefinition SubCategoryTrigger { get; private set; }
        public static EventMarkerDefinition DefinitionDigitalTrigger { get; private set; }
        /// <summary>
        /// Contains the five two-click interval markers declared just below. All five share one
        /// profile: text taken from the definition description, not editable, covering all lines.
        /// </summary>
        public static EventSubCategoryDefinition SubCategorySelection { get; private set; }
        /// <summary>
        /// The property says "RedFlagPair", but the Name it is built with is "RedFlag". A lookup by
        /// name must use the shorter string.
        /// </summary>
        public static EventMarkerDefinition DefinitionRedFlagPair { get; private set; }
        /// <summary>
        /// The colour words in these property names do not appear in the Names, which are "EventA",
        /// "EventB", "MapFlag" and "PhoticFlag".
        /// </summary>
        public static EventMarkerDefinition DefinitionCyanEventA { get; private set; }
        public static EventMarkerDefinition DefinitionGreenEventB { get; private set; }
        public static EventMarkerDefinition DefinitionOrangeMapFlag { get; private set; }
        public static EventMarkerDefinition DefinitionMagentaPhoticFlag { get; private set; }

        /// <summary>
        /// Contains eleven single-point, one-click markers, from DefinitionEyesOpen through
        /// DefinitionAttention. All share one identical set of options.
        /// </summary>
        public static EventSubCategoryDefinition SubCategoryObservation { get; private set; }

        public static EventMarkerDefinition DefinitionEyesOpen { get; private set; }

        public static EventMarkerDefinition DefinitionEyesClosed { get; private set; }

        public static EventMarkerDefinition DefinitionHyperventilation { get; private set; }

        public static EventMarkerDefinition DefinitionMovement { get; private set; }

        public static EventMarkerDefinition DefinitionArtefact { get; private set; }

        /// <summary>
        /// A manually placed single-point observation. It is distinct from
        /// DefinitionSeizureDetected in the Detection sub-category, which is an interval placed by
        /// click and drag.
        /// </summary>
        public static EventMarkerDefinition DefinitionSeizure { get; private set; }

        /// <summary>
        /// Named "Sleep", the same Name as CategorySleep, so names are not unique across levels of
        /// the tree.
        /// </summary>
        public static EventMarkerDefinition DefinitionSleep { get; private set; }

        public static EventMarkerDefinition DefinitionSpeaking { get; private set; }

        public static EventMarkerDefinition DefinitionPainStimulus { get; private set; } 

        public static EventMarkerDefinition DefinitionAcousticStimulus { get; private set; }

        public static EventMarkerDefinition DefinitionAttention { get; private set; }

        /// <summary>
        /// Contains four detection markers. Three are all-lines intervals placed by click and drag.
        /// DefinitionResolvedSpikeDetected is the exception: a single-line, single-point marker
        /// placed with one click.
        /// </summary>
        public static EventSubCategoryDefinition SubCategoryDetection { get; private set; }

        public static EventMarkerDefinition DefinitionSeizureDetected { get; private set; }

        public static EventMarkerDefinition DefinitionResolvedSpikeDetected { get; private set; }

        public static EventMarkerDefinition DefinitionSpikeBurstDetected { get; private set; }

        public static EventMarkerDefinition DefinitionRhythmicBurstDetected { get; private set; }

        /// <summary>
        /// Has one sub-category, SubCategoryHfo, whose Name is "DefaultHfo" rather than "Hfo".
        /// </summary>
        public static EventCategoryDefinition CategoryHfo { get; private set; }

        public static EventSubCategoryDefinition SubCategoryHfo { get; private set; }

        /// <summary>
        /// All four HFO markers are single-line intervals placed by click and drag.
        /// </summary>
        public static EventMarkerDefinition DefinitionHfoGamma { get; private set; }
        public static EventMarkerDefinition DefinitionHfoRipple { get; private set; }
        public static EventMarkerDefinition DefinitionHfoFastRipple { get; private set; }
        public static EventMarkerDefinition DefinitionHfoSpike { get; private set; }

        /// <summary>
        /// Parent of SubCategoryRespiration and SubCategoryScoring.
        /// </summary>
        public static EventCategoryDefinition CategorySleep { get; private set; }

        /// <summary>
        /// Contains ten single-line interval markers, each placed with two clicks.
        /// </summary>
        public static EventSubCategoryDefinition SubCategoryRespiration { get; private set; }

        public static EventMarkerDefinition DefinitionRespirationObstructiveApnea { get; private set; }
        public static EventMarkerDefinition DefinitionRespirationCentralApnea { get; private set; }
        public static EventMarkerDefinition DefinitionRespirationMixedApnea { get; private set; }
        public static EventMarkerDefinition DefinitionRespirationNotClassifiedApnea { get; private set; }
        public static EventMarkerDefinition DefinitionRespirationObstructiveHypopnea { get; private set; }
        public static EventMarkerDefinition DefinitionRespirationCentralHypopnea { get; private set; }
        public static EventMarkerDefinition DefinitionRespirationMixedHypopnea { get; private set; }
        public static EventMarkerDefinition DefinitionRespirationNotClassifiedHypopnea { get; private set; }
        public static EventMarkerDefinition DefinitionRespirationPeriodicalBreathing { get; private set; }
        public static EventMarkerDefinition DefinitionRespirationFlowLimitation { get; private set; }

        /// <summary>
        /// Contains eight all-lines markers. Six are two-click intervals. LightsOut and LightsOn
        /// are the exceptions: one-click single points.
        /// </summary>
        public static EventSubCategoryDefinition SubCategoryScoring { get; private set; }

        public static EventMarkerDefinition DefinitionScoringWake { get; private set; }
        public static EventMarkerDefinition DefinitionScoringRem { get; private set; }
        public static EventMarkerDefinition DefinitionScoringN1 { get; private set; }
        public static EventMarkerDefinition DefinitionScoringN2 { get; private set; }
        public static EventMarkerDefinition DefinitionScoringN3 { get; private set; }
        public static EventMarkerDefinition DefinitionScoringArousal { get; private set; }
        public static EventMarkerDefinition DefinitionScoringLightsOut { get; private set; }
        public static EventMarkerDefinition DefinitionScoringLightsOn { get; private set; }

        /// <summary>
        /// Each Name below is a fixed literal and is never localised. Each Description is fetched
        /// again on every access through resMgr.GetString, which uses the current UI culture and
        /// returns null when the key is missing. Only the value read while the static constructor
        /// runs is handed to the definition constructors. A later change of culture alters what
        /// these properties return, but not what was passed at construction.
        /// </summary>
        internal static string CategorySpecialName => "Special";
        internal static string CategorySpecialDescription => resMgr.GetString("StrCategorySpecial");
        /// <summary>
        /// Name and description of the sub-category that sits under CategorySpecial and holds only
        /// the Read marker.
        /// </summary>
        internal static string SubCategorySpecialAnnotationName => "Special Annotation";
        internal static string SubCategorySpecialAnnotationDescription => resMgr.GetString("StrSubCategorySpecialAnnotation");
        /// <summary>
        /// The Read marker's Name is the plain word "Read". Its description text comes from the
        /// resource key StrDescriptionRead.
        /// </summary>
        internal static string EventMarkerDefinitionReadName => "Read";
        internal static string EventMarkerDefinitionReadDescription => resMgr.GetString("StrDescriptionRead");

        /// <summary>
        /// "General" names the category that holds the annotation, trigger, selection, observation
        /// and detection groups.
        /// </summary>
        internal static string CategoryGeneralName => "General";

        internal static string CategoryGeneralDescription => resMgr.GetString("StrCategoryGeneral");

        /// <summary>
        /// This string is the same as EventMarkerDefinitionAnnotationName below. Both the
        /// sub-category and one of its own markers are called "Annotation".
        /// </summary>
        internal static string SubCategoryAnnotationName => "Annotation";

        internal static string SubCategoryAnnotationDescription => resMgr.GetString("StrSubCategoryAnnotation");

        internal static string EventMarkerDefinitionNoteName => "Note";

        internal static string EventMarkerDefinitionNoteDescription => resMgr.GetString("StrDescriptionNote");

        internal static string EventMarkerDefinitionAnnotationName => "Annotation";

        internal static string EventMarkerDefinitionAnnotationDescription => resMgr.GetString("StrDescriptionAnnotation");

        internal static string SubCategoryTriggerName => "Trigger";

        internal static string SubCategoryTriggerDescription => resMgr.GetString("StrSubCategoryTrigger");

        /// <summary>
        /// The Name is written as one word, "DigitalTrigger", with no space.
        /// </summary>
        internal static string EventMarkerDefinitionDigitalTriggerName => "DigitalTrigger";

        internal static string EventMarkerDefinitionDigitalTriggerDescription => resMgr.GetString("StrDescriptionTrigger");

        internal static string SubCategorySelectionName => "Selection";

        internal static string SubCategorySelectionDescription => resMgr.GetString("StrSubCategorySelection");

        /// <summary>
        /// This "RedFlag" string is what DefinitionRedFlagPair carries as its Name.
        /// </summary>
        internal static string EventMarkerDefinitionRedFlagName => "RedFlag";

        internal static string EventMarkerDefinitionRedFlagDescription => resMgr.GetString("StrDescriptionVideoSelection");

        internal static string EventMarkerDefinitionEventAName => "EventA";

        internal static string EventMarkerDefinitionEventADescription => resMgr.GetString("StrDescriptionHyperventilation");

        internal static string EventMarkerDefinitionEventBName => "EventB";

        internal static string EventMarkerDefinitionEventBDescription => resMgr.GetString("StrDescriptionEegSelection");

        internal static string EventMarkerDefinitionMapFlagName => "MapFlag";

        internal static string EventMarkerDefinitionMapFlagDescription => resMgr.GetString("StrDescriptionMapSelection");

        /// <summary>
        /// Although the property name mentions magenta, it yields "PhoticFlag", which becomes the
        /// Name of DefinitionMagentaPhoticFlag.
        /// </summary>
        internal static string EventMarkerDefinitionMagentaPhoticName => "PhoticFlag";

        internal static string EventMarkerDefinitionMagentaPhoticDescription => resMgr.GetString("StrDescriptionPhoticSelection");

        /// <summary>
        /// The Observation sub-category and its eleven markers take their names from here down to
        /// the Attention pair.
        /// </summary>
        internal static string SubCategoryObservationName => "Observation";

        internal static string SubCategoryObservationDescription => resMgr.GetString("StrSubCategoryObservation");

        internal static string EventMarkerDefinitionEyesOpenName => "EyesOpen";

        internal static string EventMarkerDefinitionEyesOpenDescription => resMgr.GetString("StrDescriptionObservationEyesOpen");

        internal static string EventMarkerDefinitionEyesClosedName => "EyesClosed";
        internal static string EventMarkerDefinitionEyesClosedDescription => resMgr.GetString("StrDescriptionObservationEyesClosed");
        internal static string EventMarkerDefinitionHyperventilationName => "Hyperventilation";
        internal static string EventMarkerDefinitionHyperventilationDescription => resMgr.GetString("StrDescriptionObservationHyperventilation");
        internal static string EventMarkerDefinitionMovementName => "Movement";
        internal static string EventMarkerDefinitionMovementDescription => resMgr.GetString("StrDescriptionObservationMovement");
        internal static string EventMarkerDefinitionArtefactName => "Artefact";
        internal static string EventMarkerDefinitionArtefactDescription => resMgr.GetString("StrDescriptionObservationArtefact");
        internal static string EventMarkerDefinitionSeizureName => "Seizure";
        internal static string EventMarkerDefinitionSeizureDescription => resMgr.GetString("StrDescriptionObservationSeizure");
        /// <summary>
        /// "Sleep" is also returned by CategorySleepName further down, so the same string names
        /// both a category and a marker.
        /// </summary>
        internal static string EventMarkerDefinitionSleepName => "Sleep";
        internal static string EventMarkerDefinitionSleepDescription => resMgr.GetString("StrDescriptionObservationSleep");
        internal static string EventMarkerDefinitionSpeakingName => "Speaking";
        internal static string EventMarkerDefinitionSpeakingDescription => resMgr.GetString("StrDescriptionObservationSpeaking");
        internal static string EventMarkerDefinitionPainStimulusName => "PainStimulus";
        internal static string EventMarkerDefinitionPainStimulusDescription => resMgr.GetString("StrDescriptionObservationPainStimulus");
        internal static string EventMarkerDefinitionAcousticStimulusName => "AcousticStimulus";
        internal static string EventMarkerDefinitionAcousticStimulusDescription => resMgr.GetString("StrDescriptionObservationAcousticStimulus"); 
        internal static string EventMarkerDefinitionAttentionName => "Attention";
        internal static string EventMarkerDefinitionAttentionDescription => resMgr.GetString("StrDescriptionObservationAttention"); 
        /// <summary>
        /// Names and resource keys for the Detection sub-category and its four markers follow.
        /// </summary>
        internal static string SubCategoryDetectionName => "Detection";
        internal static string SubCategoryDetectionDescription => resMgr.GetString("StrSubCategoryDetection"); 
        internal static string EventMarkerDefinitionSeizureDetectedName => "SeizureDetected";
        internal static string EventMarkerDefinitionSeizureDetectedDescription => resMgr.GetString("StrDescriptionDetectionSeizureDetected"); 
        internal static string EventMarkerDefinitionResolvedSpikeDetectedName => "ResolvedSpikeDetected";
        internal static string EventMarkerDefinitionResolvedSpikeDetectedDescription => resMgr.GetString("StrDescriptionDetectionResolvedSpikeDetected");
        internal static string EventMarkerDefinitionSpikeBurstDetectedName => "SpikeBurstDetected";
        internal static string EventMarkerDefinitionSpikeBurstDetectedDescription => resMgr.GetString("StrDescriptionDetectionSpikeBurstDetected");
        internal static string EventMarkerDefinitionRhythmicBurstDetectedName => "RhythmicBurstDetected";
        internal static string EventMarkerDefinitionRhythmicBurstDetectedDescription => resMgr.GetString("StrDescriptionDetectionRhythmicBurstDetected");
        /// <summary>
        /// Category Name "Hfo" and sub-category Name "DefaultHfo" are different strings, so a
        /// lookup by name must pick the right level.
        /// </summary>
        internal static string CategoryHfoName => "Hfo";
        internal static string CategoryHfoDescription => resMgr.GetString("StrCategoryHfo"); 
        internal static string SubCategoryHfoName => "DefaultHfo";
        internal static string SubCategoryHfoDescription => resMgr.GetString("StrSubCategoryHfo"); 
        internal static string EventMarkerDefinitionHfoGammaName => "HfoGamma";
        internal static string EventMarkerDefinitionHfoGammaDescription => resMgr.GetString("StrDescriptionHfoGamma"); 
        internal static string EventMarkerDefinitionHfoRippleName => "HfoRipple";
        internal static string EventMarkerDefinitionHfoRippleDescription => resMgr.GetString("StrDescriptionHfoRipple"); 
        internal static string EventMarkerDefinitionHfoFastRippleName => "HfoFastRipple";
        internal static string EventMarkerDefinitionHfoFastRippleDescription => resMgr.GetString("StrDescriptionHfoFastRipple"); 
        internal static string EventMarkerDefinitionHfoSpikeName => "HfoSpike";
        internal static string EventMarkerDefinitionHfoSpikeDescription => resMgr.GetString("StrDescriptionHfoSpike"); 

        /// <summary>
        /// Names and resource keys for the Sleep category and its two sub-categories follow.
        /// </summary>
        internal static string CategorySleepName => "Sleep";
        internal static string CategorySleepDescription => resMgr.GetString("StrCategorySleep");

        internal static string SubCategoryRespirationName => "Respiration";
        internal static string SubCategoryRespirationDescription => resMgr.GetString("StrSubCategoryRespiration");
        /// <summary>
        /// These respiration name properties drop the "Respiration" prefix that the public
        /// DefinitionRespiration... properties carry. The Names themselves, such as
        /// "ObstructiveApnea", carry no prefix either.
        /// </summary>
        internal static string EventMarkerDefinitionObstructiveApneaName => "ObstructiveApnea";
        internal static string EventMarkerDefinitionObstructiveApneaDescription => resMgr.GetString("StrDescriptionObstructiveApnea");
        internal static string EventMarkerDefinitionCentralApneaName => "CentralApnea";
        internal static string EventMarkerDefinitionCentralApneaDescription => resMgr.GetString("StrDescriptionCentralApnea");
        internal static string EventMarkerDefinitionMixedApneaName => "MixedApnea";
        internal static string EventMarkerDefinitionMixedApneaDescription => resMgr.GetString("StrDescriptionMixedApnea");
        internal static string EventMarkerDefinitionNotClassifiedApneaName => "NotClassifiedApnea";
        internal static string EventMarkerDefinitionNotClassifiedApneaDescription => resMgr.GetString("StrDescriptionNotClassifiedApnea");
        internal static string EventMarkerDefinitionObstructiveHypopneaName => "ObstructiveHypopnea";
        internal static string EventMarkerDefinitionObstructiveHypopneaDescription => resMgr.GetString("StrDescriptionObstructiveHypopnea");
        internal static string EventMarkerDefinitionCentralHypopneaName => "CentralHypopnea";
        internal static string EventMarkerDefinitionCentralHypopneaDescription => resMgr.GetString("StrDescriptionCentralHypopnea");
        internal static string EventMarkerDefinitionMixedHypopneaName => "MixedHypopnea";
        internal static string EventMarkerDefinitionMixedHypopneaDescription => resMgr.GetString("StrDescriptionMixedHypopnea");
        internal static string EventMarkerDefinitionNotClassifiedHypopneaName => "NotClassifiedHypopnea";
        internal static string EventMarkerDefinitionNotClassifiedHypopneaDescription => resMgr.GetString("StrDescriptionNotClassifiedHypopnea");
        internal static string EventMarkerDefinitionPeriodicalBreathingName => "PeriodicalBreathing";
        internal static string EventMarkerDefinitionPeriodicalBreathingDescription => resMgr.GetString("StrDescriptionPeriodicalBreathing");
        internal static string EventMarkerDefinitionFlowLimitationName => "FlowLimitation";
        internal static string EventMarkerDefinitionFlowLimitationDescription => resMgr.GetString("StrDescriptionFlowLimitation");

        /// <summary>
        /// The scoring Names are short literals such as "N1" or "Rem". They do not mention
        /// "Scoring", which appears only in the public property names.
        /// </summary>
        internal static string SubCategoryScoringName => "Scoring";
        internal static string SubCategoryScoringDescription => resMgr.GetString("StrSubCategoryScoring");
        internal static string EventMarkerDefinitionWakeName => "Wake";
        internal static string EventMarkerDefinitionWakeDescription => resMgr.GetString("StrDescriptionWake");
        internal static string EventMarkerDefinitionRemName => "Rem";
        internal static string EventMarkerDefinitionRemDescription => resMgr.GetString("StrDescriptionRem");
        internal static string EventMarkerDefinitionN1Name => "N1";
        internal static string EventMarkerDefinitionN1Description => resMgr.GetString("StrDescriptionN1");
        internal static string EventMarkerDefinitionN2Name => "N2";
        internal static string EventMarkerDefinitionN2Description => resMgr.GetString("StrDescriptionN2");
        internal static string EventMarkerDefinitionN3Name => "N3";
        internal static string EventMarkerDefinitionN3Description => resMgr.GetString("StrDescriptionN3");
        internal static string EventMarkerDefinitionArousalName => "Arousal";
        internal static string EventMarkerDefinitionArousalDescription => resMgr.GetString("StrDescriptionArousal");
        internal static string EventMarkerDefinitionLightsOutName => "LightsOut";
        internal static string EventMarkerDefinitionLightsOutDescription => resMgr.GetString("StrDescriptionLightsOut");
        internal static string EventMarkerDefinitionLightsOnName => "LightsOn";
        internal static string EventMarkerDefinitionLightsOnDescription => resMgr.GetString("StrDescriptionLightsOn");

        /// <summary>
        /// Declared after the properties that use it, yet still ready in time. A static field
        /// initializer runs before the static constructor body, and the expression-bodied
        /// Description properties read this field only when they are called. If ResourceHelper
        /// returned null here, the first GetString call in the static constructor would throw
        /// NullReferenceException. The whole type would then fail with TypeInitializationException
        /// on every access.
        /// </summary>
        private static readonly System.Resources.ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(System.Reflection.Assembly.GetExecutingAssembly());

        /// <summary>
        /// The runtime runs this once, on first touch of any static member, and blocks other
        /// threads until it finishes. If it throws, every later access to the class throws
        /// TypeInitializationException. The order is required: each category before its
        /// sub-categories and each sub-category before its markers, because the object initializers
        /// read those parent properties. A parent read before it was assigned would be null. After
        /// that come the three lists, then BuildNavigationProperty.
        /// </summary>
        static EventMarkerDefinitionPredefined()
        {
            // Built first because SubCategorySpecialAnnotation reads it immediately below. Every
            // object in this constructor sets IsPredefined to true. The Guid is taken from a
            // shared constant, so the identity stays the same across runs, while the description
            // depends on the culture at startup.
            CategorySpecial = new EventCategoryDefinition(new Guid(EventCategoryDefinitionGuids.Special),
                CategorySpecialName,
                CategorySpecialDescription)
            {
                IsPredefined = true
            };

            // The upward link is set here through CategoryDefinition. The matching downward link,
            // CategorySpecial.SubCategoryDefinitions, is only filled by BuildNavigationProperty at
            // the end.
            SubCategorySpecialAnnotation = new EventSubCategoryDefinition(
                new Guid(EventSubCategoryDefinitionGuids.SpecialAnnotation),
                SubCategorySpecialAnnotationName,
                SubCategorySpecialAnnotationDescription)
            {
                CategoryDefinition = CategorySpecial,
                IsPredefined = true
            };

            // Marks an interval across all lines, drawn by click and drag, with alphanumeric text
            // that CanUpdateText set to false keeps from being edited.
            DefinitionRead = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.Read),
                EventMarkerDefinitionReadName, EventMarkerDefinitionReadDescription)
            {
                SubCategoryDefinition = SubCategorySpecialAnnotation,
                TextType = EventMarkerTextType.Alphanumeric,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.Interval,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.Read,
                InsertionType = EventMarkerInsertionType.ClickAndDrag
            };

            // CategoryGeneral must exist before the five sub-categories that follow, because each
            // one assigns it as its CategoryDefinition.
            CategoryGeneral = new EventCategoryDefinition(new Guid(EventCategoryDefinitionGuids.General),
                CategoryGeneralName,
                CategoryGeneralDescription)
            {
                IsPredefined = true
            };

            SubCategoryAnnotation = new EventSubCategoryDefinition(new Guid(EventSubCategoryDefinitionGuids.Annotation),
                SubCategoryAnnotationName,
                SubCategoryAnnotationDescription)
            {
                CategoryDefinition = CategoryGeneral,
                IsPredefined = true
            };

            // A single-point marker on all lines, placed with one click. CanUpdateText is
            // deliberately not set, unlike most definitions here, so it keeps the type's default.
            DefinitionNote = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.Note), EventMarkerDefinitionNoteName,
                EventMarkerDefinitionNoteDescription)
            {
                SubCategoryDefinition = SubCategoryAnnotation,
                TextType = EventMarkerTextType.Alphanumeric,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.ZeroDuration,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.Note,
                InsertionType = EventMarkerInsertionType.OneClick
            };

            // Same options as Note except that TextType is Memo instead of Alphanumeric.
            DefinitionAnnotation = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.Annotation), EventMarkerDefinitionAnnotationName,
                EventMarkerDefinitionAnnotationDescription)
            {
                SubCategoryDefinition = SubCategoryAnnotation,
                TextType = EventMarkerTextType.Memo,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.ZeroDuration,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.Annotation,
                InsertionType = EventMarkerInsertionType.OneClick
            };

            // Second child of CategoryGeneral, built before the marker that points to it.
            SubCategoryTrigger = new EventSubCategoryDefinition(new Guid(EventSubCategoryDefinitionGuids.Trigger),
                SubCategoryTriggerName,
                SubCategoryTriggerDescription)
            {
                CategoryDefinition = CategoryGeneral,
                IsPredefined = true
            };

            // Shares Note's options (Alphanumeric, all lines, zero duration, one click,
            // CanUpdateText left at default) but belongs to the Trigger sub-category.
            DefinitionDigitalTrigger = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.DigitalTrigger),
                EventMarkerDefinitionDigitalTriggerName, EventMarkerDefinitionDigitalTriggerDescription)
            {
                SubCategoryDefinition = SubCategoryTrigger,
                TextType = EventMarkerTextType.Alphanumeric,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.ZeroDuration,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.DigitalTrigger,
                InsertionType = EventMarkerInsertionType.OneClick
            };

            // Third child of CategoryGeneral. The five selection markers below need it to exist
            // first.
            SubCategorySelection = new EventSubCategoryDefinition(new Guid(EventSubCategoryDefinitionGuids.Selection),
                SubCategorySelectionName,
                SubCategorySelectionDescription)
            {
                CategoryDefinition = CategoryGeneral,
                IsPredefined = true
            };

            // Sets the profile all five selection markers share: text from the definition
            // description, not editable, all lines, interval, placed with two clicks (one per
            // end).
            DefinitionRedFlagPair = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.RedFlag), EventMarkerDefinitionRedFlagName,
                EventMarkerDefinitionRedFlagDescription)
            {
                SubCategoryDefinition = SubCategorySelection,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.Interval,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.RedFlagPair,
                InsertionType = EventMarkerInsertionType.TwoClicks
            };
            // Same profile as the red flag. Only the Guid, Name, description and UserSetting
            // differ.
            DefinitionCyanEventA = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.EventA), EventMarkerDefinitionEventAName,
                EventMarkerDefinitionEventADescription)
            {
                SubCategoryDefinition = SubCategorySelection,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.Interval,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.CyanEventA,
                InsertionType = EventMarkerInsertionType.TwoClicks
            };


            // Same selection profile again, with its own Guid, Name, description and UserSetting.
            DefinitionGreenEventB = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.EventB), EventMarkerDefinitionEventBName,
                EventMarkerDefinitionEventBDescription)
            {
                SubCategoryDefinition = SubCategorySelection,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.Interval,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.GreenEventB,
                InsertionType = EventMarkerInsertionType.TwoClicks
            };


            // Same selection profile, tied to the MapFlag Guid and to its own UserSetting.
            DefinitionOrangeMapFlag = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.MapFlag), EventMarkerDefinitionMapFlagName,
                EventMarkerDefinitionMapFlagDescription)
            {
                SubCategoryDefinition = SubCategorySelection,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.Interval,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.OrangeMapFlag,
                InsertionType = EventMarkerInsertionType.TwoClicks
            };

            // Last of the five selection markers. It shares the profile and uses the PhoticFlag
            // Guid.
            DefinitionMagentaPhoticFlag = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.PhoticFlag), EventMarkerDefinitionMagentaPhoticName,
                EventMarkerDefinitionMagentaPhoticDescription)
            {
                SubCategoryDefinition = SubCategorySelection,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.Interval,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.MagentaPhoticFlag,
                InsertionType = EventMarkerInsertionType.TwoClicks
            };

            // Fourth child of CategoryGeneral, parent of the eleven observation markers that
            // follow.
            SubCategoryObservation = new EventSubCategoryDefinition(new Guid(EventSubCategoryDefinitionGuids.Observation),
                SubCategoryObservationName,
                SubCategoryObservationDescription)
            {
                CategoryDefinition = CategoryGeneral,
                IsPredefined = true
            };

            // Sets the observation profile all eleven markers in this group repeat: text from the
            // definition description, not editable, all lines, zero duration, one click. They
            // differ only in Guid, Name, description and UserSetting.
            DefinitionEyesOpen = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.EyesOpen), EventMarkerDefinitionEyesOpenName,
                EventMarkerDefinitionEyesOpenDescription)
            {
                SubCategoryDefinition = SubCategoryObservation,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.ZeroDuration,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.EyesOpen,
                InsertionType = EventMarkerInsertionType.OneClick
            };

            // Same observation profile as EyesOpen.
            DefinitionEyesClosed = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.EyesClosed), EventMarkerDefinitionEyesClosedName,
                EventMarkerDefinitionEyesClosedDescription)
            {
                SubCategoryDefinition = SubCategoryObservation,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.ZeroDuration,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.EyesClosed,
                InsertionType = EventMarkerInsertionType.OneClick
            };

            DefinitionHyperventilation = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.Hyperventilation), EventMarkerDefinitionHyperventilationName,
                EventMarkerDefinitionHyperventilationDescription)
            {
                SubCategoryDefinition = SubCategoryObservation,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.ZeroDuration,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.Hyperventilation,
                InsertionType = EventMarkerInsertionType.OneClick
            };

            DefinitionMovement = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.Movement),
                EventMarkerDefinitionMovementName, EventMarkerDefinitionMovementDescription)
            {
                SubCategoryDefinition = SubCategoryObservation,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.ZeroDuration,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.Movement,
                InsertionType = EventMarkerInsertionType.OneClick
            };

            DefinitionArtefact = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.Artefact),
                EventMarkerDefinitionArtefactName, EventMarkerDefinitionArtefactDescription)
            {
                SubCategoryDefinition = SubCategoryObservation,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.ZeroDuration,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.Artefact,
                InsertionType = EventMarkerInsertionType.OneClick
            };

            // This manual Seizure marker uses zero duration and one click. The detected variant
            // built later is an interval.
            DefinitionSeizure = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.Seizure),
                EventMarkerDefinitionSeizureName, EventMarkerDefinitionSeizureDescription)
            {
                SubCategoryDefinition = SubCategoryObservation,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.ZeroDuration,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.Seizure,
                InsertionType = EventMarkerInsertionType.OneClick
            };

            // Carries the Name "Sleep", the same as CategorySleep, but is a separate object under
            // SubCategoryObservation.
            DefinitionSleep = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.Sleep),
                EventMarkerDefinitionSleepName, EventMarkerDefinitionSleepDescription)
            {
                SubCategoryDefinition = SubCategoryObservation,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.ZeroDuration,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.Sleep,
                InsertionType = EventMarkerInsertionType.OneClick
            };

            DefinitionSpeaking = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.Speaking),
                EventMarkerDefinitionSpeakingName, EventMarkerDefinitionSpeakingDescription)
            {
                SubCategoryDefinition = SubCategoryObservation,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.ZeroDuration,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.Speaking,
                InsertionType = EventMarkerInsertionType.OneClick
            };

            DefinitionPainStimulus = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.PainStimulus),
                EventMarkerDefinitionPainStimulusName, EventMarkerDefinitionPainStimulusDescription)
            {
                SubCategoryDefinition = SubCategoryObservation,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.ZeroDuration,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.PainStimulus,
                InsertionType = EventMarkerInsertionType.OneClick
            };

            DefinitionAcousticStimulus = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.AcousticStimulus),
                EventMarkerDefinitionAcousticStimulusName, EventMarkerDefinitionAcousticStimulusDescription)
            {
                SubCategoryDefinition = SubCategoryObservation,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.ZeroDuration,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.AcousticStimulus,
                InsertionType = EventMarkerInsertionType.OneClick
            };

            // Last observation marker. After it comes the Detection sub-category.
            DefinitionAttention = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.Attention),
                EventMarkerDefinitionAttentionName, EventMarkerDefinitionAttentionDescription)
            {
                SubCategoryDefinition = SubCategoryObservation,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.ZeroDuration,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.Attention,
                InsertionType = EventMarkerInsertionType.OneClick
            };

            // Fifth and last child of CategoryGeneral.
            SubCategoryDetection = new EventSubCategoryDefinition(new Guid(EventSubCategoryDefinitionGuids.Detection),
                SubCategoryDetectionName,
                SubCategoryDetectionDescription)
            {
                CategoryDefinition = CategoryGeneral,
                IsPredefined = true
            };

            // Detection interval profile: all lines, interval, click and drag, text from the
            // definition description and not editable. SpikeBurst and RhythmicBurst repeat it
            // exactly.
            DefinitionSeizureDetected = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.SeizureDetected),
                EventMarkerDefinitionSeizureDetectedName,
                EventMarkerDefinitionSeizureDetectedDescription)
            {
                SubCategoryDefinition = SubCategoryDetection,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.Interval,
                InsertionType = EventMarkerInsertionType.ClickAndDrag,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.SeizureDetected
            };

            // The only detection marker tied to a single line, and the only one with zero duration
            // and one-click placement. This pairing of point markers with one click holds for
            // every definition in this constructor.
            DefinitionResolvedSpikeDetected = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.ResolvedSpikeDetected),
                EventMarkerDefinitionResolvedSpikeDetectedName,
                EventMarkerDefinitionResolvedSpikeDetectedDescription)
            {
                SubCategoryDefinition = SubCategoryDetection,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.SingleLine,
                DurationType = EventMarkerDurationType.ZeroDuration,
                InsertionType = EventMarkerInsertionType.OneClick,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.ResolvedSpikeDetected
            };

            // Same detection interval profile as SeizureDetected.
            DefinitionSpikeBurstDetected = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.SpikeBurstDetected),
                EventMarkerDefinitionSpikeBurstDetectedName,
                EventMarkerDefinitionSpikeBurstDetectedDescription)
            {
                SubCategoryDefinition = SubCategoryDetection,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.Interval,
                InsertionType = EventMarkerInsertionType.ClickAndDrag,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.SpikeBurstDetected
            };

            // Same profile again. It closes the General category's tree.
            DefinitionRhythmicBurstDetected = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.RhythmicBurstDetected),
                EventMarkerDefinitionRhythmicBurstDetectedName,
                EventMarkerDefinitionRhythmicBurstDetectedDescription)
            {
                SubCategoryDefinition = SubCategoryDetection,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.Interval,
                InsertionType = EventMarkerInsertionType.ClickAndDrag,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.RhythmicBurstDetected
            };

            // Second top-level category, with a single sub-category.
            CategoryHfo = new EventCategoryDefinition(new Guid(EventCategoryDefinitionGuids.Hfo),
                CategoryHfoName,
                CategoryHfoDescription)
            {
                IsPredefined = true
            };
            // Uses the DefaultHfo Guid and Name, and links to CategoryHfo through
            // CategoryDefinition.
            SubCategoryHfo = new EventSubCategoryDefinition(new Guid(EventSubCategoryDefinitionGuids.DefaultHfo),
                SubCategoryHfoName,
                SubCategoryHfoDescription)
            {
                CategoryDefinition = CategoryHfo,
                IsPredefined = true
            };
            // Sets the HFO profile the next three markers repeat: single line, interval, click and
            // drag, text from the definition description and not editable.
            DefinitionHfoGamma = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.HfoGamma),
                EventMarkerDefinitionHfoGammaName,
                EventMarkerDefinitionHfoGammaDescription)
            {
                SubCategoryDefinition = SubCategoryHfo,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.SingleLine,
                DurationType = EventMarkerDurationType.Interval,
                InsertionType = EventMarkerInsertionType.ClickAndDrag,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.HfoGamma
            };
            // Same HFO profile as Gamma.
            DefinitionHfoRipple = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.HfoRipple),
                EventMarkerDefinitionHfoRippleName,
                EventMarkerDefinitionHfoRippleDescription)
            {
                SubCategoryDefinition = SubCategoryHfo,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.SingleLine,
                DurationType = EventMarkerDurationType.Interval,
                InsertionType = EventMarkerInsertionType.ClickAndDrag,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.HfoRipple
            };
            // Same HFO profile, with its own Guid and UserSetting.
            DefinitionHfoFastRipple = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.HfoFastRipple),
                EventMarkerDefinitionHfoFastRippleName,
                EventMarkerDefinitionHfoFastRippleDescription)
            {
                SubCategoryDefinition = SubCategoryHfo,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.SingleLine,
                DurationType = EventMarkerDurationType.Interval,
                InsertionType = EventMarkerInsertionType.ClickAndDrag,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.HfoFastRipple
            };
            // Same HFO profile. It closes the Hfo category.
            DefinitionHfoSpike = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.HfoSpike),
                EventMarkerDefinitionHfoSpikeName,
                EventMarkerDefinitionHfoSpikeDescription)
            {
                SubCategoryDefinition = SubCategoryHfo,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.SingleLine,
                DurationType = EventMarkerDurationType.Interval,
                InsertionType = EventMarkerInsertionType.ClickAndDrag,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.HfoSpike
            };

            // Third top-level category. SubCategoryRespiration and SubCategoryScoring both point
            // to it.
            CategorySleep = new EventCategoryDefinition(new Guid(EventCategoryDefinitionGuids.Sleep), CategorySleepName, CategorySleepDescription)
            {
                IsPredefined = true
            };

            // Must exist before the ten respiration markers below.
            SubCategoryRespiration = new EventSubCategoryDefinition(new Guid(EventSubCategoryDefinitionGuids.Respiration), SubCategoryRespirationName, SubCategoryRespirationDescription)
            {
                CategoryDefinition = CategorySleep,
                IsPredefined = true
            };

            // Sets the respiration profile all ten markers repeat: single line, interval, placed
            // with two clicks, text from the definition description and not editable. Only Guid,
            // Name, description and UserSetting change from one marker to the next.
            DefinitionRespirationObstructiveApnea = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.RespirationObstructiveApnea), EventMarkerDefinitionObstructiveApneaName, EventMarkerDefinitionObstructiveApneaDescription)
            {
                SubCategoryDefinition = SubCategoryRespiration,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.SingleLine,
                DurationType = EventMarkerDurationType.Interval,
                InsertionType = EventMarkerInsertionType.TwoClicks,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.RespirationObstructiveApnea
            };

            // Same respiration profile as ObstructiveApnea.
            DefinitionRespirationCentralApnea = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.RespirationCentralApnea), EventMarkerDefinitionCentralApneaName, EventMarkerDefinitionCentralApneaDescription)
            {
                SubCategoryDefinition = SubCategoryRespiration,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.SingleLine,
                DurationType = EventMarkerDurationType.Interval,
                InsertionType = EventMarkerInsertionType.TwoClicks,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.RespirationCentralApnea
            };

            DefinitionRespirationMixedApnea = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.RespirationMixedApnea), EventMarkerDefinitionMixedApneaName, EventMarkerDefinitionMixedApneaDescription)
            {
                SubCategoryDefinition = SubCategoryRespiration,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.SingleLine,
                DurationType = EventMarkerDurationType.Interval,
                InsertionType = EventMarkerInsertionType.TwoClicks,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.RespirationMixedApnea
            };

            DefinitionRespirationNotClassifiedApnea = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.RespirationNotClassifiedApnea), EventMarkerDefinitionNotClassifiedApneaName, EventMarkerDefinitionNotClassifiedApneaDescription)
            {
                SubCategoryDefinition = SubCategoryRespiration,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.SingleLine,
                DurationType = EventMarkerDurationType.Interval,
                InsertionType = EventMarkerInsertionType.TwoClicks,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.RespirationNotClassifiedApnea
            };

            DefinitionRespirationObstructiveHypopnea = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.RespirationObstructiveHypopnea), EventMarkerDefinitionObstructiveHypopneaName, EventMarkerDefinitionObstructiveHypopneaDescription)
            {
                SubCategoryDefinition = SubCategoryRespiration,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.SingleLine,
                DurationType = EventMarkerDurationType.Interval,
                InsertionType = EventMarkerInsertionType.TwoClicks,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.RespirationObstructiveHypopnea
            };

            DefinitionRespirationCentralHypopnea = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.RespirationCentralHypopnea), EventMarkerDefinitionCentralHypopneaName, EventMarkerDefinitionCentralHypopneaDescription)
            {
                SubCategoryDefinition = SubCategoryRespiration,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.SingleLine,
                DurationType = EventMarkerDurationType.Interval,
                InsertionType = EventMarkerInsertionType.TwoClicks,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.RespirationCentralHypopnea
            };

            DefinitionRespirationMixedHypopnea = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.RespirationMixedHypopnea), EventMarkerDefinitionMixedHypopneaName, EventMarkerDefinitionMixedHypopneaDescription)
            {
                SubCategoryDefinition = SubCategoryRespiration,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.SingleLine,
                DurationType = EventMarkerDurationType.Interval,
                InsertionType = EventMarkerInsertionType.TwoClicks,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.RespirationMixedHypopnea
            };

            DefinitionRespirationNotClassifiedHypopnea = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.RespirationNotClassifiedHypopnea), EventMarkerDefinitionNotClassifiedHypopneaName, EventMarkerDefinitionNotClassifiedHypopneaDescription)
            {
                SubCategoryDefinition = SubCategoryRespiration,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.SingleLine,
                DurationType = EventMarkerDurationType.Interval,
                InsertionType = EventMarkerInsertionType.TwoClicks,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.RespirationNotClassifiedHypopnea
            };

            DefinitionRespirationPeriodicalBreathing = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.RespirationPeriodicalBreathing), EventMarkerDefinitionPeriodicalBreathingName, EventMarkerDefinitionPeriodicalBreathingDescription)
            {
                SubCategoryDefinition = SubCategoryRespiration,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.SingleLine,
                DurationType = EventMarkerDurationType.Interval,
                InsertionType = EventMarkerInsertionType.TwoClicks,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.RespirationPeriodicalBreathing
            };

            // Last respiration marker, with the same profile as the other nine.
            DefinitionRespirationFlowLimitation = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.RespirationFlowLimitation), EventMarkerDefinitionFlowLimitationName, EventMarkerDefinitionFlowLimitationDescription)
            {
                SubCategoryDefinition = SubCategoryRespiration,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.SingleLine,
                DurationType = EventMarkerDurationType.Interval,
                InsertionType = EventMarkerInsertionType.TwoClicks,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.RespirationFlowLimitation
            };

            // Second sub-category of CategorySleep. Unlike respiration, its markers span all
            // lines.
            SubCategoryScoring = new EventSubCategoryDefinition(new Guid(EventSubCategoryDefinitionGuids.Scoring), SubCategoryScoringName, SubCategoryScoringDescription)
            {
                CategoryDefinition = CategorySleep,
                IsPredefined = true
            };

            // Sets the profile of the six scoring intervals (Wake through Arousal): all lines,
            // interval, two clicks, text from the definition description and not editable.
            DefinitionScoringWake = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.ScoringWake), EventMarkerDefinitionWakeName, EventMarkerDefinitionWakeDescription)
            {
                SubCategoryDefinition = SubCategoryScoring,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.Interval,
                InsertionType = EventMarkerInsertionType.TwoClicks,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.ScoringWake
            };

            // Same scoring interval profile as Wake.
            DefinitionScoringRem = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.ScoringRem), EventMarkerDefinitionRemName, EventMarkerDefinitionRemDescription)
            {
                SubCategoryDefinition = SubCategoryScoring,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.Interval,
                InsertionType = EventMarkerInsertionType.TwoClicks,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.ScoringRem
            };

            DefinitionScoringN1 = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.ScoringN1), EventMarkerDefinitionN1Name, EventMarkerDefinitionN1Description)
            {
                SubCategoryDefinition = SubCategoryScoring,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.Interval,
                InsertionType = EventMarkerInsertionType.TwoClicks,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.ScoringN1
            };

            DefinitionScoringN2 = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.ScoringN2), EventMarkerDefinitionN2Name, EventMarkerDefinitionN2Description)
            {
                SubCategoryDefinition = SubCategoryScoring,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.Interval,
                InsertionType = EventMarkerInsertionType.TwoClicks,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.ScoringN2
            };

            DefinitionScoringN3 = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.ScoringN3), EventMarkerDefinitionN3Name, EventMarkerDefinitionN3Description)
            {
                SubCategoryDefinition = SubCategoryScoring,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.Interval,
                InsertionType = EventMarkerInsertionType.TwoClicks,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.ScoringN3
            };

            // Last of the six scoring intervals.
            DefinitionScoringArousal = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.ScoringArousal), EventMarkerDefinitionArousalName, EventMarkerDefinitionArousalDescription)
            {
                SubCategoryDefinition = SubCategoryScoring,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.Interval,
                InsertionType = EventMarkerInsertionType.TwoClicks,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.ScoringArousal
            };

            // Lights out and lights on break from the scoring profile. They are single points
            // placed with one click, like every zero-duration definition here.
            DefinitionScoringLightsOut = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.ScoringLightsOut), EventMarkerDefinitionLightsOutName, EventMarkerDefinitionLightsOutDescription)
            {
                SubCategoryDefinition = SubCategoryScoring,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.ZeroDuration,
                InsertionType = EventMarkerInsertionType.OneClick,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.ScoringLightsOut
            };

            // Last marker created. All objects exist from this point, so the lists below contain
            // no null entries.
            DefinitionScoringLightsOn = new EventMarkerDefinition(new Guid(EventMarkerDefinitionGuids.ScoringLightsOn), EventMarkerDefinitionLightsOnName, EventMarkerDefinitionLightsOnDescription)
            {
                SubCategoryDefinition = SubCategoryScoring,
                TextType = EventMarkerTextType.FromDefinitionDescription,
                CanUpdateText = false,
                ReferenceType = EventMarkerReferenceType.AllLines,
                DurationType = EventMarkerDurationType.ZeroDuration,
                InsertionType = EventMarkerInsertionType.OneClick,
                IsPredefined = true,
                UserSetting = EventMarkerUserSettingPredefined.ScoringLightsOn
            };

            // Order here is General, Hfo, Sleep, Special, so Special is last even though it was
            // created first.
            AllEventCategoryDefinitionPredefined = new List<EventCategoryDefinition>
            {
                CategoryGeneral,
                CategoryHfo,
                CategorySleep,
                CategorySpecial
            };

            // Must contain every sub-category referenced by a listed definition.
            // BuildNavigationProperty only fills EventMarkerDefinitions for sub-categories present
            // in this list.
            AllEventSubCategoryDefinitionPredefined = new List<EventSubCategoryDefinition>
			{
				SubCategoryAnnotation,
				SubCategoryTrigger,
				SubCategorySelection,
				SubCategoryObservation,
				SubCategoryDetection,
				SubCategoryHfo,
				SubCategoryRespiration,
				SubCategoryScoring,
				SubCategorySpecialAnnotation
			};


            // Lists all 46 definitions, each once, so every marker ends up in exactly one
            // sub-category's EventMarkerDefinitions list. A definition missing from here would
            // still be reachable through its property but would not appear under its parent.
            AllEventMarkerDefinitionPredefined = new List<EventMarkerDefinition>
			{
				DefinitionNote,
				DefinitionAnnotation,
				DefinitionDigitalTrigger,
				DefinitionRedFlagPair,
				DefinitionCyanEventA,
				DefinitionGreenEventB,
				DefinitionOrangeMapFlag,
				DefinitionMagentaPhoticFlag,
				DefinitionEyesOpen,
				DefinitionEyesClosed,
				DefinitionHyperventilation,
				DefinitionMovement,
				DefinitionArtefact,
				DefinitionSeizure,
				DefinitionSleep,
				DefinitionSpeaking,
                DefinitionPainStimulus,
                DefinitionAcousticStimulus,
                DefinitionAttention,
                DefinitionSeizureDetected,
				DefinitionResolvedSpikeDetected,
				DefinitionSpikeBurstDetected,
				DefinitionRhythmicBurstDetected,
                DefinitionHfoRipple,
                DefinitionHfoFastRipple,
                DefinitionHfoGamma,
                DefinitionHfoSpike,
                DefinitionRespirationObstructiveApnea,
                DefinitionRespirationCentralApnea,
                DefinitionRespirationMixedApnea,
                DefinitionRespirationNotClassifiedApnea,
                DefinitionRespirationObstructiveHypopnea,
                DefinitionRespirationCentralHypopnea,
                DefinitionRespirationMixedHypopnea,
                DefinitionRespirationNotClassifiedHypopnea,
                DefinitionRespirationPeriodicalBreathing,
                DefinitionRespirationFlowLimitation,
                DefinitionScoringWake,
                DefinitionScoringRem,
                DefinitionScoringN1,
                DefinitionScoringN2,
                DefinitionScoringN3,
                DefinitionScoringArousal,
                DefinitionScoringLightsOut,
                DefinitionScoringLightsOn,
                DefinitionRead
			};
       
            // Runs last, once all three lists are filled, because it reads them to build the
            // downward links. Called any earlier, it would see null lists.
            BuildNavigationProperty(
                AllEventCategoryDefinitionPredefined,
                AllEventSubCategoryDefinitionPredefined,
                AllEventMarkerDefinitionPredefined);
        }

        /// <summary>
        /// Fills the parent-to-child lists from the child-to-parent links set above, by comparing
        /// IDs rather than object references. It runs 4 × 9 = 36 sub-category checks and 9 × 46 =
        /// 414 definition checks, which is 450 lambda calls in all. Each child's upward link must
        /// be non-null, since the lambdas read .ID on it without a check.
        /// </summary>
        private static void BuildNavigationProperty(List<EventCategoryDefinition> categories, List<EventSubCategoryDefinition> subCategories, List<EventMarkerDefinition> definitions)
        {
            // Each category gets a new list from List.FindAll, which keeps source order. General
            // gets Annotation, Trigger, Selection, Observation and Detection, Hfo gets DefaultHfo,
            // Sleep gets Respiration and Scoring, and Special gets Special Annotation.
            foreach (var item in categories)
            {
				// Any existing value of SubCategoryDefinitions is replaced, not appended to. A
				// category with no matching sub-category receives an empty list rather than null.
				item.SubCategoryDefinitions =
					subCategories.FindAll(s => s.CategoryDefinition.ID == item.ID);
            }


            // Same pass one level down. Because FindAll keeps source order, SubCategoryHfo
            // receives Ripple, FastRipple, Gamma, Spike, following
            // AllEventMarkerDefinitionPredefined rather than the order of creation.
            foreach (var item in subCategories)
            {
				// SubCategoryAnnotation receives Note and Annotation, SubCategoryObservation
				// receives its eleven point markers, and SubCategorySpecialAnnotation receives
				// only Read, which is last in the source list.
				item.EventMarkerDefinitions = definitions.FindAll(d => d.SubCategoryDefinition.ID == item.ID);
            }
        }

    }
}
