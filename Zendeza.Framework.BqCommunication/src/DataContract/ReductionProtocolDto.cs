/*
 * Names a reduction protocol by Guid and display name. Arrays of these come from
 * GetReductionProtocols and are passed back to CreateReductionTaskAsync.
 */
using System;
using System.Runtime.Serialization;


namespace Zendeza.Framework.BqCommunication.DataContract
{
    [DataContract(Namespace = "BrainQuickDataContract")]
    public class ReductionProtocolDto
    {
        [DataMember]
        public Guid ID { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
