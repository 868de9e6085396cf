/*
 * Defines the default display settings for the built-in event marker kinds as static properties,
 * each one an EventMarkerUserSetting built in the static constructor. The runtime runs that
 * constructor before the first access to any static member, so callers find each property already
 * set. The private setters keep every assignment inside this class. Each setting pairs a
 * description taken from EventMarkerDefinitionPredefined with a text colour, a graphic colour and
 * shape, a font and a visualization mode. Colours are packed into 32-bit ARGB values by
 * GetArgbColor, and the alpha byte comes from the public constants declared first.
 */
namespace Zendeza.Infrastructure.EegCommon.Events
{
	using Domain.ComplexTypes;
	using Domain.Types;

	/// <summary>
	/// Predefined settings for each event marker.
	/// </summary>
	public static class EventMarkerUserSettingPredefined
	{
		/// <summary>
		/// Alpha channel bytes passed as the first argument of GetArgbColor, where 0 is fully
		/// transparent and 255 fully opaque. A fill at 48 lets most of what lies beneath show
		/// through, while 204 keeps an underline strong but not solid. Being public const values,
		/// they are copied into calling assemblies at compile time, so a change here reaches other
		/// assemblies only when they are rebuilt.
		/// </summary>
		public const byte	AlphaIntervalText = 255,
							AlphaIntervalFillRectangle = 48,
							AlphaIntervalEmptyRectangle = 128,
							AlphaIntervalUnderline = 204,
							AlphaZeroDurationText = 255,
							AlphaZeroDurationLine = 255,
							AlphaMemoBackground = 208,
							AlphaMemoText = 255;

		/// <summary>
		/// Read
		/// </summary>
		public static EventMarkerUserSetting Read { get; private set; }

		/// <summary>
		/// Note
		/// </summary>
		public static EventMarkerUserSetting Note { get; private set; }

		/// <summary>
		/// Annotation
		/// </summary>
		public static EventMarkerUserSetting Annotation { get; private set; }

		/// <summary>
		/// Digital trigger
		/// </summary>
		public static EventMarkerUserSetting DigitalTrigger { get; private set; }

		/// <summary>
		/// Red Flag
		/// </summary>
		public static EventMarkerUserSetting RedFlagPair { get; private set; }

		/// <summary>
		/// Cyan Event A
		/// </summary>
		public static EventMarkerUserSetting CyanEventA { get; private set; }

		/// <summary>
		/// Green Event B
		/// </summary>
		public static EventMarkerUserSetting GreenEventB { get; private set; }

		/// <summary>
		/// Orange Map Flag
		/// </summary>
		public static EventMarkerUserSetting OrangeMapFlag { get; private set; }

		/// <summary>
		/// Magenta Photic Flag
		/// </summary>
		public static EventMarkerUserSetting MagentaPhoticFlag { get; private set; }

		/// <summary>
		/// Eyes open
		/// </summary>
		public static EventMarkerUserSetting EyesOpen { get; private set; }

		/// <summary>
		/// Eyes closed
		/// </summary>
		public static EventMarkerUserSetting EyesClosed { get; private set; }

		/// <summary>
		/// Hyperventilation
		/// </summary>
		public static EventMarkerUserSetting Hyperventilation { get; private set; }

		/// <summary>
		/// Movement
		/// </summary>
		public static EventMarkerUserSetting Movement { get; private set; }

		/// <summary>
		/// Artefact
		/// </summary>
		public static EventMarkerUserSetting Artefact { get; private set; }

		/// <summary>
		/// Seizure
		/// </summary>
		public static EventMarkerUserSetting Seizure { get; private set; }

		/// <summary>
		/// Sleep
		/// </summary>
		public static EventMarkerUserSetting Sleep { get; private set; }

		/// <summary>
		/// Speaking
		/// </summary>
		public static EventMarkerUserSetting Speaking { get; private set; }

		/// <summary>
		/// Pain stimulus
		/// </summary>
		public static EventMarkerUserSetting PainStimulus { get; private set; }

		/// <summary>
		/// Acoustic stimulus
		/// </summary>
		public static EventMarkerUserSetting AcousticStimulus { get; private set; }

		/// <summary>
		/// Attention
		/// </summary>
		public static EventMarkerUserSetting Attention { get; private set; }

		/// <summary>
		/// Seizure detected
		/// </summary>
		public static EventMarkerUserSetting SeizureDetected { get; private set; }

		/// <summary>
		/// Resolved spike detected
		/// </summary>
		public static EventMarkerUserSetting ResolvedSpikeDetected { get; private set; }

		/// <summary>
		/// Spike burst detected
		/// </summary>
		public static EventMarkerUserSetting SpikeBurstDetected { get; private set; }

		/// <summary>
		/// Rhythmic burst detected
		/// </summary>
		public static EventMarkerUserSetting RhythmicBurstDetected { get; private set; }

		/// <summary>
		/// HFO gamma
		/// </summary>
		public static EventMarkerUserSetting HfoGamma { get; private set; }

		/// <summary>
		/// HFO ripple
		/// </summary>
		public static EventMarkerUserSetting HfoRipple { get; private set; }

		/// <summary>
		/// HFO fast ripple
		/// </summary>
		public static EventMarkerUserSetting HfoFastRipple { get; private set; }

		/// <summary>
		/// HFO spike
		/// </summary>
		public static EventMarkerUserSetting HfoSpike { get; private set; }

		/// <summary>
		/// Respiration obstructive apnea
		/// </summary>
		public static EventMarkerUserSetting RespirationObstructiveApnea { get; private set; }

		/// <summary>
		/// Respiration central apnea
		/// </summary>
		public static EventMarkerUserSetting RespirationCentralApnea { get; private set; }

		/// <summary>
		/// Respiration mixed apnea
		/// </summary>
		public static EventMarkerUserSetting RespirationMixedApnea { get; private set; }

		/// <summary>
		/// Respiration not classified apnea
		/// </summary>
		public static EventMarkerUserSetting RespirationNotClassifiedApnea { get; private set; }

		/// <summary>
		/// Respiration obstructive hypopnea
		/// </summary>
		public static EventMarkerUserSetting RespirationObstructiveHypopnea { get; private set; }

		/// <summary>
		/// Respiration central hypopnea
		/// </summary>
		public static EventMarkerUserSetting RespirationCentralHypopnea { get; private set; }

		/// <summary>
		/// Respiration mixed hypopnea
		/// </summary>
		public static EventMarkerUserSetting RespirationMixedHypopnea { get; private set; }

		/// <summary>
		/// Respiration not classified hypopnea
		/// </summary>
		public static EventMarkerUserSetting RespirationNotClassifiedHypopnea { get; private set; }

		/// <summary>
		/// Respiration periodical breathing
		/// </summary>
		public static EventMarkerUserSetting RespirationPeriodicalBreathing { get; private set; }

		/// <summary>
		/// Respiration flow limitation
		/// </summary>
		public static EventMarkerUserSetting RespirationFlowLimitation { get; private set; }

		/// <summary>
		/// Scoring Wake
		/// </summary>
		public static EventMarkerUserSetting ScoringWake { get; private set; }

		/// <summary>
		/// Scoring Rem
		/// </summary>
		public static EventMarkerUserSetting ScoringRem { get; private set; }

		/// <summary>
		/// Scoring N1
		/// </summary>
		public static EventMarkerUserSetting ScoringN1 { get; private set; }

		/// <summary>
		/// Scoring N2
		/// </summary>
		public static EventMarkerUserSetting ScoringN2 { get; private set; }

		/// <summary>
		/// Scoring N3
		/// </summary>
		public static EventMarkerUserSetting ScoringN3 { get; private set; }

		/// <summary>
		/// Scoring arousal
		/// </summary>
		public static EventMarkerUserSetting ScoringArousal { get; private set; }

		/// <summary>
		/// Scoring lights off
		/// </summary>
		public static EventMarkerUserSetting ScoringLightsOut { get; private set; }

		/// <summary>
		/// Scoring lights on
		/// </summary>
		public static EventMarkerUserSetting ScoringLightsOn { get; private set; }

		/// <summary>
		/// Constructor
		/// </summary>
		static EventMarkerUserSettingPredefined()
		{
			// Light grey opaque text, 0xFFC0C0C0, over a green underline at alpha 204, which
			// GetArgbColor packs as 0xCC00C000. Read is one of only four settings here that set
			// TextPositionType. The settings that leave it out keep whatever default
			// EventMarkerUserSetting gives that property.
			Read = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionReadDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 192, 192, 192),
				GraphicArgbColor = GetArgbColor(AlphaIntervalUnderline, 0, 192, 0),
				GraphicType = EventMarkerGraphicType.Underline,
				TextPositionType = VerticalAlignmentType.Top,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Text and vertical line share one opaque blue, 0xFF0000FF. The font size of 24 is the
			// largest in this class; the others use 11 or 18.
			Note = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionNoteDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 0, 0, 255),
				GraphicArgbColor = GetArgbColor(AlphaZeroDurationText, 0, 0, 255),
				GraphicType = EventMarkerGraphicType.VerticalLine,
				TextPositionType = VerticalAlignmentType.Top,
				FontFamily = "Segoe UI",
				FontSize = 24,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// The graphic is drawn as an icon, and its colour uses the memo background alpha:
			// GetArgbColor(208, 255, 255, 208) gives 0xD0FFFFD0. The text is opaque blue.
			Annotation = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionAnnotationDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 0, 0, 255),
				GraphicArgbColor = GetArgbColor(AlphaMemoBackground, 255, 255, 208),
				GraphicType = EventMarkerGraphicType.Icon,
				TextPositionType = VerticalAlignmentType.Top,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// This is the only setting that places its text at the bottom. Text and line use the
			// same opaque green, 0xFF00FF00.
			DigitalTrigger = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionDigitalTriggerDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 0, 255, 0),
				GraphicArgbColor = GetArgbColor(AlphaZeroDurationText, 0, 255, 0),
				GraphicType = EventMarkerGraphicType.VerticalLine,
				TextPositionType = VerticalAlignmentType.Bottom,
				FontFamily = "Segoe UI",
				FontSize = 18,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Starts five flag and event settings, through MagentaPhoticFlag, that share one
			// pattern: opaque text and an underline of the same RGB at alpha 204, in font size 18,
			// with no TextPositionType. Here red gives 0xFFFF0000 for the text and 0xCCFF0000 for
			// the underline.
			RedFlagPair = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionRedFlagDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 255, 0, 0),
				GraphicArgbColor = GetArgbColor(AlphaIntervalUnderline, 255, 0, 0),
				GraphicType = EventMarkerGraphicType.Underline,
				FontFamily = "Segoe UI",
				FontSize = 18,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Cyan follows the same pattern: 0xFF00FFFF for the text and 0xCC00FFFF for the
			// underline.
			CyanEventA = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionEventADescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 0, 255, 255),
				GraphicArgbColor = GetArgbColor(AlphaIntervalUnderline, 0, 255, 255),
				GraphicType = EventMarkerGraphicType.Underline,
				FontFamily = "Segoe UI",
				FontSize = 18,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Uses the same green RGB as DigitalTrigger, but draws an underline at alpha 204
			// (0xCC00FF00) rather than an opaque vertical line.
			GreenEventB = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionEventBDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 0, 255, 0),
				GraphicArgbColor = GetArgbColor(AlphaIntervalUnderline, 0, 255, 0),
				GraphicType = EventMarkerGraphicType.Underline,
				FontFamily = "Segoe UI",
				FontSize = 18,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// The literal 000 is plain decimal zero, because C# has no octal literals, so the
			// colour is R 255, G 153, B 0. That packs to 0xFFFF9900 for the text and 0xCCFF9900
			// for the underline.
			OrangeMapFlag = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionMapFlagDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 255, 153, 000),
				GraphicArgbColor = GetArgbColor(AlphaIntervalUnderline, 255, 153, 000),
				GraphicType = EventMarkerGraphicType.Underline,
				FontFamily = "Segoe UI",
				FontSize = 18,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Magenta text, 0xFFFF00FF, with an underline at 0xCCFF00FF.
			MagentaPhoticFlag = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionMagentaPhoticDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 255, 0, 255),
				GraphicArgbColor = GetArgbColor(AlphaIntervalUnderline, 255, 0, 255),
				GraphicType = EventMarkerGraphicType.Underline,
				FontFamily = "Segoe UI",
				FontSize = 18,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Starts a run of eleven settings, EyesOpen through Attention, whose values match
			// except for Description. Each has opaque dark blue text and vertical line,
			// 0xFF0000C0, in font size 11. Each is a separate initializer, so changing the colour
			// for the whole run means editing all eleven.
			EyesOpen = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionEyesOpenDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 192),
				GraphicArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 192),
				GraphicType = EventMarkerGraphicType.VerticalLine,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Same values as EyesOpen; only the description differs.
			EyesClosed = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionEyesClosedDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 192),
				GraphicArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 192),
				GraphicType = EventMarkerGraphicType.VerticalLine,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Same dark blue vertical line and font size 11 as the rest of the run.
			Hyperventilation = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionHyperventilationDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 192),
				GraphicArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 192),
				GraphicType = EventMarkerGraphicType.VerticalLine,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Same values as EyesOpen; only the description differs.
			Movement = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionMovementDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 192),
				GraphicArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 192),
				GraphicType = EventMarkerGraphicType.VerticalLine,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Same values as EyesOpen; only the description differs.
			Artefact = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionArtefactDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 192),
				GraphicArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 192),
				GraphicType = EventMarkerGraphicType.VerticalLine,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Same values as the rest of the run. The detected variant below uses red text and a
			// cyan fill, so the two appear differently.
			Seizure = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionSeizureDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 192),
				GraphicArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 192),
				GraphicType = EventMarkerGraphicType.VerticalLine,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Same values as EyesOpen; only the description differs.
			Sleep = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionSleepDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 192),
				GraphicArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 192),
				GraphicType = EventMarkerGraphicType.VerticalLine,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Same values as EyesOpen; only the description differs.
			Speaking = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionSpeakingDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 192),
				GraphicArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 192),
				GraphicType = EventMarkerGraphicType.VerticalLine,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Same values as EyesOpen; only the description differs.
			PainStimulus = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionPainStimulusDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 192),
				GraphicArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 192),
				GraphicType = EventMarkerGraphicType.VerticalLine,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Same values as EyesOpen; only the description differs.
			AcousticStimulus = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionAcousticStimulusDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 192),
				GraphicArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 192),
				GraphicType = EventMarkerGraphicType.VerticalLine,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Last of the eleven identical dark blue vertical line settings.
			Attention = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionAttentionDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 192),
				GraphicArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 192),
				GraphicType = EventMarkerGraphicType.VerticalLine,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Starts the detection settings, through HfoSpike, which all have opaque red text,
			// 0xFFFF0000, and a graphic at alpha 48 in font size 11. Here the fill rectangle is
			// cyan: GetArgbColor(48, 0, 255, 255) gives 0x3000FFFF.
			SeizureDetected = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionSeizureDetectedDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 255, 0, 0),
				GraphicArgbColor = GetArgbColor(AlphaIntervalFillRectangle, 000, 255, 255),
				GraphicType = EventMarkerGraphicType.FillRectangle,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// The graphic colour is red at alpha 48, 0x30FF0000, and it is paired with a vertical
			// line rather than a rectangle.
			ResolvedSpikeDetected = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionResolvedSpikeDetectedDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 255, 0, 0),
				GraphicArgbColor = GetArgbColor(AlphaIntervalFillRectangle, 255, 000, 000),
				GraphicType = EventMarkerGraphicType.VerticalLine,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Green fill at alpha 48, 0x3000FF00.
			SpikeBurstDetected = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionSpikeBurstDetectedDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 255, 0, 0),
				GraphicArgbColor = GetArgbColor(AlphaIntervalFillRectangle, 000, 255, 000),
				GraphicType = EventMarkerGraphicType.FillRectangle,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Blue fill at alpha 48, 0x300000FF.
			RhythmicBurstDetected = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionRhythmicBurstDetectedDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 255, 0, 0),
				GraphicArgbColor = GetArgbColor(AlphaIntervalFillRectangle, 000, 000, 255),
				GraphicType = EventMarkerGraphicType.FillRectangle,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// The four HFO settings repeat the fill colours of the four detected settings above in
			// the same order: cyan, red, green, blue. Each is drawn as a filled rectangle. Here
			// the fill is cyan, 0x3000FFFF.
			HfoGamma = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionHfoGammaDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 255, 0, 0),
				GraphicArgbColor = GetArgbColor(AlphaIntervalFillRectangle, 000, 255, 255),
				GraphicType = EventMarkerGraphicType.FillRectangle,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Red fill, 0x30FF0000. Unlike ResolvedSpikeDetected, which has the same colour, this
			// one draws a filled rectangle.
			HfoRipple = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionHfoRippleDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 255, 0, 0),
				GraphicArgbColor = GetArgbColor(AlphaIntervalFillRectangle, 255, 000, 000),
				GraphicType = EventMarkerGraphicType.FillRectangle,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Green fill, 0x3000FF00.
			HfoFastRipple = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionHfoFastRippleDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 255, 0, 0),
				GraphicArgbColor = GetArgbColor(AlphaIntervalFillRectangle, 000, 255, 000),
				GraphicType = EventMarkerGraphicType.FillRectangle,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Blue fill, 0x300000FF.
			HfoSpike = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionHfoSpikeDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 255, 0, 0),
				GraphicArgbColor = GetArgbColor(AlphaIntervalFillRectangle, 000, 000, 255),
				GraphicType = EventMarkerGraphicType.FillRectangle,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Starts ten respiration settings, through RespirationFlowLimitation, whose values
			// match except for Description. Each has opaque red text and a green fill rectangle at
			// alpha 48 (0x3000FF00) in font size 11. On screen they differ only by their text.
			RespirationObstructiveApnea = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionObstructiveApneaDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 255, 0, 0),
				GraphicArgbColor = GetArgbColor(AlphaIntervalFillRectangle, 000, 255, 000),
				GraphicType = EventMarkerGraphicType.FillRectangle,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Same values as RespirationObstructiveApnea.
			RespirationCentralApnea = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionCentralApneaDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 255, 0, 0),
				GraphicArgbColor = GetArgbColor(AlphaIntervalFillRectangle, 000, 255, 000),
				GraphicType = EventMarkerGraphicType.FillRectangle,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Same values as RespirationObstructiveApnea.
			RespirationMixedApnea = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionMixedApneaDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 255, 0, 0),
				GraphicArgbColor = GetArgbColor(AlphaIntervalFillRectangle, 000, 255, 000),
				GraphicType = EventMarkerGraphicType.FillRectangle,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Same values as RespirationObstructiveApnea.
			RespirationNotClassifiedApnea = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionNotClassifiedApneaDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 255, 0, 0),
				GraphicArgbColor = GetArgbColor(AlphaIntervalFillRectangle, 000, 255, 000),
				GraphicType = EventMarkerGraphicType.FillRectangle,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// The hypopnea settings use exactly the same colours as the apnea settings above.
			RespirationObstructiveHypopnea = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionObstructiveHypopneaDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 255, 0, 0),
				GraphicArgbColor = GetArgbColor(AlphaIntervalFillRectangle, 000, 255, 000),
				GraphicType = EventMarkerGraphicType.FillRectangle,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Same values as RespirationObstructiveApnea.
			RespirationCentralHypopnea = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionCentralHypopneaDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 255, 0, 0),
				GraphicArgbColor = GetArgbColor(AlphaIntervalFillRectangle, 000, 255, 000),
				GraphicType = EventMarkerGraphicType.FillRectangle,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Same values as RespirationObstructiveApnea.
			RespirationMixedHypopnea = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionMixedHypopneaDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 255, 0, 0),
				GraphicArgbColor = GetArgbColor(AlphaIntervalFillRectangle, 000, 255, 000),
				GraphicType = EventMarkerGraphicType.FillRectangle,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Same values as RespirationObstructiveApnea.
			RespirationNotClassifiedHypopnea = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionNotClassifiedHypopneaDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 255, 0, 0),
				GraphicArgbColor = GetArgbColor(AlphaIntervalFillRectangle, 000, 255, 000),
				GraphicType = EventMarkerGraphicType.FillRectangle,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Same values as RespirationObstructiveApnea.
			RespirationPeriodicalBreathing = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionPeriodicalBreathingDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 255, 0, 0),
				GraphicArgbColor = GetArgbColor(AlphaIntervalFillRectangle, 000, 255, 000),
				GraphicType = EventMarkerGraphicType.FillRectangle,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Last of the ten matching respiration settings.
			RespirationFlowLimitation = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionFlowLimitationDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 255, 0, 0),
				GraphicArgbColor = GetArgbColor(AlphaIntervalFillRectangle, 000, 255, 000),
				GraphicType = EventMarkerGraphicType.FillRectangle,
				FontFamily = "Segoe UI",
				FontSize = 11,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Starts six scoring settings, through ScoringArousal, which share opaque blue text
			// (0xFF0000FF) and a blue fill at alpha 48 (0x300000FF) in font size 18. Only
			// Description tells them apart.
			ScoringWake = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionWakeDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 255),
				GraphicArgbColor = GetArgbColor(AlphaIntervalFillRectangle, 000, 000, 255),
				GraphicType = EventMarkerGraphicType.FillRectangle,
				FontFamily = "Segoe UI",
				FontSize = 18,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Same values as ScoringWake.
			ScoringRem = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionRemDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 255),
				GraphicArgbColor = GetArgbColor(AlphaIntervalFillRectangle, 000, 000, 255),
				GraphicType = EventMarkerGraphicType.FillRectangle,
				FontFamily = "Segoe UI",
				FontSize = 18,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Same values as ScoringWake.
			ScoringN1 = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionN1Description,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 255),
				GraphicArgbColor = GetArgbColor(AlphaIntervalFillRectangle, 000, 000, 255),
				GraphicType = EventMarkerGraphicType.FillRectangle,
				FontFamily = "Segoe UI",
				FontSize = 18,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Same values as ScoringWake.
			ScoringN2 = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionN2Description,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 255),
				GraphicArgbColor = GetArgbColor(AlphaIntervalFillRectangle, 000, 000, 255),
				GraphicType = EventMarkerGraphicType.FillRectangle,
				FontFamily = "Segoe UI",
				FontSize = 18,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Same values as ScoringWake.
			ScoringN3 = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionN3Description,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 255),
				GraphicArgbColor = GetArgbColor(AlphaIntervalFillRectangle, 000, 000, 255),
				GraphicType = EventMarkerGraphicType.FillRectangle,
				FontFamily = "Segoe UI",
				FontSize = 18,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Last of the six filled scoring settings. The two lights settings after it use
			// vertical lines instead.
			ScoringArousal = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionArousalDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 000, 000, 255),
				GraphicArgbColor = GetArgbColor(AlphaIntervalFillRectangle, 000, 000, 255),
				GraphicType = EventMarkerGraphicType.FillRectangle,
				FontFamily = "Segoe UI",
				FontSize = 18,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Magenta text and vertical line are both opaque, 0xFFFF00FF, in font size 18.
			ScoringLightsOut = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionLightsOutDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 255, 000, 255),
				GraphicArgbColor = GetArgbColor(AlphaZeroDurationText, 255, 000, 255),
				GraphicType = EventMarkerGraphicType.VerticalLine,
				FontFamily = "Segoe UI",
				FontSize = 18,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};

			// Same values as ScoringLightsOut; only the description differs.
			ScoringLightsOn = new EventMarkerUserSetting
			{
				Description = EventMarkerDefinitionPredefined.EventMarkerDefinitionLightsOnDescription,
				TextArgbColor = GetArgbColor(AlphaZeroDurationText, 255, 000, 255),
				GraphicArgbColor = GetArgbColor(AlphaZeroDurationText, 255, 000, 255),
				GraphicType = EventMarkerGraphicType.VerticalLine,
				FontFamily = "Segoe UI",
				FontSize = 18,
				VisualizationType = EventMarkerVisualizationType.TextAndGraphic
			};
		}

		/// <summary>
		/// Packs four channel bytes into one value laid out as 0xAARRGGBB. Each byte is promoted to
		/// int, shifted to its position (alpha 24 bits, red 16, green 8, blue 0) and ORed together.
		/// When alpha is 128 or more the int is negative, and the cast to uint keeps the same bit
		/// pattern in the default unchecked context. For example, GetArgbColor(204, 0, 192, 0)
		/// gives 0xCC000000 | 0x00000000 | 0x0000C000 | 0x00 = 0xCC00C000.
		/// </summary>
		private static uint GetArgbColor(byte A, byte R, byte G, byte B) => (uint)(A << 24 | R << 16 | G << 8 | B);
	}
}
