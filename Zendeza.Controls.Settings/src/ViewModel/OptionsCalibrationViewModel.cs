/*
 * Derives a screen calibration, pixels per centimetre on each axis, from the primary screen size,
 * and keeps it linked both ways with a diagonal size and a vertical-to-horizontal ratio. Setting
 * either PixelPerCm value recomputes DiagonalSize and YXRatio, and setting either of those
 * recomputes the PixelPerCm values. Initialize must run first, because DiagonalPixels stays 0
 * until then and SetDiagonalSize does nothing while it is 0. Load and Save move the three stored
 * values through the settings service.
 */
using System.Reflection;
using System.Resources;
using System.Windows;
using Common.Logging;
using DevExpress.Mvvm;
using Zendeza.Controls.Settings.Abstractions;
using Zendeza.Framework.Settings.Abstractions;
using Zendeza.Framework.Utility;
using Zendeza.Services.Settings;
using Zendeza.Services.Settings.Eeg;
using Zendeza.Services.Settings.Objects;

namespace Zendeza.Controls.Settings.ViewModel
{
	public class OptionsCalibrationViewModel : ViewModelBase, IOptionsCalibrationDelegate, ISettingsCategory, ISettingsContainer
	{
		private static readonly ILog Log = LogManager.GetLogger("filelogger");

		private static readonly ResourceManager Resources =
			ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());

		/// <summary>
		/// Set while one side of the link is being written, so setters called from inside do not
		/// recompute the other side back.
		/// </summary>
		private bool DisableEvents;
		private double DiagonalPixels;

		public string Title => Resources.GetString("OptionsCalibration");
		public bool IsSizeInInches
		{
			get => GetProperty(()=>IsSizeInInches);
			set
			{
				SetProperty(()=>IsSizeInInches, value);
				SetDiagonalSize();
			}
		}
		public double PixelPerCmX
		{
			get => GetProperty(()=>PixelPerCmX);
			set
			{
				SetProperty(()=>PixelPerCmX, value);
				SetDiagonalSize();
			}
		}
		public double PixelPerCmY
		{
			get => GetProperty(()=>PixelPerCmY);
			set
			{
				SetProperty(()=>PixelPerCmY, value);
				SetDiagonalSize();
			}
		}
		public string Resolution
		{
			get => GetProperty(()=>Resolution); 
			set => SetProperty(()=>Resolution, value);
		}

		public string AspectRatio
		{
			get => GetProperty(()=>AspectRatio);
			set => SetProperty(()=> AspectRatio, value);
		}

		public decimal DiagonalSize
		{
			get => GetProperty(()=> DiagonalSize);
			set
			{
				SetProperty(()=>DiagonalSize, value);
				SetRulerViewbox();
			}
		}

		public decimal YXRatio
		{
			get => GetProperty(()=> YXRatio);
			set
			{
				SetProperty(()=>YXRatio, value);
				SetRulerViewbox();
			}
		}

		public System.Action<double, double> UpdateRulerDimensions { get; set; }
		public void Initialize()
		{
			SetRulerViewbox();

			double borderHeightX = SystemParameters.PrimaryScreenWidth;
			double borderHeightY = SystemParameters.PrimaryScreenHeight;
			// Diagonal of the primary screen in device-independent units; for 1920 x 1080 it is
			// sqrt(3686400 + 1166400) ≈ 2202.9.
			DiagonalPixels = System.Math.Sqrt(borderHeightX * borderHeightX + borderHeightY * borderHeightY);
			Resolution = string.Format("{0} x {1}", borderHeightX, borderHeightY);
			if (borderHeightY != 0)
			{
				double aspect = borderHeightX / borderHeightY;
				// Known ratios are tested in order and the first within 0.05 wins: 1920 / 1080 ≈
				// 1.778 gives 16:9, while a ratio such as 1.9 that matches none is written as
				// "1.9".
				if (System.Math.Abs(aspect - 1.25) < 0.05)
				{
					AspectRatio = "5:4";
				}
				else if (System.Math.Abs(aspect - 1.33) < 0.05)
				{
					AspectRatio = "4:3";					
				}
				else if (System.Math.Abs(aspect - 1.5) < 0.05)
				{
					AspectRatio = "3:2";
				}
				else if (System.Math.Abs(aspect - 1.6) < 0.05)
				{
					AspectRatio = "16:10";
				}
				else if (System.Math.Abs(aspect - 1.78) < 0.05)
				{
					AspectRatio = "16:9";
				}
				else if (System.Math.Abs(aspect - 2.33) < 0.05)
				{
					AspectRatio = "21:9";
				}
				else if (System.Math.Abs(aspect - 3.56) < 0.05)
				{
					AspectRatio = "32:9";
				}
				else
				{
					AspectRatio = aspect.ToString("0.###");
				}
			}
			else
			{
				AspectRatio = "undefined";
			}
		}
		private void SetDiagonalSize()
		{
			if (this.PixelPerCmX == 0 || this.DiagonalPixels == 0)
			{
				return;
			}

			if (DisableEvents)
			{
				return;
			}

			try
			{
				DisableEvents = true;

				// DiagonalPixels / PixelPerCmX is the diagonal in centimetres, divided by 2.54 for
				// inches: 2202.9 / 40 ≈ 55.07 cm, or ≈ 21.68 in. Both setters re-enter
				// SetRulerViewbox, which skips its recompute under the guard but still reports the
				// ruler size.
				this.DiagonalSize =
					(decimal)(this.IsSizeInInches
					? DiagonalPixels / this.PixelPerCmX / 2.54
					: DiagonalPixels / this.PixelPerCmX);
				this.YXRatio = (decimal)(this.PixelPerCmY / this.PixelPerCmX);
			}
			finally
			{
				DisableEvents = false;
			}
		}

		private void SetRulerViewbox()
		{
			if (DiagonalSize == 0)
			{
				return;
			}

			if (!DisableEvents)
			{
				try
				{
					DisableEvents = true;

					// Converts the diagonal back to centimetres, so PixelPerCmX = DiagonalPixels /
					// cm undoes SetDiagonalSize; PixelPerCmY then follows from YXRatio.
					double diagonal =
						IsSizeInInches
						? (double)(DiagonalSize * 2.54m)
						: (double)DiagonalSize;
					this.PixelPerCmX = (DiagonalPixels / diagonal);
					this.PixelPerCmY = this.PixelPerCmX * (double)YXRatio;
				}
				finally
				{
					DisableEvents = false;
				}
			}

			// Runs even when the guard skipped the recompute, passing pixels per 10 cm on each
			// axis.
			UpdateRulerDimensions?.Invoke(this.PixelPerCmX * 10, this.PixelPerCmY * 10);
		}

		public void Load()
		{
			var currentSettings = IocServiceContainer.GetService<ISettingsService>().GetSetting<MonitorCalibrationSettings>();
			this.Initialize();
			// The unit is set before the pixel densities so each recomputed diagonal uses the
			// stored unit; PixelPerCmY comes last so YXRatio ends up built from both stored
			// values.
			this.IsSizeInInches = currentSettings.SizeInInches;
			this.PixelPerCmX = currentSettings.PixelPerCmX;
			this.PixelPerCmY = currentSettings.PixelPerCmY;
		}

		public void Save()
		{
			var ss = IocServiceContainer.GetService<ISettingsService>();
			MonitorCalibrationSettings settings = new MonitorCalibrationSettings
			{
				SizeInInches = IsSizeInInches,
				PixelPerCmX = PixelPerCmX,
				PixelPerCmY = PixelPerCmY,
			};
			ss.SetSetting(settings);
		}
	}
}
