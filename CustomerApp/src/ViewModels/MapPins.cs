/*
 * PinResult pairs lists of added and removed pins, and PinComparer judges two pins equal when
 * their position hashes match, with two nulls equal and a single null unequal.
 */
using Xamarin.Forms.GoogleMaps;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace CustomerApp.ViewModels
{
    public struct PinResult
    {
        public List<Pin> AddedPins { get; set; }
        
        public List<Pin> RemovedPins { get; set; }
    }

    public class PinComparer : EqualityComparer<Pin>
    {
        public override bool Equals(Pin x, Pin y)
        {
            if (x == null && y == null)
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            // Only latitude and longitude feed the hash, so other pin properties never affect
            // equality.
            return GetHashCode(x) == GetHashCode(y);
        }

        public override int GetHashCode(Pin obj)
        {
            return 17 + (obj.Position.Latitude.GetHashCode() * 23) + (obj.Position.Longitude.GetHashCode() * 23);
        }
    }
}
