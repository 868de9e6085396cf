using System;

namespace Zendeza.Framework.BqCommunication.EventArguments
{
    public sealed class NewFileCreatedEventArgs : EventArgs
    {
        /// <summary>
        /// Гets the resource identifier.
        /// </summary>
        public Guid ResourceId { get; }

        /// <summary>
        /// Gets the exam identifier.
        /// </summary>
        public int ExamId { get; }

        /// <summary>
        /// Gets the patient identifier.
        /// </summary>
        public int PatientId { get; }

        /// <summary>
        /// Gets the type of the file.
        /// </summary>
        public int TempFileType { get; }

        /// <summary>
        /// Gets the temporary file path.
        /// </summary>
        public string TempFilePath { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="NewFileCreatedEventArgs" /> class.
        /// </summary>
        /// <param name="resourceId">The resource identifier.</param>
        /// <param name="patientId">The patient identifier.</param>
        /// <param name="examId">The exam identifier.</param>
        /// <param name="tempFileType">Type of the temporary file.</param>
        /// <param name="tempFilePath">The temporary file path.</param>
        public NewFileCreatedEventArgs(Guid resourceId, int patientId, int examId, int tempFileType, string tempFilePath)
        {
            ResourceId = resourceId;
            ExamId = examId;
            PatientId = patientId;
            TempFileType = tempFileType;
            TempFilePath = tempFilePath;
        }
    }
}
