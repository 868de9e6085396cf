/*
 * Maps an OrderEntry and its Patient to a T_RequestExchange row, and maps a row back.
 * ToIntermediate copies patient data and HIS codes and sends the single DoctorTechnician to either
 * the doctor or the technician columns according to IsDoctor. It leaves most other columns null.
 * FromIntermediate rebuilds an OrderEntry with new nested lookup objects and fixed fallbacks for
 * null values. Neither direction reads every field the other writes, so a round trip does not
 * restore all values. Both methods return null on null input and wrap failures inside the mapping
 * in InvalidOperationException.
 */
using System;

using Zendeza.Data.Archive.IntermediateEntities;
using Zendeza.Data.Archive.IntermediateEntities.OrderRequest;

using Zendeza.Domain.Archive.Entities;
using Zendeza.Domain.Archive.Entities.OrderRequest;

namespace Zendeza.Data.Archive.IntermediateEntities.OrderRequest.Adapters
{
    public static class RequestExchangeAdapter
    {
        /// <summary>
        /// The initializer does not set ID_Exam_SPLUS or ID_File_SPLUS, so they keep the
        /// constructor's -1, while ID_Patient_SPLUS takes Patient.ID. HisPatientID fills both
        /// IDPatient and PatCode_1, and Patient.MiddleName goes to MaidenName. City, Country and
        /// Province use null-conditional access, and HospitalDepartment uses an explicit check, so
        /// a missing object gives a null name column rather than an exception. With no
        /// DoctorTechnician, every doctor and technician name column stays null, and PatDoc_Tech,
        /// Int_ExtTech, Int_ExtDoctor and PatInt_ExtDoctor are all true.
        /// </summary>
        public static T_RequestExchange ToIntermediate(OrderEntry request)
        {
            // A null request maps to a null row rather than throwing.
            if (request == null)
                return null;
            // This check sits outside the try block, so a missing Patient surfaces as
            // ArgumentNullException and is not wrapped. Every later Patient access in the
            // initializer relies on it.
            if (request.Patient == null)
                throw new ArgumentNullException("OrderEntry.Patient");
            // Exceptions thrown while reading the request or building the row are caught below and
            // rethrown as InvalidOperationException, with the original as InnerException.
            try
            {
                // HisRequestID is cut to its first 30 characters before it becomes IDExam. For
                // example, a 35-character ID keeps characters 0 to 29; a null ID stays null.
                var hisRequestID = request.HisRequestID;
                if (hisRequestID != null && hisRequestID.Length > 30)
                    hisRequestID = hisRequestID.Substring(0, 30);

                // Columns with no source stay null, except that ExamType is 1, FileDuration and
                // FileLen are 0, and Int_ExtReqDoctor is false. When IsDoctor is true, the
                // DoctorTechnician's names and title fill FirstNameDoctor, LastNameDoctor,
                // TitleDoctor, PatFirstNameDoctor and PatLastNameDoctor; otherwise they fill
                // TitleTech, FirstNameTech and LastNameTech. Because && binds tighter than ||, an
                // internal technician gives Int_ExtTech true and the doctor flags false. An
                // internal doctor gives Int_ExtTech false and Int_ExtDoctor and PatInt_ExtDoctor
                // true.
                return new T_RequestExchange()
                {
                    CancelDate = null,
                    CancelFlag = null,
                    CancelTime = null,
                    CloseJobDate = null,
                    CloseJobFlag = null,
                    CloseJobTime = null,
                    ComputerName = null,
                    DateLastUpdate = null,
                    ExamCode = null,
                    ExamComment = null,
                    ExamExtra = null,
                    ExamHospDepartment = null,
                    ExamMarker = null,
                    ExamPath = null,
                    ExamRv_1 = null,
                    ExamRv_2 = null,
                    ExamRv_3 = null,
                    ExamRv_4 = null,
                    ExamRv_5 = null,
                    ExamRv_6 = null,
                    ExamRv_7 = null,
                    ExamRv_8 = null,
                    ExamType = 1,
                    FileComment = null,
                    FileDate = null,
                    FileDateLastModify = null,
                    FileDuration = 0,
                    FileLen = 0,
                    FilePath_Archive = null,
                    FilePath_Local = null,
                    FileStorage = null,
                    FileUsed_By = null,
                    FirstNameReqDoctor = null,

                    FirstNameTech = request.Patient.DoctorTechnician != null && !request.Patient.DoctorTechnician.IsDoctor ? request.Patient.DoctorTechnician.FirstName : null,
                    Free0 = null,
                    Free1 = null,
                    Free2 = null,
                    Free3 = null,
                    Free4 = null,
                    Free5 = null,
                    Free6 = null,
                    Free7 = null,
                    Free8 = null,
                    Free9 = null,
                    IDExamSource = null,
                    ImageFormat = null,
                    Int_ExtReqDoctor = false,
                    Int_ExtTech = request.Patient.DoctorTechnician == null || !request.Patient.DoctorTechnician.IsDoctor && request.Patient.DoctorTechnician.IsInternal,
                    LastFieldUpdated = null,
                    LastNameReqDoctor = null,
                    LastNameTech = request.Patient.DoctorTechnician != null && !request.Patient.DoctorTechnician.IsDoctor ? request.Patient.DoctorTechnician.LastName : null,
                    PatDoc_Tech = request.Patient.DoctorTechnician == null || request.Patient.DoctorTechnician.IsDoctor,
                    PatExtra = null,
                    PatFirstNameDoctor = request.Patient.DoctorTechnician != null && request.Patient.DoctorTechnician.IsDoctor ? request.Patient.DoctorTechnician.FirstName : null,
                    PatFree1 = null,
                    PatFree2 = null,
                    PatInt_ExtDoctor = request.Patient.DoctorTechnician == null || request.Patient.DoctorTechnician.IsDoctor && request.Patient.DoctorTechnician.IsInternal,
                    PatLastNameDoctor = request.Patient.DoctorTechnician != null && request.Patient.DoctorTechnician.IsDoctor ? request.Patient.DoctorTechnician.LastName : null,
                    PatMarker = null,
                    PatPhoto = null,
                    PatRecDate = null,
                    PatTitleDoctor = null,
                    PatUsed_By = null,
                    RecordingDate = null,
                    RecordingFlag = null,
                    RecordingTime = null,
                    ReportDataFlag = null,
                    ReportImage = null,
                    ReportingDate = null,
                    ReportingFlag = null,
                    ReportingTime = null,
                    ReportText = null,
                    Request0 = null,
                    Request1 = null,
                    Request2 = null,
                    Request3 = null,
                    Request4 = null,
                    Request5 = null,
                    Request6 = null,
                    Request7 = null,
                    Request8 = null,
                    Request9 = null,
                    RequestDate = null,
                    RequestTime = null,
                    ReviewDate = null,
                    ReviewFlag = null,
                    ReviewTime = null,
                    ScheduleDate = null,
                    ScheduleFlag = null,
                    ScheduleTime = null,
                    TestData = null,
                    TimeLastUpdate = null,
                    TitleReqDoctor = null,
                    TitleTech = request.Patient.DoctorTechnician != null && !request.Patient.DoctorTechnician.IsDoctor ? request.Patient.DoctorTechnician.Title : null,

                    IDExam = hisRequestID,
                    BirthDate = request.Patient.BirthDate,
                    FirstName = request.Patient.FirstName,
                    LastName = request.Patient.LastName,
                    MaidenName = request.Patient.MiddleName,
                    TitlePatient = request.Patient.Title,
                    Sex = request.Patient.SexMale,
                    City = request.Patient.City?.Name,
                    Country = request.Patient.Country?.Name,
                    Province = request.Patient.Province?.Name,
                    Address = request.Patient.Address,
                    ZipCode = request.Patient.ZipCode,
                    PatComment = request.Patient.Comment,
                    TelephoneNumber1 = request.Patient.TelephoneHome,
                    TelephoneNumber2 = request.Patient.TelephoneWork,
                    FirstNameDoctor = request.Patient.DoctorTechnician != null && request.Patient.DoctorTechnician.IsDoctor ? request.Patient.DoctorTechnician.FirstName : null,
                    LastNameDoctor = request.Patient.DoctorTechnician != null && request.Patient.DoctorTechnician.IsDoctor ? request.Patient.DoctorTechnician.LastName : null,
                    TitleDoctor = request.Patient.DoctorTechnician != null && request.Patient.DoctorTechnician.IsDoctor ? request.Patient.DoctorTechnician.Title : null,
                    Int_ExtDoctor = request.Patient.DoctorTechnician == null || request.Patient.DoctorTechnician.IsDoctor && request.Patient.DoctorTechnician.IsInternal,
                    PatHospDepartment = (request.Patient.HospitalDepartment == null) ? null : request.Patient.HospitalDepartment.Name,
                    ID_Patient_SPLUS = request.Patient.ID,
                    IDPatient = request.HisPatientID,
                    PatCode_1 = request.HisPatientID,
                    PatCode_2 = request.Patient.PatientCode2,
                    InsuranceCompany = request.Patient.InsuranceCompany,
                    InsuranceNumber = request.Patient.InsuranceNumber,
                    Height = request.Patient.Height,
                    Weight = request.Patient.Weight,

                };

            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Error on transfer of Request BO  to RequestExchange DTO", ex);
            }
        }

        /// <summary>
        /// Every nested object (City, Country, Province, HospitalDepartment, Marker and
        /// DoctorTechnician) is always created, even when its name column is null, so these
        /// references are never null in the result. Passing the result back through ToIntermediate
        /// therefore takes the non-null DoctorTechnician branches.
        /// </summary>
        public static OrderEntry FromIntermediate(T_RequestExchange exchangeRequest)
        {
            if (exchangeRequest == null)
                return null;
            try
            {
                // Null fallbacks: BirthDate and RecDate become 01/01/1900, SexMale becomes true,
                // Height and Weight become 0, and IsDoctor and IsInternal become false.
                // DoctorTechnician reads only PatDoc_Tech, Int_ExtDoctor, PatFirstNameDoctor,
                // PatLastNameDoctor and TitleDoctor, so technician names are not restored. RecDate
                // comes from RecordingDate rather than PatRecDate, and Free1 and Free2 come from
                // the row-level Free columns. ID takes ID_Patient_SPLUS, which is -1 when the
                // constructor's value was never replaced.
                var request = new OrderEntry
                {
                    Patient = new Patient
                    {
                        Address = exchangeRequest.Address,
                        BirthDate = exchangeRequest.BirthDate ?? Convert.ToDateTime("01/01/1900"),
                        City = new City
                        {
                            Name = exchangeRequest.City
                        },
                        Comment = exchangeRequest.PatComment,
                        Country = new Country
                        {
                            Name = exchangeRequest.Country
                        },
                        DoctorTechnician = new DoctorTechnician
                        {
                            IsDoctor = exchangeRequest.PatDoc_Tech ?? false,
                            IsInternal = exchangeRequest.Int_ExtDoctor ?? false,
                            FirstName = exchangeRequest.PatFirstNameDoctor,
                            LastName = exchangeRequest.PatLastNameDoctor,
                            Title = exchangeRequest.TitleDoctor,
                        },
                        FirstName = exchangeRequest.FirstName,
                        Free1 = exchangeRequest.Free1,
                        Free2 = exchangeRequest.Free2,

                        Height = exchangeRequest.Height ?? 0,

                        HospitalDepartment = new HospitalDepartment
                        {
                            Name = exchangeRequest.PatHospDepartment,
                        },
                        ID = exchangeRequest.ID_Patient_SPLUS,
                        InsuranceCompany = exchangeRequest.InsuranceCompany,
                        InsuranceNumber = exchangeRequest.InsuranceNumber,
                        LastName = exchangeRequest.LastName,
                        Marker = new Marker
                        {
                            Name = exchangeRequest.PatMarker,
                        },
                        MiddleName = exchangeRequest.MaidenName,
                        PatientCode1 = exchangeRequest.PatCode_1,
                        PatientCode2 = exchangeRequest.PatCode_2,
                        Province = new Province
                        {
                            Name = exchangeRequest.Province,
                        },
                        RecDate = exchangeRequest.RecordingDate ?? Convert.ToDateTime("01/01/1900"),
                        SexMale = exchangeRequest.Sex ?? true,
                        TelephoneHome = exchangeRequest.TelephoneNumber1,
                        TelephoneWork = exchangeRequest.TelephoneNumber2,
                        Title = exchangeRequest.TitlePatient,
                        UsedByResource = exchangeRequest.FileUsed_By,
                        Weight = exchangeRequest.Weight ?? 0,
                        ZipCode = exchangeRequest.ZipCode,

                    },
                    HisRequestID = exchangeRequest.IDExam,
                    HisPatientID = exchangeRequest.IDPatient,

                };
                return request;


            }

            catch (Exception ex)
            {
                // Any failure while building the entity is rethrown with the original as its inner
                // exception, so callers handle InvalidOperationException in both directions.
                throw new InvalidOperationException("Error on transfer of RequestExchange DTO to  Request BO", ex);
            }
        }
    }
}
