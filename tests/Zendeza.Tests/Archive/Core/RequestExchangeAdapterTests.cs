/*
 * Round-trips an order entry through RequestExchangeAdapter's intermediate form and checks that
 * the doctor of a patient with no hospital department comes back as a doctor, keeping last name,
 * doctor flag and internal flag.
 */
using Xunit;
using Zendeza.Data.Archive.IntermediateEntities.OrderRequest.Adapters;
using Zendeza.Domain.Archive.Entities;
using Zendeza.Domain.Archive.Entities.OrderRequest;

namespace Zendeza.Tests.Archive.Core
{
    public class RequestExchangeAdapterTests
    {
        [Fact]
        public void Patient_doctor_is_read_back_as_doctor_when_the_patient_has_no_department()
        {
            var patient = Patient.CreateNew();
            patient.LastName = "Neri";
            patient.DoctorTechnician = new DoctorTechnician { FirstName = "Luca", LastName = "Bianchi", IsDoctor = true, IsInternal = true };

            var exchange = RequestExchangeAdapter.ToIntermediate(new OrderEntry { Patient = patient, HisRequestID = "REQ1" });
            var read = RequestExchangeAdapter.FromIntermediate(exchange).Patient.DoctorTechnician;

            Assert.Equal(("Bianchi", true, true), (read.LastName, read.IsDoctor, read.IsInternal));
        }
    }
}
