/*
 * Formats the two electrode labels as inverting-noninverting, e.g. Fp1-F3, or as the inverting
 * label alone when the non-inverting one is null or empty.
 */
namespace Zendeza.Controls.Core.Objects
{
    /// <summary>
    /// Label of a derivation: inverting and non-inverting electrode.
    /// </summary>
    public class DerivationLabel
    {
        public DerivationLabel(string labelInverting, string labelNotInverting)
        {
            LabelInverting = labelInverting;
            LabelNotInverting = labelNotInverting;
        }

        public string LabelInverting { get; }
        public string LabelNotInverting { get; }

        public override string ToString() =>
            string.IsNullOrEmpty(LabelNotInverting) ? LabelInverting : LabelInverting + "-" + LabelNotInverting;
    }
}
