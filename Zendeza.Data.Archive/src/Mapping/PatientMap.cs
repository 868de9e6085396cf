/*
 * Maps Patient to table T_Patient, giving each of its twenty-seven stored properties an explicit
 * column name and making ID the key. CurrentAccountNumber is excluded from the model, so it is
 * never read from or written to the table. Most renames shorten the names; for example, LastName
 * goes to L_Name and SexMale to Sex.
 */
#region Using Directives

using System.Data.Entity.ModelConfiguration;
using Zendeza.Domain.Archive.Entities;

#endregion

namespace Zendeza.Data.Archive.Mapping
{
    /// <summary>
    /// Patient entity mapping class
    /// </summary>
    internal class PatientMap : EntityTypeConfiguration<Patient>
    {
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public PatientMap()
        {
            // base mapping
            ToTable("T_Patient");
            Property(t => t.ID).HasColumnName("ID_Patient");
            Property(t => t.Title).HasColumnName("Title");
            Property(t => t.LastName).HasColumnName("L_Name");
            Property(t => t.FirstName).HasColumnName("F_Name");
            Property(t => t.MiddleName).HasColumnName("M_Name");
            Property(t => t.BirthDate).HasColumnName("B_Date");
            Property(t => t.SexMale).HasColumnName("Sex");
            Property(t => t.Height).HasColumnName("Height");
            Property(t => t.Weight).HasColumnName("Weight");
            Property(t => t.Address).HasColumnName("Address");
            // City, province and country are stored as ID columns. ID_Province matches the key
            // column in ProvinceMap, but no relationship is configured here, so these stay plain
            // values.
            Property(t => t.CityID).HasColumnName("ID_City");
            Property(t => t.ProvinceID).HasColumnName("ID_Province");
            Property(t => t.ZipCode).HasColumnName("Zip_Code");
            Property(t => t.CountryID).HasColumnName("ID_Country");
            Property(t => t.TelephoneHome).HasColumnName("Tel_Home");
            Property(t => t.TelephoneWork).HasColumnName("Tel_Work");
            Property(t => t.InsuranceNumber).HasColumnName("Ins_Number");
            Property(t => t.InsuranceCompany).HasColumnName("Ins_Company");
            Property(t => t.PatientCode1).HasColumnName("Pat_Code_1");
            Property(t => t.PatientCode2).HasColumnName("Pat_Code_2");
            // ID_Hosp_Dep, and ID_Marker below, likewise match the key columns of the department
            // and marker maps without any navigation being set up.
            Property(t => t.HospitalDepartmentID).HasColumnName("ID_Hosp_Dep");
            Property(t => t.DoctorTechnicianID).HasColumnName("ID_Doc_Tech");
            Property(t => t.Free1).HasColumnName("Free1");
            Property(t => t.Free2).HasColumnName("Free2");
            Property(t => t.MarkerID).HasColumnName("ID_Marker");
            Property(t => t.UsedByResource).HasColumnName("Used_By");
            Property(t => t.RecDate).HasColumnName("RecDate");
            this.HasKey(t => t.ID);

            // additional mapping
            Ignore(t => t.CurrentAccountNumber);
        }

        #endregion
    }
}
