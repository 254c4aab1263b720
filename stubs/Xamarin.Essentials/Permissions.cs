// Stands in for Xamarin.Essentials' Permissions. The device asks nothing until a permission is
// requested; the user then allows it.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus { Unknown, Denied, Granted }

    public static class Permissions
    {
        static readonly Dictionary<Type, PermissionStatus> statuses = new Dictionary<Type, PermissionStatus>();

        public abstract class BasePermission
        {
        }

        public class LocationWhenInUse : BasePermission
        {
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            lock (statuses)
                return Task.FromResult(statuses.TryGetValue(typeof(TPermission), out var status) ? status : PermissionStatus.Unknown);
        }

        /// <summary>
        /// Grants every request at once with no prompt; Xamarin.Essentials shows the system dialog
        /// and returns what the user chose.
        /// </summary>
        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            lock (statuses)
                statuses[typeof(TPermission)] = PermissionStatus.Granted;
            Console.WriteLine("[Permissions] " + typeof(TPermission).Name + ": granted");
            return Task.FromResult(PermissionStatus.Granted);
        }
    }
}
