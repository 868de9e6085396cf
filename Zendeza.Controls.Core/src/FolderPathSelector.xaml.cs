/*
 * Lets the user pick a folder through a Windows Forms folder dialog and writes the result into
 * FolderPath; a second button opens the current path in the shell.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;

namespace Zendeza.Controls.Core
{
	public partial class FolderPathSelector : UserControl
	{
		/// <summary>
		/// Defaults to an empty string, which the browse handler treats as no folder chosen yet;
		/// two-way binding by default sends a picked folder back to the source.
		/// </summary>
		public static readonly DependencyProperty FolderPathProperty = DependencyProperty.Register("FolderPath", typeof(string), typeof(FolderPathSelector), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public static readonly DependencyProperty ShowOpenFolderProperty = DependencyProperty.Register("ShowOpenFolder", typeof(bool), typeof(FolderPathSelector), new PropertyMetadata(true));

		[Category("Custom")]
		public string FolderPath
		{
			get
			{
				return (string)GetValue(FolderPathProperty);
			}
			set
			{
				SetValue(FolderPathProperty, value);
			}
		}

		[Category("Custom")]
		public bool ShowOpenFolder
		{
			get
			{
				return (bool)GetValue(ShowOpenFolderProperty);
			}
			set
			{
				SetValue(ShowOpenFolderProperty, value);
			}
		}

		public FolderPathSelector()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The dialog starts at the current path, or at the user's Personal folder when the path is
		/// empty; the path is only replaced when the user confirms with OK.
		/// </summary>
		private void buttonBrowse_Click(object sender, RoutedEventArgs e)
		{
			using (System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog())
			{
				folderBrowserDialog.SelectedPath = ((FolderPath != string.Empty) ? FolderPath : Environment.GetFolderPath(Environment.SpecialFolder.Personal));
				folderBrowserDialog.ShowNewFolderButton = true;
				if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					FolderPath = folderBrowserDialog.SelectedPath;
				}
			}
		}

		private void buttonOpen_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Process.Start hands the path to the shell to open; failures such as a missing
				// folder are shown in a message box instead of escaping the click handler.
				Process.Start(FolderPath);
			}
			catch (Exception ex)
			{
				DXMessageBox.Show("Cannot open folder \"" + FolderPath + "\": " + ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Hand);
			}
		}
	}
}
