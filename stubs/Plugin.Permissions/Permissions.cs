// Stand-in for the permissions plugin: the permission types and CrossPermissions.Current. On the
// stand-in phone every permission is granted.
using System;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    /// <summary>
    /// A permission the app can check or request.
    /// </summary>
    public abstract class BasePermission
    {
    }

    public class LocationPermission : BasePermission
    {
    }

    public class CameraPermission : BasePermission
    {
    }

    public class StoragePermission : BasePermission
    {
    }

    /// <summary>
    /// The phone's permissions service.
    /// </summary>
    public static class CrossPermissions
    {
        static readonly Lazy<IPermissions> Implementation = new Lazy<IPermissions>(() => new GrantedPermissions());

        public static IPermissions Current => Implementation.Value;
    }

    /// <summary>
    /// The user has allowed everything: checks and requests answer Granted.
    /// </summary>
    class GrantedPermissions : IPermissions
    {
        public Task<PermissionStatus> CheckPermissionStatusAsync<T>() where T : BasePermission, new()
        {
            return Task.FromResult(PermissionStatus.Granted);
        }

        public Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new()
        {
            return Task.FromResult(PermissionStatus.Granted);
        }
    }
}
