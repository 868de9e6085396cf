/*
 * Holds a display time base that is either a fixed time window or a page speed in cm/sec.
 * IsPageSpeed is set only by the constructor chosen and decides which of the two values is used by
 * comparison, equality and formatting. Every page speed sorts before every time window, and values
 * are compared only within the same mode.
 */
using System;
using System.Collections.Generic;

namespace Zendeza.Domain.ComplexTypes
{
    public class BaseTime: ICloneable, IEquatable<BaseTime>, IComparable, IComparable<BaseTime>
    {
        public bool IsPageSpeed { get; private set; }
        public TimeSpan TimeInterval { get; set; }
        public decimal PageSpeedCmSec { get; set; }

        /// <summary>
        /// The default is a 10-second time window.
        /// </summary>
        public BaseTime() : this(TimeSpan.FromSeconds(10.0)) { }

        public BaseTime(TimeSpan timeInterval)
        {
            TimeInterval = timeInterval;
            IsPageSpeed = false;
        }

        /// <summary>
        /// Page-speed mode leaves TimeInterval at TimeSpan.Zero; setting either value later does
        /// not change the mode.
        /// </summary>
        public BaseTime(decimal pageSpeedCmSec)
        {
            PageSpeedCmSec = pageSpeedCmSec;
            IsPageSpeed = true;
        }

        /// <summary>
        /// All fields are value types, so this shallow copy is independent of the original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        public int CompareTo(object obj)
        {
            return this.CompareTo(obj as BaseTime);
        }

        /// <summary>
        /// A null comparand sorts first; across modes page speed comes first, so 30 cm/sec compared
        /// with 10 sec gives -1.
        /// </summary>
        public int CompareTo(BaseTime other)
        {
            if (other == null)
            {
                return 1;
            }

            if (this.IsPageSpeed)
            {
                if (other.IsPageSpeed)
                {
                    return this.PageSpeedCmSec.CompareTo(other.PageSpeedCmSec);
                }
                return -1;
            }
            else
            {
                if (other.IsPageSpeed)
                {
                    return 1;
                }
                return this.TimeInterval.CompareTo(other.TimeInterval);
            }
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as BaseTime);
        }

        /// <summary>
        /// Values in different modes are never equal, and only the value of the current mode is
        /// compared.
        /// </summary>
        public bool Equals(BaseTime other)
        {
            if (other == null)
            {
                return false;
            }

            if (this.IsPageSpeed != other.IsPageSpeed)
            {
                return false;
            }

            if (this.IsPageSpeed)
            {
                return this.PageSpeedCmSec == other.PageSpeedCmSec;
            }
            return this.TimeInterval == other.TimeInterval;
        }

        public override int GetHashCode()
        {
            var hashCode = 1059548652;
            hashCode = hashCode * -1521134295 + IsPageSpeed.GetHashCode();
            hashCode = hashCode * -1521134295 + (IsPageSpeed ? 0 : EqualityComparer<TimeSpan>.Default.GetHashCode(TimeInterval));
            hashCode = hashCode * -1521134295 + (IsPageSpeed ? PageSpeedCmSec.GetHashCode() : 0);
            return hashCode;
        }

        /// <summary>
        /// Uses current-culture formatting; for example a 10-second window gives "10 sec" and a 30
        /// cm/sec page speed gives "30 cm/sec".
        /// </summary>
        public override string ToString()
        {
            if (IsPageSpeed)
                return string.Format("{0} {1}", PageSpeedCmSec, "cm/sec");
            else
                return string.Format("{0} {1}", TimeInterval.TotalSeconds, "sec");
        }
    }
}
