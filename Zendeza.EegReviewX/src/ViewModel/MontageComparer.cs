/*
 * Ranks montage types by a position list that the constructor picks once from the listing setting.
 * Compare then orders two types by their positions, so sorting with this comparer groups the
 * montages by type in the chosen order. Types missing from the list all share the rank after the
 * last listed one.
 */
using System.Collections.Generic;
using Zendeza.Domain.Types;
using Zendeza.Services.Settings.Types;

namespace Zendeza.EegReviewX.ViewModel
{
    /// <summary>
    /// Orders montage types as the user's listing setting asks: archived (in the file), central and local (System)
    /// montages in the chosen order; the other types follow them.
    /// </summary>
    public sealed class MontageComparer : IComparer<MontageType>
    {
        /// <summary>
        /// Listed types, highest first; a type's index in this list is its rank.
        /// </summary>
        private readonly List<MontageType> order;

        public MontageComparer(MontageListingType listingType)
        {
            switch (listingType)
            {
                case MontageListingType.ArchivedLocalCentral:
                    this.order = new List<MontageType> { MontageType.Archived, MontageType.System, MontageType.Central };
                    break;
                case MontageListingType.CentralArchivedLocal:
                    this.order = new List<MontageType> { MontageType.Central, MontageType.Archived, MontageType.System };
                    break;
                case MontageListingType.CentralLocalArchived:
                    this.order = new List<MontageType> { MontageType.Central, MontageType.System, MontageType.Archived };
                    break;
                case MontageListingType.LocalArchivedCentral:
                    this.order = new List<MontageType> { MontageType.System, MontageType.Archived, MontageType.Central };
                    break;
                case MontageListingType.LocalCentralArchived:
                    this.order = new List<MontageType> { MontageType.System, MontageType.Central, MontageType.Archived };
                    break;
                default:
                    // Any other setting value, including an undefined one, falls back to archived,
                    // central, then local (System).
                    this.order = new List<MontageType> { MontageType.Archived, MontageType.Central, MontageType.System };
                    break;
            }
        }

        public int Compare(MontageType x, MontageType y)
        {
            return Rank(x).CompareTo(Rank(y));
        }

        private int Rank(MontageType type)
        {
            var index = this.order.IndexOf(type);
            // A type not in the list gets rank Count, one past the last, so it sorts after every
            // listed type and ties with other unlisted ones; with CentralArchivedLocal, Central is
            // 0, Archived 1, System 2 and any other type 3.
            return index < 0 ? this.order.Count : index;
        }
    }
}
