/*
 * Backs a dialog that collects options for HFO statistics and writes the results to an xlsx
 * workbook. The options are which montage lines, which time span, and whose HFO events. The time
 * span is the whole recording, the current page, or the intervals of one all-lines interval
 * marker. The constructor takes line, marker and user lists from the EegService resolved by
 * serviceId, and starts with every line, the whole trace and every user selected.
 * CanExecuteCommandProcess gates the OK command. When OK runs, ExecuteCommandProcess resolves the
 * file path, asks before overwriting, passes the selections to the HFO service, exports the rows
 * and sends an audit event.
 */
using Common.Logging;
using DevExpress.Mvvm;
using Zendeza.Controls.Core.Helpers;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.EegReviewX.Services;
using Zendeza.EegReviewX.Services.Services;
using Zendeza.Framework.BqCommunication.EventArguments;
using Zendeza.Framework.Utility;
using Zendeza.Framework.Utility.Excel;
using Zendeza.Infrastructure.EegCommon.Helpers;
using Zendeza.Services.Settings;
using Zendeza.Services.Settings.Objects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;

namespace Zendeza.Controls.Hfo.ViewModel
{
	public sealed class HfoStatisticsCalculationViewModel : ViewModelBase, IDialogOption, ISupportParentViewModel
	{
		#region WPF window properties

		/// <summary>
		/// These window properties are fixed: a normal, non-resizable window sized to its content,
		/// with Width and Height returning 0.
		/// </summary>
		public WindowState WindowState
		{
			get { return WindowState.Normal; }
		}
		public ResizeMode ResizeMode
		{
			get { return ResizeMode.NoResize; }
		}
		public WindowStyle WindowStyle
		{
			get { return WindowStyle.SingleBorderWindow; }
		}
		public SizeToContent SizeToContent
		{
			get { return SizeToContent.WidthAndHeight; }
		}
		public double Width
		{
			get { return 0; }
		}
		public double Height
		{
			get { return 0; }
		}

		#endregion

		#region properties for models

		/// <summary>
		/// Item1 is the montage line ID, which is later narrowed to int, and Item2 is the
		/// derivation label shown in the export.
		/// </summary>
		public List<Tuple<long, string>> MontageLines
		{
			get { return GetProperty(() => MontageLines); }
			set { SetProperty(() => MontageLines, value); }
		}

		/// <summary>
		/// When true, every entry of MontageLines is processed; otherwise only SelectedLines.
		/// </summary>
		public bool IsOptionAllMontageLines
		{
			get { return GetProperty(() => IsOptionAllMontageLines); }
			set { SetProperty(() => IsOptionAllMontageLines, value); }
		}
		public bool IsOptionSelectedLines
		{
			get { return GetProperty(() => IsOptionSelectedLines); }
			set { SetProperty(() => IsOptionSelectedLines, value); }
		}
		public List<Tuple<long, string>> SelectedLines
		{
			get { return GetProperty(() => SelectedLines); }
			set { SetProperty(() => SelectedLines, value); }
		}

		/// <summary>
		/// Item1 is the marker definition ID used to look up events, and Item2 is its description,
		/// which is reused as the interval text in the export.
		/// </summary>
		public List<Tuple<Guid, string>> AllLineIntervalMarkerDefinitions
		{
			get { return GetProperty(() => AllLineIntervalMarkerDefinitions); }
			set { SetProperty(() => AllLineIntervalMarkerDefinitions, value); }
		}
		public Tuple<Guid, string> SelectedMarkerDefinition
		{
			get { return GetProperty(() => SelectedMarkerDefinition); }
			set { SetProperty(() => SelectedMarkerDefinition, value); }
		}
		/// <summary>
		/// The three interval options are checked in the order whole trace, current page, selected
		/// interval, and the first true one wins.
		/// </summary>
		public bool IsOptionWholeTrace
		{
			get { return GetProperty(() => IsOptionWholeTrace); }
			set { SetProperty(() => IsOptionWholeTrace, value); }
		}
		public bool IsOptionCurrentPage
		{
			get { return GetProperty(() => IsOptionCurrentPage); }
			set { SetProperty(() => IsOptionCurrentPage, value); }
		}
		public bool IsOptionSelectedInterval
		{
			get { return GetProperty(() => IsOptionSelectedInterval); }
			set { SetProperty(() => IsOptionSelectedInterval, value); }
		}

		public List<String> Users
		{
			get { return GetProperty(() => Users); }
			set { SetProperty(() => Users, value); }
		}

		public List<String> SelectedUsers
		{
			get { return GetProperty(() => SelectedUsers); }
			set { SetProperty(() => SelectedUsers, value); }
		}

		public string FolderPath
		{
			get { return GetProperty(() => FolderPath); }
			set { SetProperty(() => FolderPath, value); }
		}

		#endregion

		#region commands

		public UICommand CommandOk { get; private set; }
		public UICommand CommandCancel { get; private set; }

		#endregion

		#region helpers

		private IMessageBoxService messageBoxService { get { return GetService<IMessageBoxService>(); } }

		#endregion

		#region constructor

		/// <summary>
		/// serviceId resolves the EegService, windowId selects the montage service, and pageBegin
		/// with pageLength define the current-page interval.
		/// </summary>
		public HfoStatisticsCalculationViewModel(int serviceId,
			int windowId,
			Guid montageId,
			DateTime pageBegin,
			TimeSpan pageLength,
			object parentViewModel)
		{
			// Constructor injection for parent viewmodel
			(this as ISupportParentViewModel).ParentViewModel = parentViewModel;

			// input agrs
			this.windowId = windowId;
			this.montageId = montageId;
			this.pageBegin = pageBegin;
			this.pageLength = pageLength;

			visitService = IocServiceContainer.GetService<EegService>(serviceId);

			MontageService montageService = visitService.GetMontageService(windowId);
			// One list is assigned to both properties, so every line starts out selected.
			this.MontageLines = this.SelectedLines = montageService.GetMontage(montageId).MontageLines.Select(l => new Tuple<long, string>(l.ID, l.LabelDerivation)).ToList();
			this.AllLineIntervalMarkerDefinitions = LoadAllLineIntervalMarkerDefinitions();
			this.IsOptionAllMontageLines = true;
			this.IsOptionWholeTrace = true;
			// As with the lines, both properties share one list, so all HFO users start out
			// selected.
			this.Users = this.SelectedUsers = LoadHfoUsers();

			// 计算 Excel 文件名
			MultiExamInfoTrace multiExamInfoTrace = visitService.GetMultiExamInfoTrace();
			var begin = multiExamInfoTrace.RecordingBegin;
			// Joins the patient name, a dash, the recording start as year plus two-digit month and
			// day, an underscore, two-digit hour, minute and second, then the extension.
			string excelName = string.Format("{0} - {1}{2:00}{3:00}_{4:00}{5:00}{6:00}.{7}", visitService.VisitContext.PatientFullName,
				begin.Year, begin.Month, begin.Day, begin.Hour, begin.Minute, begin.Second, fileExtension);
			// 设置文件夹位置
			this.FolderPath = string.Empty;

			// commands
			this.CommandOk = new UICommand { Caption = "OK", IsCancel = false, IsDefault = true, Command = new DelegateCommand<CancelEventArgs>(ExecuteCommandProcess, CanExecuteCommandProcess) };
			// OK passes CancelEventArgs so ExecuteCommandProcess can set Cancel; Cancel runs an
			// empty action.
			this.CommandCancel = new UICommand { Caption = "Cancel", IsCancel = true, IsDefault = false, Command = new DelegateCommand(() => { }) };
		}

		#endregion

		#region private instance members

		/// <summary>
		/// Definitions are found through existing events, so a definition appears only if at least
		/// one interval-type, all-lines event uses it. Grouping by ID and taking the first keeps
		/// one entry per definition, in first-seen order.
		/// </summary>
		private List<Tuple<Guid, string>> LoadAllLineIntervalMarkerDefinitions()
		{
			return visitService.EventService.GetAllEvents()
				.FindAll(e => e.EventDefinition.DurationType == EventMarkerDurationType.Interval && e.EventDefinition.ReferenceType == EventMarkerReferenceType.AllLines)
				.GroupBy(e => e.EventDefinition.ID).Select( g => g.First().EventDefinition).ToList().Select( d => new Tuple<Guid, string>(d.ID, d.UserSetting.Description) ).ToList();
		}

		/// <summary>
		/// Lists each distinct creator of events whose definition ID passes IsZendezaHfo, in the
		/// order first seen.
		/// </summary>
		private List<string> LoadHfoUsers()
		{
			return visitService.EventService.GetAllEvents()
				.FindAll(e => e.EventDefinition.ID.IsZendezaHfo())
				.GroupBy(e => e.CreatedBy).Select(g => g.First().CreatedBy).ToList();
		}

		private void ExecuteCommandProcess(CancelEventArgs e)
		{
			// get path which including directory folder and file path
			string fullPath = DataExportHelper.GetInstantFilePathForDataExporting(visitService, FolderPath, fileExtension);
			try
			{
				// 检查文件重复性
				FileInfo fileInfo = new FileInfo(fullPath);
				// The && short-circuits, so the prompt appears only for an existing file. Choosing
				// Cancel sets e.Cancel and stops before any processing.
				if (fileInfo.Exists && messageBoxService.ShowMessage(string.Format(resMgr.GetString("StrMessageOverwriteFileRequest"), "\"" + fullPath + "\""), applicationName, MessageButton.OKCancel, MessageIcon.Question) == MessageResult.Cancel)
				{
					e.Cancel = true;
					return;
				}
			}
			catch (Exception ex)
			{
				// A malformed path makes the FileInfo constructor throw; it is reported here and
				// the command is cancelled.
				messageBoxService.ShowMessage(resMgr.GetString("StrMessageInvalidPath") + ": " + ex.Message, applicationName, MessageButton.OK, MessageIcon.Error);
				e.Cancel = true;
				return;
			}

			// Settings are read each time OK runs, so the currently stored statistic settings
			// apply.
			EegHfoStatisticsSetting analysisSetting = this.settingsService.GetEegHfoStatisticsSetting();
			List<HfoAnalysisData> analysisDataList = visitService.HfoService.Process(analysisSetting, windowId, montageId,
				GetSelectedLineIndexes(),
				GetSelectedIntervals(),
				SelectedUsers);
			// A null or empty list makes ExportToExcel throw, and that exception propagates from
			// here. A failed write is reported inside ExportToExcel, and the audit event below is
			// still sent.
			ExportToExcel(analysisDataList, fullPath);

			string description = "Add" + "  " + fullPath;
			new AuditLogInfoEventArgs(30, description, "Perform HFO Statistic");
			AuditLogService.Instance.SendEvent(30, description, "Perform HFO Statistic");
		}

		/// <summary>
		/// OK needs a folder, at least one line, at least one user, and a marker definition when
		/// the selected-interval option is on.
		/// </summary>
		private bool CanExecuteCommandProcess(CancelEventArgs e)
		{
			if (string.IsNullOrWhiteSpace(FolderPath))
			{
				return false;
			}

			if (this.GetSelectedLineIndexes().Count == 0)
			{
				return false;
			}

			if (this.SelectedUsers == null || this.SelectedUsers.Count == 0)
			{
				return false;
			}

			if (this.IsOptionSelectedInterval && this.SelectedMarkerDefinition == null)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns line IDs rather than list positions, each cast to int. It returns an empty list
		/// when the chosen source is null.
		/// </summary>
		private List<int> GetSelectedLineIndexes()
		{
			List<int> lineIndexes = new List<int>();
			if (IsOptionAllMontageLines)
			{
				if (this.MontageLines != null)
				{
					return this.MontageLines.Select(l => (int)l.Item1).ToList();
				}
			}
			else
			{
				if (this.SelectedLines != null)
				{
					return this.SelectedLines.Select(l => (int)l.Item1).ToList();
				}
			}
			return lineIndexes;
		}

		/// <summary>
		/// If none of the three options is true, the list stays empty. For the current page, a
		/// 10-second page starting at pageBegin gives one pair, pageBegin to pageBegin plus 10 s.
		/// </summary>
		private List<Tuple<DateTime, DateTime>> GetSelectedIntervals()
		{
			List<Tuple<DateTime, DateTime>> selectedIntervals = new List<Tuple<DateTime, DateTime>>();
			if (this.IsOptionWholeTrace)
			{
				MultiExamInfoTrace multiExamInfoTrace = visitService.GetMultiExamInfoTrace();
				selectedIntervals.Add(new Tuple<DateTime, DateTime>(multiExamInfoTrace.RecordingBegin, multiExamInfoTrace.RecordingEnd));
			}
			else if (this.IsOptionCurrentPage)
			{
				selectedIntervals.Add(new Tuple<DateTime, DateTime>(pageBegin, pageBegin + pageLength));
			}
			else if (this.IsOptionSelectedInterval)
			{
				// CanExecuteCommandProcess ensures SelectedMarkerDefinition is set for this
				// option. One pair is added per event of that definition, looked up by the ID's
				// string form.
				foreach (EventMarker e in visitService.EventService.GetAllEvents(SelectedMarkerDefinition.Item1.ToString()))
				{
					selectedIntervals.Add(new Tuple<DateTime, DateTime>(e.Begin, e.End));
				}
			}
			return selectedIntervals;
		}

		/// <summary>
		/// Column 0 holds the derivation. The other decimal columns come from the first item's
		/// analysis types. One info row comes first, then one row per result. Returns false only
		/// when writing the file fails.
		/// </summary>
		private bool ExportToExcel(List<HfoAnalysisData> result, string filePath)
		{
			if (result == null)
			{
				throw new ArgumentNullException("result");
			}
			if (result.Count == 0)
			{
				throw new ArgumentException("no valid data to export");
			}

			// 创建数据表
			DataTable dataTable = new DataTable();

			// 创建列
			DataColumn column = new DataColumn();
			string derivationColName = resMgr.GetString("StrDerivation");
			dataTable.Columns.Add(derivationColName, typeof(string));

			// Column headers are localised through the EegCommon assembly, keyed by the enum type
			// name and the member name.
			ResourceManager globalResMgr = ResourceHelper.GetResourceManagerFromAssemblyName("Zendeza.Infrastructure.EegCommon");
			Type enumType = typeof(HfoStatisticAnalysisType);
			foreach (var a in result.First().AnalysisElementList.Select(p => p.Item1).ToList())
			{
				dataTable.Columns.Add(new DataColumn(ResourceHelper.GetEnumString(globalResMgr, enumType.Name, a.ToString()), typeof(decimal)));
			}

			DataRow row;
			// 生成信息行
			row = dataTable.NewRow();
			string intervalDescription;
			if (IsOptionWholeTrace)
			{
				intervalDescription = resMgr.GetString("StrWholeTrace");
			}
			else if (IsOptionCurrentPage)
			{
				intervalDescription = resMgr.GetString("StrCurrentPage");
			}
			else
			{
				// Reached for the selected-interval option, where the marker definition's
				// description names the interval.
				intervalDescription = SelectedMarkerDefinition.Item2;
			}
			string format = resMgr.GetString("StrSelectedIntervalAndUsers");
			row[derivationColName] = string.Format(format, intervalDescription, string.Join("; ", SelectedUsers));
			dataTable.Rows.Add(row);

			// 按行插入数据
			foreach (HfoAnalysisData a in result)
			{
				row = dataTable.NewRow();
				row[derivationColName] = a.Derivation; // 首格添加标签地址
				for (int i = 0; i < a.AnalysisElementList.Count; i++)
				{
					// Values are placed by position, in column i+1, not by analysis type, so each
					// item's element list is expected in the same order as the first item's.
					row[dataTable.Columns[i + 1]] = a.AnalysisElementList[i].Item2; // 依次插入数据
				}
				dataTable.Rows.Add(row);
			}
			try
			{
				ExcelManager.CreateExcelDocument(dataTable, filePath);
				return true;
			}
			catch (Exception e)
			{
				format = resMgr.GetString("StrMessageExportToExcelFailed");
				messageBoxService.ShowMessage(string.Format(format, "\"" + filePath + "\"", e.Message), applicationName, MessageButton.OK, MessageIcon.Error);
				return false;
			}
		}

		/// <summary>
		/// Stores the extension as the default for analyser data exports; a failure is only logged.
		/// </summary>
		private void SaveDefaultExtension()
		{
			try
			{
				IocServiceContainer.GetService<ISettingsService>().SetExportAnalyserDataDefaultExtension(fileExtension);
			}
			catch (Exception ex)
			{
				log.Error("HfoStatisticsCalculationViewModel->SaveDefaultExtension failes: " + ex.Message);
			}
		}
		/// <summary>
		/// The same extension is used for the export path and for the stored default.
		/// </summary>
		private readonly string fileExtension = "xlsx";
		private readonly string applicationName = string.Empty;

		private readonly EegService visitService;

		private readonly Guid montageId;
		private readonly DateTime pageBegin;
		private readonly TimeSpan pageLength;

		private readonly int windowId;

		private readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());
		private readonly ISettingsService settingsService = IocServiceContainer.GetService<ISettingsService>();

		private static readonly ILog log = LogManager.GetLogger("filelogger");

		#endregion
	}
}
