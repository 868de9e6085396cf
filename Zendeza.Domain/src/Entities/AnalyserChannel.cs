/*
 * Represents a channel made of one electrode (Monopolar), a pair of electrodes (Derivation) or a
 * named set (Group), tracked both as Electrode objects and as a list of electrode IDs. A channel
 * can be created from IDs alone and later bound to real electrodes by Connect, which rebuilds
 * Electrodes from the IDs and sets IsPresent. SamplingFrequency and UnitOfMeasure read the first
 * electrode, so Electrodes must be filled first. Clone gives a copy with its own lists, and
 * Compatible compares content.
 */
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zendeza.Domain.Entities
{
    public class AnalyserChannel
        : Entity<Guid>, IMultiFileEquatable<AnalyserChannel>
    {
        /// <summary>
        /// Получает или задает имя канала.
        /// Лишь для отображения.
        /// </summary>
        public string Alias
        {
            get;
            set;
        }

        /// <summary>
        /// Отображает наличие всех электродов.
        /// </summary>
        public bool IsPresent
        {
            get;
            set;
        }

        /// <summary>
        /// Получает или задает тип канала определения
        /// </summary>
        public AnalyserChannelType ChannelType
        {
            get;
            set;
        }

        /// <summary>
        /// Получает электроды канала.
        /// </summary>
        public List<Electrode> Electrodes
        {
            get;
            set;
        }

        /// <summary>
        /// Получает или задает идентификаторы электродов канала.
        /// </summary>
        public List<long> IDs
        {
            get;
            set;
        }

        public ArchivedStatusType ArchivedStatusType
        {
            get;
            set;
        }

        /// <summary>
        /// Only this constructor sets ArchivedStatusType to External; the others leave it at the
        /// enum's default value. This one leaves Electrodes and IDs null, so IDs must be assigned
        /// before Connect is called.
        /// </summary>
        public AnalyserChannel()
        {
            ArchivedStatusType = ArchivedStatusType.External;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AnalyserChannel"/>.
        /// </summary>
        public AnalyserChannel(long id)
        {
            ChannelType = AnalyserChannelType.Monopolar;
            this.Electrodes = new List<Electrode>();
            this.IDs = new List<long> { id };
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AnalyserChannel"/>.
        /// </summary>
        public AnalyserChannel(Electrode electrode)
        {
            ChannelType = AnalyserChannelType.Monopolar;
            this.Electrodes = new List<Electrode> { electrode };
            this.IDs = new List<long> { electrode.ID };
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AnalyserChannel"/>.
        /// </summary>
        public AnalyserChannel(long invId, long notInvID)
        {
            // The IDs keep the argument order, invId first and notInvID second, and Connect fills
            // Electrodes in that same order.
            ChannelType = AnalyserChannelType.Derivation;
            this.Electrodes = new List<Electrode>();
            this.IDs = new List<long> { invId, notInvID };
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AnalyserChannel"/>.
        /// </summary>
        public AnalyserChannel(Electrode electrodeInv, Electrode electrodeNotInv)
        {
            ChannelType = AnalyserChannelType.Derivation;
            this.Electrodes = new List<Electrode> { electrodeInv, electrodeNotInv };
            this.IDs = new List<long> { electrodeInv.ID, electrodeNotInv.ID };
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AnalyserChannel"/>.
        /// </summary>
        public AnalyserChannel(List<long> idList, string alias)
        {
            ChannelType = AnalyserChannelType.Group;
            this.Electrodes = new List<Electrode>();
            // The caller's list is stored, not copied, so later changes to it also change this
            // channel's IDs.
            this.IDs = idList;
            this.Alias = alias;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AnalyserChannel"/>.
        /// </summary>
        public AnalyserChannel(List<Electrode> electrodeList, string alias)
        {
            ChannelType = AnalyserChannelType.Group;
            // Electrodes keeps the caller's list itself, while IDs is a new list built from it. If
            // the caller edits the list afterwards, the two drift apart.
            this.Electrodes = electrodeList;
            this.IDs = electrodeList.Select(e => e.ID).ToList();
            this.Alias = alias;
        }

        /// <summary>
        /// Связывает элементы с разъемами оборудования.
        /// </summary>
        public void Connect(Connect connect)
        {
            // Electrodes is rebuilt in IDs order, looking each ID up in connect.Electrodes.
            // IsPresent starts true and turns false at any inactive electrode: IDs {3, 7} with
            // electrode 7 inactive gives IsPresent false, while both electrodes are still added.
            this.Electrodes = new List<Electrode>();
            this.IsPresent = true;
            foreach (var item in IDs)
            {
                var electrode = connect.Electrodes.Find(e => e.ID == item);
                this.Electrodes.Add(electrode);
                if (!electrode.Active)
                    this.IsPresent = false;
            }

            // For a Monopolar channel the alias is replaced by the electrode's
            // NotInvertingInputLabel, overwriting any alias set earlier; other channel types keep
            // theirs.
            if (this.ChannelType == AnalyserChannelType.Monopolar)
                this.Alias = Electrodes.First().NotInvertingInputLabel;
        }

        public override string ToString()
        {
            // Each electrode is rendered by its own ToString and joined with commas after the
            // channel type, as in "Derivation: " followed by the two electrodes' texts.
            var electrodes = string.Join(",", Electrodes);
            return this.ChannelType.ToString() + ": " + electrodes;
        }

        /// <summary>
        /// Получает частоту преобразования канала  в Гц.
        /// </summary>
        public int SamplingFrequency
        {
            get
            {
                // Throws until Electrodes has at least one entry, for instance before Connect on a
                // channel built from IDs. Only the first electrode's rate is read.
                if (this.Electrodes == null || this.Electrodes.Count == 0)
                    throw new InvalidOperationException("Electrodes are not yet defined");

                return this.Electrodes.First().SampleFrequency;
            }
        }

        /// <summary>
        /// Получает единицу измерения регистрируемого физического параметра.
        /// </summary>
        public UnitOfMeasure UnitOfMeasure
        {
            get
            {
                if (this.Electrodes == null || this.Electrodes.Count == 0)
                    throw new InvalidOperationException("Electrodes are not yet defined");

                return this.Electrodes.First().UnitOfMeasure;
            }
        }

        public AnalyserChannel Clone()
        {
            // IDs and Electrodes get new lists, so adding or removing items on the copy leaves the
            // source alone. The Electrode objects themselves stay shared with the source.
            var clone = (AnalyserChannel)base.MemberwiseClone();

            if (this.IDs != null)
            {
                clone.IDs = this.IDs.ToList();
            }

            if (this.Electrodes != null)
            {
                clone.Electrodes = new List<Electrode>(this.Electrodes.Count);
                for (int i = 0; i < this.Electrodes.Count; i++)
                {
                    clone.Electrodes.Add(this.Electrodes[i]);
                }
            }

            return clone;
        }

        /// <summary>
        /// Compares Alias, IsPresent, ChannelType and the electrodes position by position using
        /// Equals; IDs and ArchivedStatusType are ignored. Unlike the cell and index checks, a null
        /// Electrodes list on either side gives false, even when both are null.
        /// </summary>
        public bool Compatible(AnalyserChannel other)
        {
            if (other == null)
                return false;

            if (Alias != other.Alias)
                return false;

            if (IsPresent != other.IsPresent)
                return false;

            if (this.ChannelType != other.ChannelType)
                return false;

            if (this.Electrodes == null || other.Electrodes == null)
                return false;

            if (this.Electrodes.Count != other.Electrodes.Count)
                return false;

            for (int i = 0; i < this.Electrodes.Count; i++)
            {
                if (this.Electrodes[i] == null)
                    return false;

                if (!this.Electrodes[i].Equals(other.Electrodes[i]))
                    return false;
            }

            return true;
        }
    }
}
