/*
 * Models a patient record and the rules that tie it to storage resources: folder and file naming
 * under a resource path, equality that can switch to PatientCode1 as the unique key, and
 * visibility per resource. Visibility is stored as patient-marker exam files whose UsedByResource
 * holds a resource's Description; IsVisibleInResource reads it, SetVisibleInResource adds such a
 * file, and SetInvisibleInResource blanks it. The key mode is read from DbOptions once per
 * instance in the constructor, so Equals and GetHashCode use the setting in force when the object
 * was built.
 */
using Zendeza.Domain.Archive.Types;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zendeza.Domain.Archive.Globals;

namespace Zendeza.Domain.Archive.Entities
{
    public class Patient : IEquatable<Patient>
    {
        /// <summary>
        /// Set once in the constructor; a later change to DbOptions does not reach existing
        /// instances.
        /// </summary>
        private readonly bool hasId1AsPrimarykey;

        #region properties

        public int ID { get; set; }
        public string Title { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public DateTime BirthDate { get; set; }
        public bool SexMale { get; set; }
        public short Height { get; set; }
        public short Weight { get; set; }
        public string Address { get; set; }
        public int CityID { get; set; }
        public virtual City City { get; set; }
        public int ProvinceID { get; set; }
        public virtual Province Province { get; set; }
        public string ZipCode { get; set; }
        public int CountryID { get; set; }
        public virtual Country Country { get; set; }
        public string TelephoneHome { get; set; }
        public string TelephoneWork { get; set; }
        public string InsuranceNumber { get; set; }
        public string InsuranceCompany { get; set; }
        public string PatientCode1 { get; set; }
        public string PatientCode2 { get; set; }
        public int HospitalDepartmentID { get; set; }
        public virtual HospitalDepartment HospitalDepartment { get; set; }
        public string Comment { get; set; }
        public int DoctorTechnicianID { get; set; }
        public virtual DoctorTechnician DoctorTechnician { get; set; }
        public string Free1 { get; set; }
        public string Free2 { get; set; }
        public int MarkerID { get; set; }
        public virtual Marker Marker { get; set; }
        public string UsedByResource { get; set; }
        public DateTime RecDate { get; set; }
        public virtual ICollection<Exam> Exams { get; set; }
        public string CurrentAccountNumber { get; set; }

        #endregion

        public Patient()
        {
            hasId1AsPrimarykey = DbOptions.OptId1AsPrimaryKeyEnabled;
        }

        public static Patient CreateNew()
        {
            // String fields start empty and Exams starts as an empty list, so ToString,
            // HasAnamnesis and the visibility methods can run on a fresh record; IDs, dates and
            // navigation objects keep their defaults.
            return new Patient()
            {
                Title = string.Empty,
                FirstName = string.Empty,
                LastName = string.Empty,
                MiddleName = string.Empty,
                Address = string.Empty,
                ZipCode = string.Empty,
                TelephoneHome = string.Empty,
                TelephoneWork = string.Empty,
                InsuranceNumber = string.Empty,
                InsuranceCompany = string.Empty,
                PatientCode1 = string.Empty,
                PatientCode2 = string.Empty,
                Comment = string.Empty,
                Free1 = string.Empty,
                Free2 = string.Empty,
                UsedByResource = string.Empty,
                CurrentAccountNumber = string.Empty,
                Exams = new List<Exam>(),

            };
        }

        public override string ToString()
        {
            // A Title of exactly "" is left out together with its space; any other title is
            // followed by one space before the first name.
            return ((Title != "") ? Title + " " : "") + FirstName + " " + LastName;
        }

        public bool HasAnamnesis
        {
            get
            {
                // Needs Exams to be non-null and every exam to have a PrimaryFile; true as soon as
                // one exam's primary file is an anamnesis.
                return Exams.Any(e => e.PrimaryFile.IsAnamnesis);
            }
        }

        public string GetRelativePath(Resource resource)
        {
            return GetRelativePath(resource.IsResourceJetProvider());
        }

        public string GetRelativePath(bool isJetProvider)
        {
            const string sstrPatPath = "Archive Zendeza";
            const string sstrPatPathJET = "patients";
            string strPath = isJetProvider ? sstrPatPathJET : sstrPatPath;
            string strPat = ("PAT_" + this.ID);
            // Example: ID 42 gives "patients\PAT_42" for a JET resource and "Archive
            // Zendeza\PAT_42" otherwise, with Path.Combine using the backslash separator on
            // Windows.
            return Path.Combine(strPath, strPat);
        }

        /// <summary>
        /// Builds a full path for a new file of the given type from the resource root, the
        /// patient's relative folder, a type prefix, an 8-character random name and the type's
        /// extension.
        /// </summary>
        public string GetRandomFileName(Resource resource, Zendeza.Domain.Archive.Types.ExamFileTypeId type)
        {
            string strExtension = string.Empty;
            // Types without their own case keep this bare separator and an empty extension, so
            // they get a random name with no prefix and no extension.
            string strType = @"\";

            switch (type)
            {
                case ExamFileTypeId.EegTrace:
                    {
                        strType = @"\EEG_";
                        strExtension = ".trc";
                        break;
                    }
                case ExamFileTypeId.ReportWord:
                    {
                        strType = @"\REP_";
                        strExtension = ".doc";
                        break;
                    }
                case ExamFileTypeId.EventsFile:
                    {
                        strType = @"\EXT_";
                        strExtension = ".evt";
                        break;
                    }
                case ExamFileTypeId.Anamnesis:
                    {
                        strType = @"\ANA_";
                        strExtension = ".doc";
                        break;
                    }
                case ExamFileTypeId.Fft:
                    {
                        strType = @"\EXT_";
                        strExtension = ".fft";
                        break;
                    }
                case ExamFileTypeId.Mri:
                    break;
                case ExamFileTypeId.Join:
                    break;
                case ExamFileTypeId.ReportWav:
                    break;
                case ExamFileTypeId.Mune:
                    break;
                case ExamFileTypeId.Inching:
                    break;
                case ExamFileTypeId.Collision:
                    break;
                case ExamFileTypeId.FileJpg:
                    break;
                case ExamFileTypeId.FileBmp:
                    break;
                case ExamFileTypeId.FilePowerPoint:
                    break;
                case ExamFileTypeId.FileWord:
                    break;
                case ExamFileTypeId.FileExcel:
                    break;
                case ExamFileTypeId.FileAccess:
                    break;
                case ExamFileTypeId.FileEdf:
                    break;
                case ExamFileTypeId.FilePdf:
                    break;
                case ExamFileTypeId.FileOdt:
                    break;
                case ExamFileTypeId.AmbPsg:
                    break;
                case ExamFileTypeId.EegPsg:
                    break;
                case ExamFileTypeId.PsgSetup:
                    break;
                case ExamFileTypeId.PsgNotes:
                    break;
                case ExamFileTypeId.PsgSupport:
                    break;
                case ExamFileTypeId.PsgSupportWeb:
                    break;
                case ExamFileTypeId.PsgReport:
                    break;
                case ExamFileTypeId.AmbAmZip:
                    break;
                case ExamFileTypeId.EegAmZip:
                    break;
                case ExamFileTypeId.AmbOsg:
                    break;
                case ExamFileTypeId.EegOsg:
                    break;
            }

            // Example: PathResource "D:\Res", a non-JET resource, ID 42 and EegTrace give
            // "D:\Res\Archive Zendeza\PAT_42\EEG_" followed by eight random characters and ".trc";
            // the random name's own extension is dropped.
            return Path.Combine(resource.PathResource, GetRelativePath(resource) + strType + Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + strExtension);
        }

        /// <summary>
        /// Flattens the files of every exam and looks for a patient-marker file assigned to this
        /// resource's Description; any such file makes the patient visible there.
        /// </summary>
        public bool IsVisibleInResource(Resource resource)
        {
            //Exam invisible=null exam visible abs
            ExamFile ef = Exams
                .SelectMany(exam =>
                    exam.ExamFiles,
                    (exam, examfile) => new { exam, examfile }
                )
                .Where(e => e.examfile.ExamFileType.IsPatientMarker() && (e.examfile.UsedByResource == resource.Description))
                .Select(e => e.examfile).FirstOrDefault();
            if (ef == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only the first matching marker file is blanked; returns false and changes nothing when
        /// no marker is assigned to the resource.
        /// </summary>
        public bool SetInvisibleInResource(Resource resource)
        {
            if (resource == null)
            {
                throw new ArgumentNullException("resource");
            }
            ExamFile ef = Exams
                .SelectMany(exam =>
                    exam.ExamFiles,
                    (exam, examfile) => new { exam, examfile }
                )
                .Where(e => e.examfile.ExamFileType.IsPatientMarker() && (e.examfile.UsedByResource == resource.Description))
                .Select(e => e.examfile).FirstOrDefault();
            if (ef == null)
            {
                return false;
            }
            ef.UsedByResource = "";
            return true;
        }

        /// <summary>
        /// Always returns true: either the resource is already recorded or a new marker file
        /// carrying its Description is added.
        /// </summary>
        public bool SetVisibleInResource(Resource resource)
        {
            if (resource == null)
            {
                throw new ArgumentNullException("resource");
            }

            ExamFile ef;
            //cerco se esiste un esame con dentro il Patmkr per assegnarli il flag
            Exam exam = Exams
                .SelectMany(ex =>
                    ex.ExamFiles,
                    (ex, examfile) => new { exam = ex, examfile }
                )
                .Where(e => e.examfile.ExamFileType.IsPatientMarker())
                .Select(e => e.exam).FirstOrDefault();

            if (exam != null)
            {
                //controllo che non sia già assegnato 
                ef = exam.ExamFiles.Where(file => file.UsedByResource == resource.Description).FirstOrDefault();
                if (ef != null)
                {
                    return true;
                }
            }
            else
            {
                //non esiste ancora nessun esame, allora lo creo
                exam = new Exam()
                {
                    ExamFiles = new System.Collections.ObjectModel.Collection<ExamFile>()
                };
                // Exams must already be non-null here, which CreateNew guarantees.
                this.Exams.Add(exam);
            }

            //devo ancora assegnare la risorsa
            ef = new ExamFile()
            {
                ExamFileTypeID = (int)ExamFileTypeId.PatientMarker,
                UsedByResource = resource.Description
            };

            if (exam.ExamFiles == null)
            {
                exam.ExamFiles = new List<ExamFile>();
            }

            exam.ExamFiles.Add(ef);
            return true;
        }

        #region IEquatable

        public Patient ShallowCopy()
        {
            // MemberwiseClone copies references, so the copy shares the Exams collection and the
            // City, Province, Country and other navigation objects with the original.
            return (Patient)this.MemberwiseClone();
        }

        /// <summary>
        /// Example with the key mode on: codes "P1" and "P1" make two patients equal even when
        /// their names differ; if either code is empty, the comparison falls back to first name,
        /// last name and birth date, with case-sensitive string matches.
        /// </summary>
        public bool Equals(Patient other)
        {
            if (other == null) return false;

            // in case HasId1AsPrimaryKeyEnabled=true: patient code id1 is the unique identifier
            if (hasId1AsPrimarykey && PatientCode1 != string.Empty && other.PatientCode1 != string.Empty)
            {
                return PatientCode1 == other.PatientCode1;
            }

            if (FirstName != other.FirstName)
                return false;

            if (LastName != other.LastName)
                return false;

            if (BirthDate != other.BirthDate)
                return false;

            return true;
        }

        public override bool Equals(Object obj)
        {
            // A null object or one that is not a Patient is unequal; otherwise the typed Equals
            // decides.
            Patient otherPatient = obj as Patient;
            if (otherPatient == null)
                return false;
            else
                return Equals(otherPatient);
        }

        public override int GetHashCode()
        {
            int hash = 17;
            // with id1 as primary key, equality may rest on the code alone or on the names alone
            if (hasId1AsPrimarykey)
                return hash;
            // Each present part is folded in as hash * 23 plus its own hash; null names are
            // skipped, which agrees with Equals, where two null names match.
            if (this.FirstName != null)
                hash = hash * 23 + this.FirstName.GetHashCode();
            if (this.LastName != null)
                hash = hash * 23 + this.LastName.GetHashCode();
            if (this.BirthDate != null)
                hash = hash * 23 + this.BirthDate.GetHashCode();
            return hash;
        }
        #endregion

    }
}
