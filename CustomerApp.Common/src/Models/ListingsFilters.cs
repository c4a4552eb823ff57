/*
 * Holds the search criteria for listings: price, size, room, lot and year ranges that stay null
 * when unset, status and feature switches, and six property-type flags. SetPropertyTypes turns
 * those six flags into the PropertyType code string. It has to be called again after the flags
 * change for PropertyType to follow them. Clone and GetDefaultListingsFilters supply a copy and a
 * fresh default set.
 */
namespace CustomerApp.Common.Models
{
    public class ListingsFilters
    {
        public Boundary Boundary { get; set; }
        public bool ClusterResults { get; set; }
        public double? MinimumPrice { get; set; }
        public double? MaximumPrice { get; set; }
        public int? MinimumSquareFootage { get; set; }
        public int? MaximumSquareFootage { get; set; }
        public int? MinimumBedrooms { get; set; }
        public int? MaximumBedrooms { get; set; }
        public double? MinimumBathrooms { get; set; }
        public double? MaximumBathrooms { get; set; }
        public int? MinimumLotSize { get; set; }
        public int? MaximumLotSize { get; set; }
        public int? MinimumYearBuilt { get; set; }
        public int? MaximumYearBuilt { get; set; }
        public bool InstantAccessOnly { get; set; }
        public bool LanvilioHomesOnly { get; set; }
        public bool MustHavePool { get; set; }
        public bool IncludeForSale { get; set; }
        public bool IncludeComingSoon { get; set; }
        public bool IncludeUnderContract { get; set; }

        /// <summary>
        /// Every property type starts included, which SetPropertyTypes maps to a null PropertyType.
        /// </summary>
        public bool IncludeSfdHomes { get; set; } = true;
        public bool IncludeMulitFamilyHomes { get; set; } = true;
        public bool IncludeCondos { get; set; } = true;
        public bool IncludeTownhomes { get; set; } = true;
        public bool IncludeManufacturedHomes { get; set; } = true;
        public bool IncludeApartments { get; set; } = true;

        /// <summary>
        /// True when no listing status is included; ranges and property types play no part.
        /// </summary>
        public bool Empty => !IncludeForSale && !IncludeUnderContract && !IncludeComingSoon;

        public string City { get; set; }
        public string ZipCode { get; set; }
        public string PropertyType { get; set; }
        public string HousePlan { get; set; }

        public ListingsFilters Clone()
        {
            // MemberwiseClone copies shallowly, so the copy shares the same Boundary object; every
            // other member is a value or a string.
            return MemberwiseClone() as ListingsFilters;
        }

        public ListingsFilters GetDefaultListingsFilters()
        {
            // Builds a new instance without reading this one: all statuses are on, ranges and text
            // filters are null, and the property-type flags keep their true initializers.
            var filters = new ListingsFilters
            {
                Boundary = null,
                MinimumBathrooms = null,
                MaximumBathrooms = null,
                MinimumBedrooms = null,
                MaximumBedrooms = null,
                MinimumPrice = null,
                MaximumPrice = null,
                MinimumSquareFootage = null,
                MaximumSquareFootage = null,
                MinimumLotSize = null,
                MaximumLotSize = null,
                MinimumYearBuilt = null,
                MaximumYearBuilt = null,
                MustHavePool = false,
                InstantAccessOnly = false,
                IncludeForSale = true,
                IncludeComingSoon = true,
                IncludeUnderContract = true,
                LanvilioHomesOnly = false,
                City = null,
                ZipCode = null,
                PropertyType = null,
                HousePlan = null,
            };

            return filters;
        }

        private bool IncludeAllPropertyTypes => IncludeSfdHomes && IncludeMulitFamilyHomes && IncludeCondos
                                                && IncludeTownhomes && IncludeManufacturedHomes && IncludeApartments;

        private bool ExcludeAllPropertyTypes => !IncludeSfdHomes && !IncludeMulitFamilyHomes && !IncludeCondos
                                                && !IncludeTownhomes && !IncludeManufacturedHomes && !IncludeApartments;

        /// <summary>
        /// Writes PropertyType and also returns it. With every flag on it becomes null, and with
        /// every flag off it becomes a single space, which keeps that case apart from null.
        /// Otherwise the codes for each included type are joined with commas in a fixed order, e.g.
        /// only condos and apartments gives "Condo,PGH,THH,ASF".
        /// </summary>
        public string SetPropertyTypes()
        {
            if (IncludeAllPropertyTypes)
            {
                PropertyType = null;
            }
            else if (ExcludeAllPropertyTypes)
            {
                PropertyType = " ";
            }
            else
            {
                var propertyTypes = new System.Collections.Generic.List<string>();

                if (IncludeSfdHomes)
                {
                    propertyTypes.Add("SF-D,SFD");
                }

                if (IncludeMulitFamilyHomes)
                {
                    propertyTypes.Add("GTH, MF, MPF");
                }

                if (IncludeCondos)
                {
                    propertyTypes.Add("Condo,PGH,THH");
                }

                if (IncludeTownhomes)
                {
                    // Some codes appear in more than one group, e.g. MIX here and under
                    // manufactured homes, so some flag combinations repeat a code in the result.
                    // Some groups also carry spaces after commas, which are kept as written.
                    propertyTypes.Add("MIX,LSH,TTH,THH,TH");
                }

                if (IncludeManufacturedHomes)
                {
                    propertyTypes.Add("MMH, MIX, MPF");
                }

                if (IncludeApartments)
                {
                    propertyTypes.Add("ASF");
                }

                PropertyType = string.Join(",", propertyTypes.ToArray());
            }

            return PropertyType;
        }
    }
}
