using System;
using System.Globalization;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Framework.Settings.Abstractions;

namespace Zendeza.Services.Settings.Values
{
    /// <summary>
    /// A base time offered in the lists. Its neutral value is the interval in seconds (to the millisecond, as
    /// the options page compares it) for a fixed interval and the page speed in cm/s taken negative for a page
    /// speed, so that both kinds stay apart in one number.
    /// </summary>
    public class BaseTimeSetting : ValueSetting
    {
        public BaseTimeSetting(BaseTime baseTime)
        {
            BaseTime = baseTime;
        }

        public BaseTime BaseTime { get; private set; }

        public override string ToString()
        {
            return BaseTime.ToString();
        }

        public override double ToNeutralValue()
        {
            return BaseTime.IsPageSpeed
                ? -(double)BaseTime.PageSpeedCmSec
                : Math.Round(BaseTime.TimeInterval.TotalSeconds, 3, MidpointRounding.AwayFromZero);
        }
    }

    /// <summary>
    /// A filter frequency offered in the lists; its neutral value is the frequency in Hz.
    /// </summary>
    public class FrequencySetting : ValueSetting
    {
        public FrequencySetting(decimal frequency)
        {
            Frequency = frequency;
        }

        public decimal Frequency { get; private set; }

        public override string ToString()
        {
            return Frequency.ToString(CultureInfo.CurrentCulture) + " Hz";
        }

        public override double ToNeutralValue()
        {
            return (double)Frequency;
        }
    }

    /// <summary>
    /// A gain offered in the lists; its neutral value is the gain's value in its unit.
    /// </summary>
    public class GainSetting : ValueSetting
    {
        public GainSetting(Gain gain)
        {
            Gain = gain;
        }

        public Gain Gain { get; private set; }

        public override string ToString()
        {
            return Gain.ToString();
        }

        public override double ToNeutralValue()
        {
            return (double)Gain.Value;
        }
    }
}
