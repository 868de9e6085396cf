using System;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;

namespace Zendeza.Domain.ExtensionMethods
{
    public static class DerivationHelper
    {
        /// <summary>
        /// Display labels of a line's two sides: an electrode gives its own label, the G2 slot the
        /// reference in use (G2, AVG, A1A2, SRC), a missing electrode an empty label. A bipolar
        /// electrode against the reference shows its own pair of inputs.
        /// </summary>
        public static Tuple<string, string> GetChannelLabels(Electrode electrodeInv, Electrode electrodeNotInv, ReferenceType referenceType)
        {
            string labelInv = GetLabel(electrodeInv, referenceType);
            string labelNotInv = (electrodeInv.IsBipolar && electrodeNotInv.Type == ElectrodeType.G2)
                ? electrodeInv.InvertingInputLabel
                : GetLabel(electrodeNotInv, referenceType);
            return Tuple.Create(labelInv, labelNotInv);
        }

        private static string GetLabel(Electrode electrode, ReferenceType referenceType)
        {
            switch (electrode.Type)
            {
                case ElectrodeType.G2: return referenceType.ToString();
                case ElectrodeType.NotPresent: return string.Empty;
                default: return electrode.NotInvertingInputLabel;
            }
        }
    }
}
