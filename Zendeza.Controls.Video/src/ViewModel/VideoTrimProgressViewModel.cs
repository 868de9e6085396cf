/*
 * Runs VideoTrimService indexing on Path and pushes each reported progress value into the bindable
 * Progress property. If indexing throws, any Path + ".inx" file is deleted, the stack trace is
 * logged and the message is shown in a dialog. Close is called afterwards whether indexing
 * succeeds or fails, so it must be set before Start.
 */
namespace Zendeza.Controls.Video.ViewModel
{
	using System;
	using System.IO;
	using DevExpress.Mvvm;
	using DevExpress.Xpf.Core;
	using Zendeza.Services.VideoTrim;

	public class VideoTrimProgressViewModel : ViewModelBase
	{
		private static readonly Common.Logging.ILog Log =
			Common.Logging.LogManager.GetLogger("filelogger");
		
		public VideoTrimProgressViewModel(string path)
		{
			this.Path = path;
		}


		public int Progress
		{
			get { return GetProperty(() => this.Progress); }
			set { SetProperty(() => this.Progress, value); }
		}

		public string Path { get; set; }

		public async void Start()
		{
			var vs = new VideoTrimService();
			try
			{
				await vs.Indexing(this.Path, (x) => { this.Progress = x; });
			}
			catch (Exception ex)
			{
				var indexFile = Path + ".inx";
				if (File.Exists(indexFile))
					File.Delete(indexFile);
				Log.Error(ex.StackTrace);
				var dialog = new DXDialog(ex.Message, DialogButtons.Ok);
				dialog.ShowDialog();
			}

			Close();
		}

		public Action Close { get; set; }
	}
}
