// Stand-in for Xamarin.Essentials' Permissions: runtime permissions of the device, kept by Android permission name.
// Every permission is granted unless a test sets another status or the user answers a request otherwise.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Checks and requests the device's runtime permissions.
    /// </summary>
    public static class Permissions
    {
        private static readonly Dictionary<string, PermissionStatus> statuses = new Dictionary<string, PermissionStatus>();

        /// <summary>
        /// What the user answers to a permission request; granted by default, a test may set it.
        /// </summary>
        public static PermissionStatus RequestAnswer { get; set; } = PermissionStatus.Granted;

        /// <summary>
        /// Android permission names requested so far, in order.
        /// </summary>
        public static List<string> Requested { get; } = new List<string>();

        /// <summary>
        /// Status of a permission that was never set or answered.
        /// </summary>
        public static PermissionStatus DefaultStatus { get; set; } = PermissionStatus.Granted;

        /// <summary>
        /// Sets the status of an Android permission (e.g. "android.permission.CAMERA").
        /// </summary>
        public static void SetStatus(string androidPermission, PermissionStatus status)
        {
            lock (statuses)
            {
                statuses[androidPermission] = status;
            }
        }

        /// <summary>
        /// Status of the permission: granted when every Android permission it needs is granted, else the first other status.
        /// </summary>
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>()
            where TPermission : BasePermission, new()
        {
            return Task.FromResult(StatusOf(new TPermission()));
        }

        /// <summary>
        /// Asks the user for the permission when it is not granted yet; gives the resulting status.
        /// </summary>
        public static Task<PermissionStatus> RequestAsync<TPermission>()
            where TPermission : BasePermission, new()
        {
            TPermission permission = new TPermission();
            if (StatusOf(permission) != PermissionStatus.Granted)
            {
                lock (statuses)
                {
                    foreach (string name in permission.RequiredPermissions)
                    {
                        Requested.Add(name);
                        statuses[name] = RequestAnswer;
                    }
                }
            }
            return Task.FromResult(StatusOf(permission));
        }

        private static PermissionStatus StatusOf(BasePermission permission)
        {
            lock (statuses)
            {
                return permission.RequiredPermissions
                    .Select(name => statuses.TryGetValue(name, out PermissionStatus status) ? status : DefaultStatus)
                    .FirstOrDefault(status => status != PermissionStatus.Granted, PermissionStatus.Granted);
            }
        }

        /// <summary>
        /// A runtime permission, made of the Android permissions it needs.
        /// </summary>
        public abstract class BasePermission
        {
            /// <summary>
            /// Android permission names this permission needs.
            /// </summary>
            public abstract string[] RequiredPermissions { get; }
        }

        /// <summary>
        /// Use of the camera.
        /// </summary>
        public class Camera : BasePermission
        {
            /// <summary>
            /// Android permission names this permission needs.
            /// </summary>
            public override string[] RequiredPermissions
            {
                get
                {
                    return new[] { "android.permission.CAMERA" };
                }
            }
        }
    }
}
