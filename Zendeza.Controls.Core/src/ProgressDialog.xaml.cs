/*
 * Wraps a DevExpress progress bar in a user control whose dependency properties a host can set or
 * bind. Changing IsIndeterminate switches the bar's style settings between a marquee and none, and
 * setting Close to true closes the window that hosts the control. The host window is looked up
 * once, when the control is loaded, so closing depends on that event having run.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;

namespace Zendeza.Controls.Core
{
	public partial class ProgressDialog
	{
		public static readonly DependencyProperty ProgressProperty = DependencyProperty.Register(
			"Progress",
			typeof(double),
			typeof (ProgressDialog),
			new PropertyMetadata(0.0d, (d, e) => { })
			);

		Window parentWindow;

		[System.ComponentModel.Category("Custom")]
		public double Progress
		{
			get => (double)GetValue(ProgressProperty);
			set => SetValue(ProgressProperty, value);
		}

		public static readonly DependencyProperty CloseProperty = DependencyProperty.Register(
			"Close",
			typeof(bool),
			typeof (ProgressDialog),
			new PropertyMetadata(false, (d, e) => (d as ProgressDialog).DoClose())
			);

		[System.ComponentModel.Category("Custom")]
		public bool Close
		{
			get => (bool)GetValue(CloseProperty);
			set => SetValue(CloseProperty, value);
		}

		/// <summary>
		/// The change callback fires only when the value actually changes, so Close must go from
		/// false to true after Loaded; a true set before then is ignored and is not retried unless
		/// the value is reset and set again.
		/// </summary>
		private void DoClose()
		{
			if (parentWindow != null && Close)
			{
				parentWindow.Close();
			}
		}

		public static readonly DependencyProperty ShowMessageProperty = DependencyProperty.Register(
			"ShowMessage",
			typeof(bool),
			typeof(ProgressDialog),
			new PropertyMetadata(false)
			);

		[System.ComponentModel.Category("Custom")]
		public bool ShowMessage
		{
			get => (bool)GetValue(ShowMessageProperty);
			set => SetValue(ShowMessageProperty, value);
		}

		public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(
			"Message",
			typeof(string),
			typeof(ProgressDialog),
			new PropertyMetadata(String.Empty)
			);

		[System.ComponentModel.Category("Custom")]
		public string Message
		{
			get => (string)GetValue(MessageProperty);
			set => SetValue(MessageProperty, value);
		}

		public static readonly DependencyProperty IsIndeterminateProperty = DependencyProperty.Register(
			"IsIndeterminate",
			typeof(bool),
			typeof(ProgressDialog),
			new PropertyMetadata(false, (d, e) => (d as ProgressDialog).SetProgressStyle())
			);

		[System.ComponentModel.Category("Custom")]
		public bool IsIndeterminate
		{
			get => (bool)GetValue(IsIndeterminateProperty);
			set => SetValue(IsIndeterminateProperty, value);
		}

		/// <summary>
		/// Checks the bar's own IsIndeterminate so that new marquee settings are assigned only when
		/// the bar is not already in marquee mode.
		/// </summary>
		private void SetProgressStyle()
		{
			if (IsIndeterminate)
			{
				if (!progressBar.IsIndeterminate)
					progressBar.StyleSettings = new ProgressBarMarqueeStyleSettings();
			}
			else if (progressBar.IsIndeterminate)
			{
				progressBar.StyleSettings = null;
			}
		}

		public ProgressDialog()
		{
			InitializeComponent();
			Loaded += this.ProgressView_Loaded;
		}

		void ProgressView_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			parentWindow = Window.GetWindow(this);
		}
	}
}
