using System;

namespace Zendeza.Framework.BqCommunication.EventArguments
{
    public sealed class NewExamCreatedEventArgs
    {
        /// <summary>
        /// Гets the resource identifier.
        /// </summary>
        public Guid ResourceId { get; }

        /// <summary>
        /// Gets the patient identifier.
        /// </summary>
        public int PatientId { get; }

        /// <summary>
        /// Gets the type of the file.
        /// </summary>
        public int FileTypeId;

        /// <summary>
        /// Gets the temporary file path.
        /// </summary>
        public string TempFilePath { get; }

        public string Comment { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="NewExamCreatedEventArgs" /> class.
        /// </summary>
        /// <param name="resourceId">The resource identifier.</param>
        /// <param name="patientId">The patient identifier.</param>
        /// <param name="fileType">Type of the file.</param>
        /// <param name="tempFilePath">The temporary file path.</param>
        /// <param name="comment"></param>
        public NewExamCreatedEventArgs(Guid resourceId, int patientId, int fileType, string tempFilePath, string comment)
        {
            ResourceId = resourceId;
            PatientId = patientId;
            FileTypeId = fileType;
            TempFilePath = tempFilePath;
            Comment = comment;
        }
    }
}
