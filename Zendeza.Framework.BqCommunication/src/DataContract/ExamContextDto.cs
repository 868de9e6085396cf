/*
 * Describes one exam file of a visit as an element of VisitContexDto.ExamFiles, exchanged with the
 * receiver over WCF. The contract namespace and the member names make up the wire format, so both
 * processes must agree on them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zendeza.Framework.BqCommunication.DataContract
{
    [DataContract(Namespace = "BrainQuickDataContract")]
    public class ExamContextDto
    {
        #region" Properties"

        /// <summary>
        /// Primary has no DataMember attribute, so it is never serialized. On the other side of the
        /// pipe it always arrives as false.
        /// </summary>
        public bool Primary { get; set; }

        [DataMember]
        public int ExamFileId { get; set; }

        [DataMember]
        public int ExamReportFileId { get; set; }

        [DataMember]
        public DateTime ExamFileDate { get; set; }

        [DataMember]
        public int ExamId { get; set; }

        [DataMember]
        public string ExamCode { get; set; }

        [DataMember]
        public string ExamDoctor { get; set; }

        [DataMember]
        public string ExamTechnician { get; set; }

        [DataMember]
        public string ExamRequestingDoctor { get; set; }

        [DataMember]
        public string ExamHospital { get; set; }

        [DataMember]
        public string ExamComment { get; set; }

        [DataMember]
        public string ExamMarker { get; set; }

        [DataMember]
        public string PathFileEeg { get; set; }

        [DataMember]
        public string PathFileReport { get; set; }

        /// <summary>
        /// If this list is not sent, data contract deserialization leaves it null rather than
        /// empty.
        /// </summary>
        [DataMember]
        public List<string> ListPathFileVideo { get; set; }

        [DataMember]
        public string PathFileEvents { get; set; }

        [DataMember]
        public string PathFileAnalysis { get; set; }
        #endregion
    }
}
