/*
 * Displays a set of time-domain measures and their spectra in two charts and lets the user place
 * up to two markers on the time chart. Setting DirectData or FftData rebuilds the matching chart
 * through its property-changed callback. The time-chart crosshair handler records the points under
 * the cursor in crosshairPoints, and a double-click copies them into the first or second marker
 * list. DisplayTimeData later moves those markers to the new data by the times kept in their Tag.
 * The FFT frequency range lives in two two-way properties that zoom and scroll write and
 * DisplayFftData clamps and applies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common.Logging;
using DevExpress.Xpf.Charts;
using Zendeza.Controls.Measure.Helpers;
using Zendeza.Controls.Measure.Objects;
using Zendeza.Framework.Utility;

namespace Zendeza.Controls.Measure.View
{
	/// <summary>
	/// Logica di interazione per AdvancedMeasure.xaml
	/// </summary>
    public partial class AdvancedMeasure : UserControl
    {
		#region dependency property

		/// <summary>
		/// Each new value redraws the time chart at once, so the caller only has to assign a new
		/// MeasureDirectData.
		/// </summary>
		public static readonly DependencyProperty DirectDataProperty = DependencyProperty.Register(nameof(DirectData), typeof(MeasureDirectData), typeof(AdvancedMeasure),
			new PropertyMetadata(null, new PropertyChangedCallback((d, e) => (d as AdvancedMeasure).DisplayTimeData(e.NewValue as MeasureDirectData))));
		public MeasureDirectData DirectData
		{
		    get { return (MeasureDirectData)GetValue(DirectDataProperty); }
		    set { SetValue(DirectDataProperty, value); }
		}

		/// <summary>
		/// Each new value rebuilds the spectrum chart through DisplayFftData.
		/// </summary>
		public static readonly DependencyProperty FftDataProperty = DependencyProperty.Register(nameof(FftData), typeof(MeasureFftData), typeof(AdvancedMeasure),
			new PropertyMetadata(null, new PropertyChangedCallback((d, e) => (d as AdvancedMeasure).DisplayFftData(e.NewValue as MeasureFftData))));
		public MeasureFftData FftData
		{
		    get { return (MeasureFftData)GetValue(FftDataProperty); }
		    set { SetValue(FftDataProperty, value); }
		}

		/// <summary>
		/// Upper edge of the visible FFT X range, in Hz; DisplayFftData lowers it to half the
		/// sampling frequency, and zoom or scroll overwrite it.
		/// </summary>
		public static readonly DependencyProperty FftFrequencyMaxProperty = DependencyProperty.Register(nameof(FftFrequencyMax), typeof(double), typeof(AdvancedMeasure),
			new FrameworkPropertyMetadata(32.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
		[Category("Custom")]
		public double FftFrequencyMax
		{
		    get { return (double)GetValue(FftFrequencyMaxProperty); }
		    set { SetValue(FftFrequencyMaxProperty, value); }
		}

		/// <summary>
		/// Lower edge of the visible FFT X range, in Hz; DisplayFftData moves it below
		/// FftFrequencyMax when it is not already lower.
		/// </summary>
		public static readonly DependencyProperty FftFrequencyMinProperty = DependencyProperty.Register(nameof(FftFrequencyMin), typeof(double), typeof(AdvancedMeasure),
			new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
		[Category("Custom")]
		public double FftFrequencyMin
		{
		    get { return (double)GetValue(FftFrequencyMinProperty); }
		    set { SetValue(FftFrequencyMinProperty, value); }
		}

		#endregion

		#region private fields


		/// <summary>
		/// Localized label texts, read once in the constructor and used in the crosshair headers
		/// and marker readouts.
		/// </summary>
		private readonly string stringPosition;
		private readonly string stringFrequency;
		private readonly string stringPeakToPeak;

		/// <summary>
		/// Sample count at the last X zoom reset; DisplayTimeData only updates it when the length
		/// has moved far enough to reset the zoom again.
		/// </summary>
		private int oldDataLength;

		private readonly System.Windows.Media.FontFamily fontFamilyCrosshairLabel = new System.Windows.Media.FontFamily("Courier New");

		/// <summary>
		/// Points under the time-chart crosshair, in element order; refilled on each crosshair draw
		/// and read by the double-click handler.
		/// </summary>
		private readonly List<SeriesPoint> crosshairPoints = new List<SeriesPoint>();
		/// <summary>
		/// Points of the first and second marker, one per measure in the same order as Measures; an
		/// empty list means that marker is not set.
		/// </summary>
		private readonly List<SeriesPoint> firstMarkerPoints = new List<SeriesPoint>();
		private readonly List<SeriesPoint> secondMarkerPoints = new List<SeriesPoint>();

		/// <summary>
		/// Time formats built with the UI culture's decimal separator when the control is created;
		/// later culture changes do not affect them.
		/// </summary>
		private readonly string millisecondConversionFormat = $"HH:mm:ss{Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator}fff";
		private readonly string millisecondConversionFormat2 = $"HH:mm:ss{Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator}f";
		private readonly string millisecondConversionFormat3 = $"ss{Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator}fff";

		/// <summary>
		/// Each handler below passes ex.Message as the {0} argument, since the doubled braces in
		/// the interpolated string leave a literal placeholder.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger("filelogger");


		#endregion

		public AdvancedMeasure()
		{
			InitializeComponent();

		    ResourceManager resourceManager = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());
			// The three strings must be loaded here because the fields are readonly.
			this.stringPosition = resourceManager.GetString("StrPosition");
			this.stringFrequency = resourceManager.GetString("StrFrequency");
			this.stringPeakToPeak = resourceManager.GetString("StrPeakToPeak");

		    this.Loaded += AdvancedMeasure_Loaded;
		}

		/// <summary>
		/// Resets the time chart's X zoom once the visual tree exists, with the same call
		/// DisplayTimeData uses when the data length changes a lot.
		/// </summary>
		private void AdvancedMeasure_Loaded(object sender, RoutedEventArgs e)
		{
			((XYDiagram2D)this.timeDataChart.Diagram).SetAxisXZoomRatio(0);
		}

		/// <summary>
		/// Rebuilds one line series per measure, sets the min and max value displays and the X
		/// labels, then moves any marker to the new data or hides it.
		/// </summary>
		private void DisplayTimeData(MeasureDirectData measureDirectData)
		{
			try
			{
				var diagram = (XYDiagram2D)timeDataChart.Diagram;
				this.directDataMaxValue.Visible = false;
				this.directDataMinValue.Visible = false;
				// Old series are removed first, so an empty input leaves a blank, non-interactive
				// chart.
				diagram.Series.Clear();

				if (measureDirectData == null || measureDirectData.Measures.Count == 0 || measureDirectData.Measures.First().Data == null)
				{
					this.oldDataLength = 0;
					this.timeDataChart.IsHitTestVisible = false;
					diagram.AxisX.CustomLabels.Clear();
					return;
				}

				// The zoom is kept unless the length changes by more than 10% of the new length,
				// with at least 2 samples; e.g. from 1000 to 1050 the difference is 50 against a
				// limit of 105 and the zoom stays, while 1000 to 1200 gives 200 against 120 and
				// resets it.
				if (Math.Abs(this.oldDataLength - measureDirectData.Measures.First().Data.Length) > Math.Max(measureDirectData.Measures.First().Data.Length * 0.1, 2))
				{
					this.oldDataLength = measureDirectData.Measures.First().Data.Length;
					diagram.SetAxisXZoomRatio(0);
				}

				double yMin = double.MaxValue;
				double yMax = double.MinValue;

				foreach (SingleMeasure singleMeasure in measureDirectData.Measures)
				{
					LineSeries2D series = new LineSeries2D
					{
						ArgumentDataMember = nameof(Tuple<double, double>.Item1),
						ValueDataMember = nameof(Tuple<double, double>.Item2),
						LineStyle = new LineStyle { Thickness = 1, LineJoin = PenLineJoin.Round },
						MarkerVisible = false
					};

					// The min and max cover every measure, so both value displays span the whole
					// set.
					yMax = Math.Max(yMax, singleMeasure.Data.Max());
					yMin = Math.Min(yMin, singleMeasure.Data.Min());

					// The X value is the sample index, not a time; times appear only through the
					// custom labels and the crosshair text.
					Tuple<int, double>[] tuples = new Tuple<int, double>[singleMeasure.Data.Length];
					for (int i = 0; i < tuples.Length; i++)
					{
						tuples[i] = new Tuple<int, double>(i, singleMeasure.Data[i]);
					}

					series.DataSource = tuples.ToList();

					diagram.Series.Add(series);
				}

                diagram.AxisX.CustomLabels.Clear();
				int count = measureDirectData.Measures.First().Data.Length;
				// Puts about five labels across the data: with 1000 samples the step is 200,
				// giving labels at 0, 200, 400, 600 and 800; below 5 samples the step falls back
				// to 1 so the loop still advances.
				for (int i = 0; i < count; i += count / 5 == 0 ? 1 : count / 5)
				{
                    DateTime measureTime = Helpers.Helper.IndexToPosition(measureDirectData.LeftCursor, measureDirectData.RightCursor, i, count);
                    // Only the first label shows hours and minutes; the others show seconds and
                    // milliseconds.
                    diagram.AxisX.CustomLabels.Add(new CustomAxisLabel(i, measureTime.ToString(i == 0 ? this.millisecondConversionFormat2 : this.millisecondConversionFormat3)));
				}

				this.directDataMaxValue.Value = yMax;
				this.directDataMinValue.Value = yMin;
				this.directDataMaxValue.Visible = true;
				this.directDataMinValue.Visible = true;
				this.timeDataChart.IsHitTestVisible = true;

				// DirectData already holds the new value here, because this runs from its change
				// callback, so the cursors and lengths match measureDirectData.
				if (this.marker1.Visible)
				{
					DateTime measureTime = (DateTime)this.marker1.Tag;
					// A marker survives only if its time lies strictly between the two cursors;
					// its index is then recomputed for the new sample count.
					if (measureTime > this.DirectData.LeftCursor && measureTime < this.DirectData.RightCursor)
					{
						int index = Helpers.Helper.PositionToIndex(this.DirectData.LeftCursor, this.DirectData.RightCursor, measureTime, this.DirectData.Measures[0].Data.Length);
						this.marker1.Value = index.ToString();
						this.firstMarkerPoints.Clear();
                        this.firstMarkerPoints.AddRange(measureDirectData.Measures.Select(d => new SeriesPoint(index, d.Data[index])));
					}
					else
					{
						this.marker1.Visible = false;
						this.firstMarkerPoints.Clear();
					}
				}

				if (this.marker2.Visible)
				{
					DateTime measureTime = (DateTime)this.marker2.Tag;
					if (measureTime > this.DirectData.LeftCursor && measureTime < this.DirectData.RightCursor)
					{
						// When the first marker was just dropped, the second one takes its place
						// so a single marker is always the first one.
						if (this.marker1.Visible)
						{
							int index = Helpers.Helper.PositionToIndex(this.DirectData.LeftCursor, this.DirectData.RightCursor, measureTime, this.DirectData.Measures[0].Data.Length);
							this.marker2.Value = index.ToString();
							this.secondMarkerPoints.Clear();
							this.secondMarkerPoints.AddRange(measureDirectData.Measures.Select(d => new SeriesPoint(index, d.Data[index])));
						}
						else
						{
							int index = Helpers.Helper.PositionToIndex(this.DirectData.LeftCursor, this.DirectData.RightCursor, measureTime, this.DirectData.Measures[0].Data.Length);
							this.marker1.Value = index.ToString();
							this.marker1.Tag = measureTime;
							this.firstMarkerPoints.Clear();
							this.firstMarkerPoints.AddRange(measureDirectData.Measures.Select(d => new SeriesPoint(index, d.Data[index])));
							this.marker1.Visible = true;
							this.marker2.Visible = false;
							this.secondMarkerPoints.Clear();
						}
					}
					else
					{
						this.marker2.Visible = false;
						this.secondMarkerPoints.Clear();
					}
				}
			}
			catch (Exception ex)
			{
				log.ErrorFormat($@"{nameof(AdvancedMeasure)}->{nameof(DisplayTimeData)} failed: {{0}}", ex.Message);
			}
		}

		/// <summary>
		/// Draws one line per spectrum, marks the highest value over all of them with a red
		/// labelled point, and applies the clamped frequency range to the X axis.
		/// </summary>
		private void DisplayFftData(MeasureFftData measureFftData)
		{
			try
			{
                var diagram = (XYDiagram2D)this.fftDataChart.Diagram;
				diagram.Series.Clear();

                if (measureFftData == null || measureFftData.Ffts.Count == 0)
				{
					this.fftDataChart.IsHitTestVisible = false;
					return;
				}

				// The first spectrum with a positive sampling frequency sets the Nyquist limit;
				// without one the chart is left cleared but its hit-test setting unchanged.
				var sampleFft = measureFftData.Ffts.FirstOrDefault(fft => fft.SamplingFrequency > 0);
				if (sampleFft == null)
				{
					return;
				}

				// For example, a sampling frequency of 64 Hz caps FftFrequencyMax at 32 Hz, and if
				// FftFrequencyMin were 40 it becomes 31.
				var frequencyMax = sampleFft.SamplingFrequency / 2.0;
				if (this.FftFrequencyMax > frequencyMax)
				{
					this.FftFrequencyMax = frequencyMax;
				}
				if (this.FftFrequencyMin >= this.FftFrequencyMax)
				{
					this.FftFrequencyMin = Math.Max(0, this.FftFrequencyMax - 1);
				}

				// The peak search starts at zero, so if no value is positive the red point stays
				// at frequency 0 with value 0.
				double max = 0.0, frequency = 0.0;
				foreach (SingleFft fft in measureFftData.Ffts)
				{
					if (fft == null || fft.Data == null || fft.Data.Length == 0)
					{
						continue;
					}

					LineSeries2D series = new LineSeries2D
					{
						ArgumentDataMember = nameof(Tuple<double, double>.Item1),
						ValueDataMember = nameof(Tuple<double, double>.Item2),
						LineStyle = new LineStyle { Thickness = 1, LineJoin = PenLineJoin.Round },
						MarkerVisible = false
					};

					var tuples = new List<Tuple<double, double>>(fft.Data.Length);
					// Bin width in Hz, taking the data as spanning zero to half the sampling
					// frequency; e.g. 256 Hz over 128 bins gives 1 Hz, so bin 10 is drawn at 10
					// Hz.
					double coefficient = 0.5 * fft.SamplingFrequency / fft.Data.Length;
					for (int i = 0; i < fft.Data.Length; i++)
					{
						// Strictly greater, so on equal peaks the first bin found, across all
						// spectra, is kept.
						if (max < fft.Data[i])
						{
							max = fft.Data[i];
							frequency = i * coefficient;
						}
						tuples.Add(new Tuple<double, double>(i * coefficient, fft.Data[i]));
					}

					series.DataSource = tuples;

					diagram.Series.Add(series);
				}

				var pointSeries = new PointSeries2D
				{
					ArgumentDataMember = nameof(Tuple<double, double>.Item1),
					ValueDataMember = nameof(Tuple<double, double, Color>.Item2),
					ColorDataMember = nameof(Tuple<double, double, Color>.Item3),
					CrosshairEnabled = false,
					LabelsVisibility = true,
					Label = new SeriesLabel(),
					MarkerSize = 10,
				};

				pointSeries.Label.ResolveOverlappingMode = ResolveOverlappingMode.HideOverlapped;
				// The label shows the peak value and its frequency, using the squared unit per Hz
				// that the crosshair also uses.
				pointSeries.Label.TextPattern = $"{{V:0.###}} {Helpers.Helper.UnitOfMeasureToString(measureFftData.UnitOfMeasure, VoltageUnitDivisor.MicroVolt)}²/Hz @ {{A:0.###}} Hz";

				pointSeries.DataSource = new List<Tuple<double, double, Color>> { new Tuple<double, double, Color>(frequency, max, Colors.Red) };

				diagram.Series.Add(pointSeries);

				diagram.AxisY.ActualVisualRange.SetAuto();
                // The X range comes from the two properties, so a range set by zoom or scroll is
                // kept after new data arrives.
                diagram.AxisX.ActualVisualRange.SetMinMaxValues(FftFrequencyMin, FftFrequencyMax);

				this.fftDataChart.IsHitTestVisible = true;
			}
			catch (Exception ex)
			{
				log.ErrorFormat($@"{nameof(AdvancedMeasure)}->{nameof(DisplayFftData)} failed: {{0}}", ex.Message);
			}
		}

		/// <summary>
		/// Builds the time-chart crosshair text: the header gives the time under the cursor, and
		/// each series line gives its value plus, once a marker exists, a peak-to-peak difference
		/// and time delta.
		/// </summary>
		private void timeDataSeries_CustomDrawCrosshair(object sender, CustomDrawCrosshairEventArgs e)
		{
			// Cleared before any check, so when the guard fails a double-click finds no points and
			// places no marker.
			this.crosshairPoints.Clear();

			try
			{
				if (e.CrosshairElementGroups != null && e.CrosshairElementGroups.Count > 0 && this.DirectData != null && this.DirectData.Measures != null && this.DirectData.Measures.Count > 0)
				{
					foreach (CrosshairElementGroup crosshairGroup in e.CrosshairElementGroups)
					{
						((CrosshairTemplatedLabelElement)crosshairGroup.HeaderElement).CrosshairLabelTemplate = FindResource("crosshairHeaderTemplate") as DataTemplate;

						// The argument is the sample index, which is turned back into a time
						// between the two cursors.
						int xIndex = (int)crosshairGroup.CrosshairElements.First().SeriesPoint.NumericalArgument;
                        DateTime xTime = Helpers.Helper.IndexToPosition(this.DirectData.LeftCursor, this.DirectData.RightCursor, xIndex, this.DirectData.Measures[0].Data.Length);
						crosshairGroup.HeaderElement.Text = $"{this.stringPosition}: {xTime.ToString(this.millisecondConversionFormat)}";

						// The i-th element is paired with Measures[i] and with the i-th marker
						// point, so this relies on the elements coming in series order with one
						// per measure.
						for (int i = 0; i < crosshairGroup.CrosshairElements.Count; i++)
						{
							CrosshairElement element = crosshairGroup.CrosshairElements[i];
							if (element?.SeriesPoint != null)
							{
								this.crosshairPoints.Add(element.SeriesPoint);

								StringBuilder stringBuilder = new StringBuilder();

								stringBuilder.AppendFormat("{0,-11}{1,12}",
									this.DirectData.Measures[i].Derivation + ":",
                                    Helpers.Helper.FormatValue(element.SeriesPoint.Value, this.DirectData.UnitOfMeasure));

								// With both markers set the readout compares the two markers; with
								// only the first it compares that marker with the crosshair point.
								if (this.firstMarkerPoints.Count > 0)
								{
									double difference = 0.0;
									TimeSpan delta = TimeSpan.Zero;
									DateTime firstTime = Helpers.Helper.IndexToPosition(this.DirectData.LeftCursor, this.DirectData.RightCursor, (int)this.firstMarkerPoints[i].NumericalArgument, this.DirectData.Measures[0].Data.Length);
									if (this.secondMarkerPoints.Count > 0)
									{
										difference = Math.Abs(this.firstMarkerPoints[i].Value - this.secondMarkerPoints[i].Value);
										delta = Helpers.Helper.IndexToPosition(this.DirectData.LeftCursor, this.DirectData.RightCursor, (int)this.secondMarkerPoints[i].NumericalArgument, this.DirectData.Measures[0].Data.Length) - firstTime;
									}
									else
									{
										difference = Math.Abs(this.firstMarkerPoints[i].Value - this.crosshairPoints[i].Value);
										delta = xTime - firstTime;
									}

									// Duration makes the delta positive whichever point comes
									// first.
									stringBuilder.AppendFormat(",  {0}: {1,12}, ∆T: {2,5:0.###}s", 
										this.stringPeakToPeak, 
                                        Helpers.Helper.FormatValue(difference, this.DirectData.UnitOfMeasure), 
										delta.Duration().TotalSeconds);
								}

								((CrosshairLabelElementBase)element.LabelElement).Text = stringBuilder.ToString();
								((CrosshairLabelElementBase)element.LabelElement).FontFamily = this.fontFamilyCrosshairLabel;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				log.ErrorFormat($@"{nameof(AdvancedMeasure)}->{nameof(timeDataSeries_CustomDrawCrosshair)} failed: {{0}}", ex.Message);
			}
		}

		/// <summary>
		/// Formats the spectrum crosshair: the header shows the frequency, and each line shows the
		/// series' Derivation and its value in the squared unit per Hz.
		/// </summary>
		private void fftDataChart_CustomDrawCrosshair(object sender, CustomDrawCrosshairEventArgs e)
		{
			try
			{
				if (e.CrosshairElementGroups != null && e.CrosshairElementGroups.Count > 0 && this.FftData != null && this.FftData.Ffts != null && this.FftData.Ffts.Count > 0)
				{
					foreach (CrosshairElementGroup crosshairGroup in e.CrosshairElementGroups)
					{
						((CrosshairTemplatedLabelElement)crosshairGroup.HeaderElement).CrosshairLabelTemplate = FindResource("crosshairHeaderTemplate") as DataTemplate;
						crosshairGroup.HeaderElement.Text = string.Format("{0}: {1,5:0.###}Hz", this.stringFrequency, crosshairGroup.CrosshairElements.First().SeriesPoint.NumericalArgument);

						for (int i = 0; i < crosshairGroup.CrosshairElements.Count; i++)
						{
							CrosshairElement element = crosshairGroup.CrosshairElements[i];
							if (element?.SeriesPoint != null)
							{
								((CrosshairLabelElementBase)element.LabelElement).Text = string.Format("{0,-11}{1,10:0.##}{2}²/Hz",
									this.FftData.Ffts[i].Derivation + ":",
									element.SeriesPoint.Value, 
                                    Helpers.Helper.UnitOfMeasureToString(this.FftData.UnitOfMeasure, VoltageUnitDivisor.MicroVolt));

								((CrosshairLabelElementBase)element.LabelElement).FontFamily = this.fontFamilyCrosshairLabel;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				log.ErrorFormat($@"{nameof(AdvancedMeasure)}->{nameof(fftDataChart_CustomDrawCrosshair)} failed: {{0}}", ex.Message);
			}
		}

		/// <summary>
		/// Each double-click on the time chart moves through three states: set the first marker,
		/// set the second marker, then clear both.
		/// </summary>
		private void TimeDataChart_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			try
			{
                // Without a crosshair draw before the click there is no point to mark.
                if (this.crosshairPoints.Count == 0)
                {
                    return;
                }

			    var diagram = (XYDiagram2D)this.timeDataChart.Diagram;

                if (this.firstMarkerPoints.Count == 0)
                {
                    this.firstMarkerPoints.AddRange(this.crosshairPoints);
                    this.marker1.Value = this.crosshairPoints.First().Argument;
                    // Value holds the sample index as a string; the Tag keeps the matching time,
                    // which DisplayTimeData uses to move the marker when new data arrives.
                    this.marker1.Tag = Helpers.Helper.IndexToPosition(this.DirectData.LeftCursor, this.DirectData.RightCursor, int.Parse((string)this.marker1.Value), this.DirectData.Measures[0].Data.Length);
                    this.marker1.Visible = true;
                }
                else if (this.secondMarkerPoints.Count == 0)
                {
                    this.secondMarkerPoints.AddRange(this.crosshairPoints);
                    this.marker2.Value = this.crosshairPoints.First().Argument;
                    this.marker2.Tag = Helpers.Helper.IndexToPosition(this.DirectData.LeftCursor, this.DirectData.RightCursor, int.Parse((string)this.marker2.Value), this.DirectData.Measures[0].Data.Length);
                    this.marker2.Visible = true;
                }
                else
                {
                    this.firstMarkerPoints.Clear();
                    this.secondMarkerPoints.Clear();
                    this.marker1.Visible = false;
                    this.marker2.Visible = false;
                }
			}
			catch (Exception ex)
			{
				log.ErrorFormat($@"{nameof(AdvancedMeasure)}->{nameof(TimeDataChart_MouseDoubleClick)} failed: {{0}}", ex.Message);
			}
		}

		/// <summary>
		/// Copies the zoomed X range back to the two-way properties so the next DisplayFftData
		/// keeps it.
		/// </summary>
		private void FftDiagram_Zoom(object sender, XYDiagram2DZoomEventArgs e)
		{
			try
			{
				this.FftFrequencyMax = e.NewXRange.Max;
				this.FftFrequencyMin = e.NewXRange.Min;
			}
			catch (Exception ex)
			{
				log.ErrorFormat($@"{nameof(AdvancedMeasure)}->{nameof(FftDiagram_Zoom)} failed: {{0}}", ex.Message);
			}
		}

		/// <summary>
		/// Does the same for scrolling, so panning the spectrum also survives a data update.
		/// </summary>
		private void FftDiagram_Scroll(object sender, XYDiagram2DScrollEventArgs e)
		{
			try
			{
				this.FftFrequencyMax = e.NewXRange.Max;
				this.FftFrequencyMin = e.NewXRange.Min;
			}
			catch (Exception ex)
			{
				log.ErrorFormat($@"{nameof(AdvancedMeasure)}->{nameof(FftDiagram_Scroll)} failed: {{0}}", ex.Message);
			}
		}
	}
}
