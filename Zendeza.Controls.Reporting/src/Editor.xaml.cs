/*
 * Turns the first entry of the view model's fields list into merge fields for the report. Each
 * value is added to the dynamic object under a label that resMgr resolves from a resource key, so
 * the field names follow the current UI culture. The same label and value pairs are then stored,
 * in the same order, as the list in pDictionaryMergeResult. Both outputs come from a single call
 * and stay consistent only because the two sequences are written out in parallel.
 */
#region using directives
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

using Microsoft.Win32;
using System.Resources;

using DevExpress.Mvvm.UI.Interactivity;

using Common.Logging;
using System.IO;
using DevExpress.Xpf.RichEdit;
using DevExpress.Xpf.Core;
using System.Windows.Threading;
using Zendeza.Controls.Reporting.ViewModel;
using Zendeza.Controls.Reporting.Objects;
using Zendeza.Controls.Reporting.Services;
using System.Windows.Controls.Primitives;
using System.ServiceModel;
using System.Windows.Controls.Ribbon;
using DevExpress.Xpf.Grid;
using System.Data;
using DevExpress.Xpf.Bars;
using System.Windows.Input.StylusPlugIns;

#endregion


namespace Zendeza.Controls.Reporting
{
	public sealed partial class Editor : UserControl, System.IDisposable, Services.IKeyboardManagement
	{

		#region PrepareLocalizedFieldsDataSource
		/// <summary>
		/// Fills obj through AddProperty and replaces pDictionaryMergeResult on every call, so the
		/// values always come from the latest view model.
		/// </summary>
		private void PrepareLocalizedFieldsDataSource(dynamic obj, EditorViewModel viewModel)
		{
			// Only the first entry is read, so the fields list must hold at least one entry before
			// this runs.
			var rep = viewModel.fieldsList[0];

			// The property name is the localized label and not the RepFields member name, so
			// anything that looks fields up by name has to use the same resource strings.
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
			// Height and Weight are the only int members, so they are formatted with ToString; an
			// unset value comes out as "0", not as an empty field.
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
			// Conclusions has no RepFields member, so its value is its own localized label. This
			// is the one entry that is not repeated in pDictionaryMergeResult below.
			AddProperty(obj, resMgr.GetString("StrConclusions"), resMgr.GetString("StrConclusions"));

			// The list holds 31 pairs, matching the AddProperty calls above without Conclusions. A
			// list of tuples keeps the order and accepts two keys that resolve to the same label,
			// which a dictionary would reject.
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
