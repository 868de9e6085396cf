/*
 * Pairs a patient with a hospital request ID, and can build a placeholder order for a patient that
 * has none.
 */
namespace Zendeza.Domain.Archive.Entities.OrderRequest
{
    using System;

    public class OrderEntry
    {
        public Int64 ID { get; set; }
        public Zendeza.Domain.Archive.Entities.Patient Patient { get; set; }
        /// <summary>
        /// Forwards to the patient's PatientCode1, so Patient must be assigned first; the
        /// parameterless constructor leaves it null.
        /// </summary>
        public string HisPatientID
        {
            get
            {
                return Patient.PatientCode1;
            }
            set
            {
                Patient.PatientCode1 = value;
            }
        }
        public string HisRequestID { get; set; }

        public OrderEntry()
        {
            this.ID = -1;
            this.Patient = null;
        }

        /// <summary>
        /// Returns a random alphanumeric string
        /// </summary>
        /// <returns>The random alphanumerc string</returns>
        private static string GetRandomAlphaNumeric()
        {
            char[] chars = new char[10];
            const string characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            var random = new Random();

            // Ten characters, each drawn from the 62 letters and digits.
            for (int i = 0; i < chars.Length; i++)
            {
                chars[i] = characters[random.Next(characters.Length)];
            }

            return new string(chars);
        }

        /// <summary>
        /// Create a fake <code>OrderEntery</code> from a 
        /// <paramref name="patient"/> object. If the patient is null then returns
        /// null instead.
        /// </summary>
        /// <param name="patient">Patient object.</param>
        /// <returns>An OrderEntery instance or null</returns>
        public static OrderEntry CreateFake(Patient patient)
        {
            if (patient == null)
            {
                return null;
            }

            // The caller's own patient object gets ID -1; no copy is made.
            patient.ID = -1;

            // The default ID is the 14-digit local timestamp, an underscore and 10 random
            // characters; a non-empty account number replaces the timestamp, e.g. "A17" gives
            // "A17_" followed by 10 random characters.
            string fakeHisRequestID = System.DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + OrderEntry.GetRandomAlphaNumeric();
            if (!string.IsNullOrEmpty(patient.CurrentAccountNumber))
            {
                fakeHisRequestID = patient.CurrentAccountNumber + "_" + OrderEntry.GetRandomAlphaNumeric();
            }
            return new OrderEntry()
            {
                ID = -1,
                Patient = patient,
                HisRequestID = fakeHisRequestID
            };
        }
    }
}
