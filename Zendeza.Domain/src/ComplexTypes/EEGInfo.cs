/*
 * Groups the patient data and the headbox for an EEG; both start as null.
 */
using Zendeza.Domain.Entities;
using System.Diagnostics.CodeAnalysis;

namespace Zendeza.Domain.ComplexTypes
{
    public class EegInfo
    {
        public PatientData PatientData { get; set; } = null;
        public Headbox      Headbox { get; set; } = null;
    }
}
