using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Common.Logging;

using Zendeza.Data.Common;
using Zendeza.Data.Common4.Helpers;
using Zendeza.Data.Common4.Structures;
using Zendeza.Data.Eeg4.Structures;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;

namespace Zendeza.Data.Eeg4.Serializers
{
    /// <summary>
    ///     <para>
    ///         Used to serialize/Deserialize the connect area in EEG 4.0 file format.
    ///         More in detail, actually Deserialize method deserializes all the electrodes and
    ///         the connect header.
    ///     </para>
    /// </summary>
    /// <seealso cref="T:Zendeza.Data.Eeg4.Serializers.StreamSerializerBase" />
    /// <seealso cref="T:Zendeza.Data.Common.IDataSerializer{Zendeza.Domain.Entities.Connect}" />
    internal class ConnectSerializer : StreamSerializerBase, IDataSerializer<Connect>
    {
        /// <summary>
        ///     The log.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("filelogger");

        /// <summary>
        ///     The class name.
        /// </summary>
        private static readonly string className = "ConnectSerializer";

        /// <summary>
        ///     The maximum possible electrodes. In EEG4 file format the connect area has always 639 electrodes.
        /// </summary>
        private const int MAX_ELECTRODES = 639;

        /// <summary>
        ///     The identifier electrode a1.
        /// </summary>
        private const int idElectrodeA1 = 23;

        /// <summary>
        ///     The identifier electrode a2.
        /// </summary>
        private const int idElectrodeA2 = 22;

        /// <summary>
        ///     The electrode serialization helper.
        /// </summary>
        private readonly SerializationHelper<Electrode4> electrodeSerializationHelper;

        /// <summary>
        ///     The connect serialization helper.
        /// </summary>
        private readonly SerializationHelper<Connect4> connectSerializationHelper;

        /// <summary>
        ///     The descriptor order.
        /// </summary>
        private readonly Descriptor4 descriptorOrder;

        /// <summary>
        ///     The descriptor electrode.
        /// </summary>
        private readonly Descriptor4 descriptorElectrode;

        /// <summary>
        ///     The number of active channels.
        /// </summary>
        private readonly int numberOfChannels;

        /// <summary>
        ///     The sampling frequency: because it has to be added to electrodes.
        /// </summary>
        private readonly int samplingFrequency;

        /// <summary>
        ///     The size of each sample in byte.
        /// </summary>
        private readonly int sampleSizeByte;

        /// <summary>
        ///     Stores the original <see cref="Connect4" /> structure used by Deserialize method.
        /// </summary>
        public Connect4 connect4;

        /// <summary>
        ///     To check if we have to save all electrodes.
        /// </summary>
        /// <value>
        ///     The original electrode list.
        /// </value>
        private readonly Electrode4[] originalElectrodeList = new Electrode4[MAX_ELECTRODES];

        /// <summary>
        ///     Initializes a new instance of the <see cref="ConnectSerializer" /> class.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="descriptorOrder">The descriptor order.</param>
        /// <param name="descriptorElectrode">The descriptor electrode.</param>
        /// <param name="numberOfChannels">The number of channels.</param>
        /// <param name="samplingFrequency">The sampling frequency.</param>
        /// <param name="sampleSizeByte">The size of sample in byte.</param>
        public ConnectSerializer(SafeStream stream, Descriptor4 descriptorOrder, Descriptor4 descriptorElectrode,
            int numberOfChannels, int samplingFrequency, int sampleSizeByte)
            : base(stream)
        {
            this.descriptorOrder = descriptorOrder;
            this.descriptorElectrode = descriptorElectrode;
            this.numberOfChannels = numberOfChannels;
            this.samplingFrequency = samplingFrequency;
            this.sampleSizeByte = sampleSizeByte;

            //Performs some Check.
            DescriptorHelper.Validate(descriptorOrder, "ORDER", true, true);
            DescriptorHelper.Validate(descriptorElectrode, "LABCOD", true, true);

            electrodeSerializationHelper = new SerializationHelper<Electrode4>(stream);
            connectSerializationHelper = new SerializationHelper<Connect4>(stream);
        }

        /// <summary>
        ///     <para>
        ///         Deserializes data from a stream.
        ///         More in detail, actually Deserialize method deserializes all the electrodes and
        ///         the connect header.
        ///     </para>
        /// </summary>
        /// <returns>A data object containing the data</returns>
        public Connect Deserialize()
        {
            connect4 = DeserializeConnectHeader();
            var electrodes = DeserializeElectrodes();
            foreach (var electrode in electrodes) electrode.SampleFrequency = samplingFrequency;

            CheckNumberOfActiveElectrodes(electrodes);
            CheckCorrectAcquirePositions(electrodes);

            var channelOrder = OrderSerializer.Deserialize(stream, descriptorOrder, numberOfChannels);

            for (var i = 0; i < electrodes.Count; i++)
                //Disable all channels.
                electrodes[i].Active = false;

            for (var i = 0; i < channelOrder.Count; i++)
            {
                var index = channelOrder[i];
                if (index >= 0 && index < MAX_ELECTRODES)
                {
                    electrodes[index].Active = true;
                    electrodes[index].AcquirePosition = i;
                }
                else
                {
                    log.TraceFormat("invalid electrode index: order[{0}]={1}", i, index);
                }
            }

            return new Connect(connect4.Description, electrodes);
        }

        /// <summary>
        ///     <para>
        ///         Serializes the given data to stream.
        ///         More in detail, actually <see cref="Serialize(Connect, bool)" /> method serializes all the electrodes and
        ///         the connect header.
        ///     </para>
        /// </summary>
        /// <param name="connect">The connect entity which has to be serialized.</param>
        /// <param name="keepEntityStatus">if set to <c>true</c> [keep entity status].</param>
        public void Serialize(Connect connect, bool keepEntityStatus = false)
        {
            if (connect.EntityStatus == EntityStatus.Unchanged) return;

            SerializeConnectHeader();
            SerializeElectrodes(connect.Electrodes);

            if (!keepEntityStatus) connect.EntityStatus = EntityStatus.Unchanged;
        }

        /// <summary>
        ///     <para>
        ///         Special serialize used by Data Average.
        ///         Data Average needs to modify other electrodes properties.
        ///     </para>
        /// </summary>
        /// <param name="connect">The connect.</param>
        /// <param name="keepEntityStatus">if set to <c>true</c> [keep entity status].</param>
        public void SerializeForDataAverage(Connect connect, bool keepEntityStatus = false)
        {
            if (connect.EntityStatus == EntityStatus.Unchanged) return;

            SerializeConnectHeader();
            SerializeElectrodesForDataAverage(connect.Electrodes);

            if (!keepEntityStatus) connect.EntityStatus = EntityStatus.Unchanged;
        }

        /// <summary>
        ///     <para>
        ///         Serializes the connect value to indicate a new/empty array has been created.
        ///     </para>
        /// </summary>
        public void SerializeEmptyValue()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        ///     <para>
        ///         Deserializes the connect header from stream.
        ///     </para>
        /// </summary>
        /// <returns>The connect header.</returns>
        private Connect4 DeserializeConnectHeader()
        {
            var offset = (long)MAX_ELECTRODES * Marshal.SizeOf(typeof(Electrode4));
            return connectSerializationHelper.SafeRead(descriptorElectrode.Offset + offset);
        }

        /// <summary>
        ///     <para>
        ///         Serializes the connect structure using opened stream.
        ///     </para>
        /// </summary>
        public void SerializeConnectHeader()
        {
            connect4.BytesPerSample = (short)sampleSizeByte;
            var offset = (long)MAX_ELECTRODES * electrodeSerializationHelper.ObjectSize;
            connectSerializationHelper.SafeWrite(connect4, descriptorElectrode.Offset + offset);
        }

        /// <summary>
        ///     Deserializes all electrodes in LABCOD area.
        /// </summary>
        /// <returns>The electrodes.</returns>
        private List<Electrode> DeserializeElectrodes()
        {
            var outList = new List<Electrode>(MAX_ELECTRODES);

            for (var i = 0; i < MAX_ELECTRODES; i++)
            {
                var foundIntegrityErrors = false;

                var electrode = electrodeSerializationHelper.SafeRead(descriptorElectrode.Offset + Marshal.SizeOf(typeof(Electrode4)) * i);
                originalElectrodeList[i] = electrode;


                var unitOfMeasure = UnitOfMeasure.MicroVolt;
                decimal scale = new decimal(10, 0, 0, false, 1);
                switch (electrode.UnitOfMeasure)
                {
                    case -1:
                        unitOfMeasure = UnitOfMeasure.MicroVolt;
                        scale = new decimal(1, 0, 0, false, 3);
                        break;
                    case 0:
                        unitOfMeasure = UnitOfMeasure.MicroVolt;
                        scale = new decimal(10, 0, 0, false, 1);
                        break;
                    case 1:
                        unitOfMeasure = UnitOfMeasure.MicroVolt;
                        scale = new decimal(10000, 0, 0, false, 1);
                        break;
                    case 2:
                        unitOfMeasure = UnitOfMeasure.MicroVolt;
                        scale = new decimal(10000000, 0, 0, false, 1);
                        break;
                    case 100:
                        unitOfMeasure = UnitOfMeasure.MilliVolt;
                        break;
                    case 101:
                        unitOfMeasure = UnitOfMeasure.Volt;
                        break;
                    case 102:
                        unitOfMeasure = UnitOfMeasure.MicroVolt;
                        break;
                    case 105:
                        unitOfMeasure = UnitOfMeasure.Gauss;
                        break;
                    case 106:
                        unitOfMeasure = UnitOfMeasure.MilliGauss;
                        break;
                    case 107:
                        unitOfMeasure = UnitOfMeasure.MicroGauss;
                        break;
                    default:
                        unitOfMeasure = UnitOfMeasure.MicroVolt;
                        log.TraceFormat("invalid unit of measure {0} (electrode #{1})", electrode.UnitOfMeasure, i);
                        foundIntegrityErrors = true;
                        break;
                }

                if (electrode.MapLatitude < 0 || electrode.MapLatitude > 90)
                {
                    log.TraceFormat("invalid MapLatitude {0} (electrode #{1})", electrode.MapLatitude, i);
                    foundIntegrityErrors = true;
                }

                if (electrode.MapLongitude < 0 || electrode.MapLongitude > 360)
                {
                    log.TraceFormat("invalid MapLongitude {0} (electrode #{1})", electrode.MapLongitude, i);
                    foundIntegrityErrors = true;
                }

                if (electrode.AcquirePosition < 0 || electrode.AcquirePosition > 1024)
                {
                    log.TraceFormat("invalid AcquirePosition {0} (electrode #{1})", electrode.AcquirePosition, i);
                    foundIntegrityErrors = true;
                }

                if (electrode.NotInvertingInputLabel == null)
                {
                    log.TraceFormat("invalid NotInvertingInputLabel {0} (electrode #{1})",
                        electrode.NotInvertingInputLabel, i);
                    foundIntegrityErrors = true;
                }

                if (electrode.InvertingInputLabel == null)
                {
                    log.TraceFormat("invalid InvertingInputLabel {0} (electrode #{1})", electrode.InvertingInputLabel,
                        i);
                    foundIntegrityErrors = true;
                }

                if (electrode.LogicMin > electrode.LogicGnd || electrode.LogicGnd > electrode.LogicMax)
                {
                    log.TraceFormat("invalid logic values: min={0}, gnd={1}, max={2} (electrode #{3})",
                        electrode.LogicMin, electrode.LogicGnd, electrode.LogicMax, i);
                    foundIntegrityErrors = true;
                }

                var electrodeType = ElectrodeType.Other;
                if (i == 0)
                {
                    electrodeType = ElectrodeType.NotPresent;
                }
                else if (i == 174 && electrode.NotInvertingInputLabel.ToUpper().Contains("MKR"))
                {
                    electrodeType = ElectrodeType.Marker;
                }
                else if (!TypeConverter4.ToElectrodeType(electrode.CombinedType, out electrodeType))
                {
                    log.TraceFormat("unknowk electrodeType (electrode #{0})", i);
                    foundIntegrityErrors = true;
                }

                if (foundIntegrityErrors)
                {
                    outList.Add(new Electrode
                    {
                        ID = i,
                        Active = false,
                        AcquirePosition = 0,
                        NotInvertingInputLabel = ".....",
                        InvertingInputLabel = ".....",
                        UnitOfMeasure = UnitOfMeasure.MicroVolt,
                        Description = string.Empty
                    });
                    continue;
                }


                var add = new Electrode
                {
                    ID = i,
                    Active = electrode.Active,
                    Type = electrodeType,
                    NotInvertingInputLabel = electrode.NotInvertingInputLabel,
                    InvertingInputLabel = electrode.InvertingInputLabel,

                    LogicMin = electrode.LogicMin,
                    LogicGnd = electrode.LogicGnd,
                    LogicMax = electrode.LogicMax,

                    PhysicMin = electrode.PhysicMin * scale,
                    PhysicMax = electrode.PhysicMax * scale,
                    UnitOfMeasure = unitOfMeasure,

                    //Topographic section.
                    AcquirePosition = electrode.AcquirePosition,
                    MapLatitude = electrode.MapLatitude,
                    MapLongitude = electrode.MapLongitude,
                    IsInMap = electrode.IsInMap,
                    IsInAvg = !electrode.IsNotInAVG,
                    IsA1 = i == idElectrodeA1,
                    IsA2 = i == idElectrodeA2,

                    Description = electrode.Description.Trim(),
                    Property = electrode.ChannelProperty.ToElectrodePropertyType()
                };
                outList.Add(add);
            }

            return outList;
        }

        /// <summary>
        ///     Serializes the electrodes in LABCOD section.
        /// </summary>
        /// <param name="electrodes">The electrodes.</param>
        private void SerializeElectrodes(List<Electrode> electrodes)
        {
            for (var i = 0; i < MAX_ELECTRODES; i++)
            {
                originalElectrodeList[i].IsNotInAVG = !electrodes[i].IsInAvg;
                originalElectrodeList[i].IsInMap = electrodes[i].IsInMap;
                originalElectrodeList[i].MapLatitude = (float)electrodes[i].MapLatitude;
                originalElectrodeList[i].MapLongitude = (float)electrodes[i].MapLongitude;

                electrodeSerializationHelper.SafeWrite(originalElectrodeList[i],
                    descriptorElectrode.Offset + i * electrodeSerializationHelper.ObjectSize);
            }
        }

        /// <summary>
        ///     Serializes the electrodes for data average.
        /// </summary>
        /// <param name="electrodes">The electrodes.</param>
        private void SerializeElectrodesForDataAverage(List<Electrode> electrodes)
        {
            for (var i = 0; i < MAX_ELECTRODES; i++)
            {
                originalElectrodeList[i].PhysicMax = (int)electrodes[i].PhysicMax;
                originalElectrodeList[i].PhysicMin = (int)electrodes[i].PhysicMin;
                originalElectrodeList[i].UnitOfMeasure = TypeConverter4.ToUnitOfMeasure(electrodes[i].UnitOfMeasure);

                electrodeSerializationHelper.SafeWrite(originalElectrodeList[i],
                    descriptorElectrode.Offset + i * electrodeSerializationHelper.ObjectSize);
            }
        }

        /// <summary>
        ///     Checks the correct acquire positions.
        /// </summary>
        /// <param name="electrodes">The electrodes.</param>
        private void CheckCorrectAcquirePositions(List<Electrode> electrodes)
        {
            var repeatedAcqPositions = electrodes.Where(e => e.Active)
                .GroupBy(e => e.AcquirePosition)
                .Where(g => g.Count() > 1)
                .Select(x => x.Key).ToList();
            if (repeatedAcqPositions.Count > 0)
                log.WarnFormat(
                    "ConnectSerializer->CheckCorrectAcquirePositions: found active electrodes with same acquire position(s) {0}",
                    string.Join(", ", repeatedAcqPositions));
        }

        /// <summary>
        ///     Checks the number of active electrodes compared to the Signal Header information.
        /// </summary>
        /// <param name="electrodes">The electrodes.</param>
        private void CheckNumberOfActiveElectrodes(List<Electrode> electrodes)
        {
            var activeElectrodes = electrodes.FindAll(e => e.Active);
            if (activeElectrodes.Count != numberOfChannels)
                log.WarnFormat(
                    "ConnectSerializer->CheckNumberOfActiveElectrodes: found error in connect stored into EEG 4 Header: the number of active channels in connect area ({0}) is different from the number of active channels stored in header ({1})",
                    activeElectrodes.Count, numberOfChannels);
        }
    }


    /// <summary>
    /// Connect serializer for random access to data
    /// </summary>
    /// <seealso cref="Zendeza.Data.Eeg4.Serializers.StreamSerializerBase" />
    /// <seealso cref="Zendeza.Data.Common.IDataSerializer{Zendeza.Domain.Entities.Connect}" />
    internal class ConnectSerializer3 : StreamSerializerBase, IDataSerializer<Connect>
    {
        /// <summary>
        /// The log
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("filelogger");
        /// <summary>
        /// The class name
        /// </summary>
        private static readonly string className = "ConnectSerializer3";

        /// <summary>
        /// The maximum total number of electrodes
        /// </summary>
        private const int MAX_ELECTRODES = 255;
        /// <summary>
        /// The identifier of Electrode A1
        /// </summary>
        private const int idElectrodeA1 = 23;
        /// <summary>
        /// The identifier of Electrode A2
        /// </summary>
        private const int idElectrodeA2 = 22;

        /// <summary>
        /// The descriptor order
        /// </summary>
        private readonly Descriptor4 descriptorOrder;
        /// <summary>
        /// The descriptor electrode
        /// </summary>
        private readonly Descriptor4 descriptorElectrode;

        /// <summary>
        /// The number of channels
        /// </summary>
        private readonly int numberOfChannels;
        /// <summary>
        /// The sampling frequency
        /// </summary>
        private readonly int samplingFrequency;
        /// <summary>
        /// The sample size in byte
        /// </summary>
        private readonly int sampleSizeByte;

        /// <summary>
        /// The connect3
        /// </summary>
        private Connect3 connect3;

        private readonly SerializationHelper<Electrode3> electrodeSerializationHelper;
        private readonly SerializationHelper<Connect3> connectSerializationHelper;

        /// <summary>
        /// The original electrode list
        /// </summary>
        /// <value>
        /// The original electrode list.
        /// </value>
        private readonly Electrode3[] originalElectrodeList = new Electrode3[MAX_ELECTRODES];

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectSerializer3" /> class.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="descriptorOrder">The descriptor order.</param>
        /// <param name="descriptorElectrode">The descriptor electrode.</param>
        /// <param name="numberOfChannels">The number of channels.</param>
        /// <param name="samplingFrequency">The sampling frequency.</param>
        /// <param name="sampleSizeByte">The size of sample in byte.</param>
        public ConnectSerializer3(SafeStream stream,
            Descriptor4 descriptorOrder,
            Descriptor4 descriptorElectrode,
            int numberOfChannels, int samplingFrequency, int sampleSizeByte)
            : base(stream)
        {
            this.descriptorOrder = descriptorOrder;
            this.descriptorElectrode = descriptorElectrode;

            this.numberOfChannels = numberOfChannels;
            this.samplingFrequency = samplingFrequency;
            this.sampleSizeByte = sampleSizeByte;

            //Performs some Check.
            DescriptorHelper.Validate(descriptorOrder, "ORDER", true, true);
            DescriptorHelper.Validate(descriptorElectrode, "LABCOD", true, true);

            electrodeSerializationHelper = new SerializationHelper<Electrode3>(stream);
            connectSerializationHelper = new SerializationHelper<Connect3>(stream);
        }

        /// <summary>
        /// Serializes the specified connect.
        /// </summary>
        /// <param name="connect">The connect.</param>
        /// <param name="keepEntityStatus">if set to <c>true</c> [keep entity status].</param>
        /// <exception cref="System.InvalidOperationException">Type 3 LabCodeInfo area cannot be saved after recording started.</exception>
        public void Serialize(Connect connect, bool keepEntityStatus = false)
        {
            // Type 3 LabCodeInfo area cannot saved after recording started.
            throw new InvalidOperationException("cannot serialize header type 3");
        }

        /// <summary>
        ///     <para>
        ///         Serializes the connect value to indicate a new/empty array has been created.
        ///     </para>
        /// </summary>
        /// <remarks>
        ///     <para>
        ///         (see <see cref="IDataSerializer" /> for the interface model
        ///         specifications.)
        ///     </para>
        /// </remarks>
        public void SerializeEmptyValue()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Deserializes data from a stream.
        /// </summary>
        /// <returns>
        /// A data object containing the data
        /// </returns>
        /// <exception cref="System.IO.InvalidDataException">ConnectSerializer3->Deserialize failed: electrode descriptor isn't invalid (offset = 0)</exception>
        public Connect Deserialize()
        {
            if (descriptorElectrode.Offset == 0)
                throw new InvalidDataException(className + "->Deserialize failed: electrode descriptor isn't invalid (offset = 0)");

            connect3 = DeserializeConnectHeader();
            var electrodes = DeserializeElectrodes();
            foreach (var electrode in electrodes)
                electrode.SampleFrequency = samplingFrequency;

            var channelOrder = OrderSerializer3.Deserialize(stream, descriptorOrder, numberOfChannels);

            for (var i = 0; i < channelOrder.Count; i++)
            {
                var index = channelOrder[i];
                if (index >= 0 && index < MAX_ELECTRODES)
                {
                    electrodes[index].Active = true;
                    electrodes[index].AcquirePosition = i;
                }
                else
                    log.TraceFormat("invalid electrode index: order[{0}]={1}", i, index);
            }

            return new Connect(connect3.Description, electrodes);
        }

        /// <summary>
        /// Serializes the connect header.
        /// </summary>
        private void SerializeConnectHeader()
        {
        }

        /// <summary>
        /// Deserializes the connect header.
        /// </summary>
        /// <returns>The Connect3 instance</returns>
        private Connect3 DeserializeConnectHeader()
        {
            var offset = (long)MAX_ELECTRODES * Marshal.SizeOf(typeof(Electrode3));
            return connectSerializationHelper.SafeRead(descriptorElectrode.Offset + offset);
        }

        /// <summary>
        /// Serializes the electrodes.
        /// </summary>
        /// <param name="electrodes">The electrodes.</param>
        private void SerializeElectrodes(List<Electrode> electrodes)
        {
            for (var i = 0; i < MAX_ELECTRODES; i++)
            {
                originalElectrodeList[i].IsInMap = electrodes[i].IsInMap;
                originalElectrodeList[i].MapLatitude = (float)electrodes[i].MapLatitude;
                originalElectrodeList[i].MapLongitude = (float)electrodes[i].MapLongitude;

                electrodeSerializationHelper.SafeWrite(originalElectrodeList[i],
                    descriptorElectrode.Offset + i * Marshal.SizeOf<Electrode3>());
            }
        }

        /// <summary>
        /// Deserializes the electrodes.
        /// </summary>
        /// <returns>The list of Electrodeyou</returns>
        private List<Electrode> DeserializeElectrodes()
        {
            var outList = new List<Electrode>(MAX_ELECTRODES);

            for (var i = 0; i < MAX_ELECTRODES; i++)
            {
                originalElectrodeList[i] = electrodeSerializationHelper.SafeRead(descriptorElectrode.Offset + Marshal.SizeOf<Electrode3>() * i);
                var electrode = originalElectrodeList[i];

                var unitOfMeasure = UnitOfMeasure.MicroVolt;
                decimal scale = new decimal(10, 0, 0, false, 1);
                switch ((short)electrode.UnitOfMeasure)
                {
                    case -1:
                        unitOfMeasure = UnitOfMeasure.MicroVolt;
                        scale = new decimal(1, 0, 0, false, 3);
                        break;
                    case 0:
                        unitOfMeasure = UnitOfMeasure.MicroVolt;
                        scale = new decimal(10, 0, 0, false, 1);
                        break;
                    case 1:
                        unitOfMeasure = UnitOfMeasure.MicroVolt;
                        scale = new decimal(10000, 0, 0, false, 1);
                        break;
                    case 2:
                        unitOfMeasure = UnitOfMeasure.MicroVolt;
                        scale = new decimal(10000000, 0, 0, false, 1);
                        break;
                    case 100:
                        unitOfMeasure = UnitOfMeasure.MilliVolt;
                        break;
                    case 101:
                        unitOfMeasure = UnitOfMeasure.Volt;
                        break;
                    case 102:
                        unitOfMeasure = UnitOfMeasure.MicroVolt;
                        break;
                }

                const ElectrodePropertyType NoneType = ElectrodePropertyType.Unknown;

                var add = new Electrode
                {
                    ID = i,
                    Active = false,
                    NotInvertingInputLabel = electrode.NotInvertingInputLabel.Trim(),
                    InvertingInputLabel = electrode.InvertingInputLabel.Trim(),

                    LogicMin = (int)electrode.LogicMin,
                    LogicGnd = (int)electrode.LogicGnd,
                    LogicMax = (int)electrode.LogicMax,

                    PhysicMin = electrode.PhysicMin * scale,
                    PhysicMax = electrode.PhysicMax * scale,
                    UnitOfMeasure = unitOfMeasure,

                    //Topographic section
                    AcquirePosition = electrode.Position,
                    MapLatitude = electrode.MapLatitude,
                    MapLongitude = electrode.MapLongitude,
                    IsInMap = electrode.IsInMap,
                    IsInAvg = !electrode.IsNotInAVG,
                    IsA1 = i == idElectrodeA1,
                    IsA2 = i == idElectrodeA2,

                    Description = electrode.Description.Trim(),
                    Property = NoneType
                };
                if (i == 0) //Battery
                    add.Type = ElectrodeType.NotPresent;
                else if (i < 160) //Eeg (standard connect)
                    add.Type = ElectrodeType.Monopolar;
                else if (i == 174) //markers
                    add.Type = ElectrodeType.Marker; //Marker (photostimulation);
                else if (i == 172 || i == 173 || i == 175 || i == 187 || i == 188 || i == 190)
                    add.Type = ElectrodeType.Bipolar; //Aux
                else
                    add.Type = ElectrodeType.Other;

                outList.Add(add);
            }

            return outList;
        }
    }
}
