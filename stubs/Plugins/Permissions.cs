// Stands in for Plugin.Permissions (Plugin.Permissions, Plugin.Permissions.Abstractions), without its
// Android half. The device asks nothing until a permission is requested; the user then allows it.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Camera, Storage }

    public enum PermissionStatus { Denied, Granted, Unknown }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new PermissionsStandIn();
    }

    class PermissionsStandIn : IPermissions
    {
        readonly Dictionary<Permission, PermissionStatus> granted = new Dictionary<Permission, PermissionStatus>();

        /// <summary>
        /// Gives Unknown until the permission is requested here; the plugin reports the device's
        /// real status.
        /// </summary>
        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            lock (granted)
                return Task.FromResult(granted.TryGetValue(permission, out var status) ? status : PermissionStatus.Unknown);
        }

        /// <summary>
        /// Grants every permission asked, with no prompt; the real plugin lets the user deny.
        /// </summary>
        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            lock (granted)
                foreach (var permission in permissions)
                    results[permission] = granted[permission] = PermissionStatus.Granted;
            return Task.FromResult(results);
        }
    }
}
