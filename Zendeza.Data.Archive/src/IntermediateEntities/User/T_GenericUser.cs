/*
 * Represents a user row keyed by user name, with a link to its security role. It also has a
 * computed, unmapped property that decrypts the stored password through a late-bound COM object.
 */
namespace Zendeza.Data.Archive.IntermediateEntities.User
{
    using System;
    using System.ComponentModel.DataAnnotations;
    
    public class T_GenericUser
    {
        [Key]
        [StringLength(64)]
        public string User_Name { get; set; }
        [Required]
        [StringLength(64)]
        public string User_Passwd { get; set; }
        [Required]
        [StringLength(50)]
        public string L_Name { get; set; }
        [Required]
        [StringLength(50)]
        public string F_Name { get; set; }
        public System.DateTime B_Date { get; set; }
        [Required]
        [StringLength(32)]
        public string Title { get; set; }
        public int Access_Type { get; set; }
        public bool Doc_Tech { get; set; }
        public bool Int_Ext { get; set; }
        [Required]
        [StringLength(200)]
        public string Free { get; set; }

        /// <summary>
        /// Virtual, so Entity Framework can lazy-load the role through a proxy.
        /// </summary>
        public virtual T_SecurityRoles T_SecurityRoles { get; set; }

        /// <summary>
        /// Gets the user decrypted password.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string DecryptedUserPassword
        {
            // Each read resolves the ProgID, creates a new COM instance and passes User_Passwd to
            // it. If the ProgID is not registered, GetTypeFromProgID returns null and
            // CreateInstance throws. A non-string result fails the dynamic conversion to string at
            // runtime.
            get
            {
                /* Get instance of encryption  */
                dynamic _systemEncryption = Activator.CreateInstance(Type.GetTypeFromProgID("ZendezaEncryption.CRijndael"));
                return _systemEncryption.DecryptUserPassword(this.User_Passwd);
            }
        }

    }
}
