/*
 * Image categories numbered implicitly from KitchenFlooring = 0 to Other = 11, so reordering
 * members changes their values.
 */
namespace CustomerApp.Common.Models.Enums
{
    public enum ImageCategories
    {
        KitchenFlooring,
        KitchenCabinets,
        MainLivingAreaFlooring,
        MasterBedroom,
        MasterBathroom,
        Frontyard,
        Backyard,
        PoolOrSpa,
        Basement,
        RecentUpgrades,
        NeedRepairs,
        Other
    }
}
