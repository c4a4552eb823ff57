/*
 * Holds keys, a comparator and an operand, and tests an offer request against them in AppliesTo.
 */
using System;

namespace CustomerApp.Common.Models
{
    public class ImageCategoryFilter
    {
        public string[] Keys { get; set; }

        public string Comparator { get; set; }

        public object Operand { get; set; }

        public bool AppliesTo(OfferRequest request)
        {
            // The switch returns inside the first iteration, so only the first key is visited;
            // empty Keys or an unknown comparator give false, and null Keys throws.
            foreach (var key in Keys)
            {
                var value = "";
                switch (Comparator)
                {
                    case "eq":
                    {
                        return value.Equals(Operand);
                    }

                    case "gt":
                    {
                        return value.CompareTo(Operand) > 0;
                    }

                    default:
                        return false;
                }
            }
            return false;
        }
    }
}
