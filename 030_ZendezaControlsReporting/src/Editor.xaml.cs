#region using directives
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

using Microsoft.Win32;
using System.Resources;

using DevExpress.Mvvm.UI.Interactivity;

using Common.Logging;
using Zendeza.Framework.Logging.Logger;
using Zendeza.GlobalObjects.Module.BackEnd.Services.Global;
using Zendeza.Framework.Logging;
using System.IO;
using DevExpress.RichEdit.Export;
using DevExpress.Xpf.RichEdit;
using DevExpress.Office.Utils;
using DevExpress.Office;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.RichEdit.Dataflow;
using DevExpress.Xpf.Core.DataSources;
using System.Windows.Threading;
using Zendeza.EegReviewX.Services.CoreApi;
using Zendeza.GlobalObjects.Module.BackEnd.Services.Models.Global;
using Zendeza.Controls.Reporting.ViewModel;
using Zendeza.Controls.Reporting.Objects;
using Zendeza.Controls.Reporting.Services;
using Zendeza.Controls.Reporting.Security;
using Zendeza.EegReviewX.Framework.Infrastructure.Api;
using Zendeza.Controls.Reporting.EegReviewX.Infrastructure.Api;
using Zendeza.Controls.Reporting.Reporting;
using Zendeza.EegReviewX.Framework.Views.SubscrollableDescriptionViewer;
using static Zendeza.Controls.Reporting.ViewModel.TextArtProcessingConstants;
using Zendeza.ApparatusService.Common.Models.Core;
using Zendeza.Controls.Reporting.EegReviewX.Parser;
using System.Windows.Controls.Primitives;
using Zendeza.Controls.Reporting.Modules.Office;
using System.ServiceModel;
using Zendeza.Controls.FileInformation.Services;
using Zendeza.Controls.Reporting.Interfaces;
using Zendeza.GlobalObjects.Module.BackEnd.Objects;
using Zendeza.GlobalObjects.Module.BackEnd.Lab.Models;
using DevExpress.Xpf.RichEdit.Model;
using System.Windows.Controls.Ribbon;
using DevExpress.Xpf.Grid;
using System.Data;
using DevExpress.Xpf.RichEdit.Commands;
using Zendeza.Framework.FileOperations.Container;
using Zendeza.ApparatusService.Common.Models.Base;
using Zendeza.ApparatusService.Common.Interfaces;
using EegReviewX.ApiClass.Models;
using Zendeza.Controls.Reporting.EegReviewX.Infrastructure.Objects;
using ZendezaToastPopup.ViewModals;
using Zendeza.ApparatusService.Common.Models.Detection;
using DevExpress.Xpf.Bars;
using DevExpress.XtraRichEdit.Layout;
using DevExpress.XtraRichEdit.Fields;
using System.Windows.Input.StylusPlugIns;
using DevExpress.Xpf.RichEdit.EditForms.Native;

#endregion


namespace Zendeza.Controls.Reporting
{
	public sealed partial class Editor : UserControl, System.IDisposable, Services.IKeyboardManagement
	{

		#region PrepareLocalizedFieldsDataSource
		private void PrepareLocalizedFieldsDataSource(dynamic obj, EditorViewModel viewModel)
		{
			var rep = viewModel.fieldsList[0];

			AddProperty(obj, resMgr.GetString("StrLastName"), rep.LastName);
			AddProperty(obj, resMgr.GetString("StrFirstName"), rep.FirstName);
			AddProperty(obj, resMgr.GetString("StrBirthdate"), rep.BirthDate);
			AddProperty(obj, resMgr.GetString("StrInfo"), rep.Info);
			AddProperty(obj, resMgr.GetString("StrMaiden"), rep.Maiden);
			AddProperty(obj, resMgr.GetString("StrStreet"), rep.Street);
			AddProperty(obj, resMgr.GetString("StrCity"), rep.City);
			AddProperty(obj, resMgr.GetString("StrCountry"), rep.Country);
			AddProperty(obj, resMgr.GetString("StrProvince"), rep.Province);
			AddProperty(obj, resMgr.GetString("StrZip"), rep.Zip);
			AddProperty(obj, resMgr.GetString("StrTelephoneHome"), rep.TelephoneHome);
			AddProperty(obj, resMgr.GetString("StrTelephoneWork"), rep.TelephoneWork);
			AddProperty(obj, resMgr.GetString("StrSex"), rep.Sex);
			AddProperty(obj, resMgr.GetString("StrHeight"), rep.Height.ToString());
			AddProperty(obj, resMgr.GetString("StrWeight"), rep.Weight.ToString());
			AddProperty(obj, resMgr.GetString("StrInsuranceNumber"), rep.InsuranceNumber);
			AddProperty(obj, resMgr.GetString("StrInsuranceCompany"), rep.InsuranceCompany);
			AddProperty(obj, resMgr.GetString("StrDoctor"), rep.Doctor);
			AddProperty(obj, resMgr.GetString("StrHospital"), rep.Hospital);
			AddProperty(obj, resMgr.GetString("StrMarker"), rep.Marker);
			AddProperty(obj, resMgr.GetString("StrID1"), rep.ID1);
			AddProperty(obj, resMgr.GetString("StrID2"), rep.ID2);
			AddProperty(obj, resMgr.GetString("StrExamCode"), rep.ExamCode);
			AddProperty(obj, resMgr.GetString("StrExamDoctor"), rep.ExamDoctor);
			AddProperty(obj, resMgr.GetString("StrExamTechnician"), rep.ExamTechnician);
			AddProperty(obj, resMgr.GetString("StrExamHospital"), rep.ExamHospital);
			AddProperty(obj, resMgr.GetString("StrExamComment"), rep.ExamComment);
			AddProperty(obj, resMgr.GetString("StrExamRecordingDate"), rep.ExamRecordingDate);
			AddProperty(obj, resMgr.GetString("StrExamRequiring"), rep.ExamRequiring);
			AddProperty(obj, resMgr.GetString("StrPatientComment"), rep.PatientComment);
			AddProperty(obj, resMgr.GetString("StrExamMarker"), rep.ExamMarker);
			AddProperty(obj, resMgr.GetString("StrConclusions"), resMgr.GetString("StrConclusions"));

			pDictionaryMergeResult = new List<Tuple<string, string>> {
				Tuple.Create( resMgr.GetString("StrLastName"), rep.LastName),
				Tuple.Create( resMgr.GetString("StrFirstName"), rep.FirstName),
				Tuple.Create( resMgr.GetString("StrBirthdate"), rep.BirthDate),
				Tuple.Create( resMgr.GetString("StrInfo"), rep.Info),
				Tuple.Create( resMgr.GetString("StrMaiden"), rep.Maiden),
				Tuple.Create( resMgr.GetString("StrStreet"), rep.Street),
				Tuple.Create( resMgr.GetString("StrCity"), rep.City),
				Tuple.Create( resMgr.GetString("StrCountry"), rep.Country),
				Tuple.Create( resMgr.GetString("StrProvince"), rep.Province),
				Tuple.Create( resMgr.GetString("StrZip"), rep.Zip),
				Tuple.Create( resMgr.GetString("StrTelephoneHome"), rep.TelephoneHome),
				Tuple.Create( resMgr.GetString("StrTelephoneWork"), rep.TelephoneWork),
				Tuple.Create( resMgr.GetString("StrSex"), rep.Sex),
				Tuple.Create( resMgr.GetString("StrHeight"), rep.Height.ToString()),
				Tuple.Create( resMgr.GetString("StrWeight"), rep.Weight.ToString()),
				Tuple.Create( resMgr.GetString("StrInsuranceNumber"), rep.InsuranceNumber),
				Tuple.Create( resMgr.GetString("StrInsuranceCompany"), rep.InsuranceCompany),
				Tuple.Create( resMgr.GetString("StrDoctor"), rep.Doctor),
				Tuple.Create( resMgr.GetString("StrHospital"), rep.Hospital),
				Tuple.Create( resMgr.GetString("StrMarker"), rep.Marker),
				Tuple.Create( resMgr.GetString("StrID1"), rep.ID1),
				Tuple.Create( resMgr.GetString("StrID2"), rep.ID2),
				Tuple.Create( resMgr.GetString("StrExamCode"), rep.ExamCode),
				Tuple.Create( resMgr.GetString("StrExamDoctor"), rep.ExamDoctor),
				Tuple.Create( resMgr.GetString("StrExamTechnician"), rep.ExamTechnician),
				Tuple.Create( resMgr.GetString("StrExamHospital"), rep.ExamHospital),
				Tuple.Create( resMgr.GetString("StrExamComment"), rep.ExamComment),
				Tuple.Create( resMgr.GetString("StrExamRecordingDate"), rep.ExamRecordingDate),
				Tuple.Create( resMgr.GetString("StrExamRequiring"), rep.ExamRequiring),
				Tuple.Create( resMgr.GetString("StrPatientComment"), rep.PatientComment),
				Tuple.Create( resMgr.GetString("StrExamMarker"), rep.ExamMarker)
			};

		}
		#endregion
	}
}
