// Stand-ins for the Xam plugins Plugin.Permissions, Plugin.Messaging, Plugin.Share, Plugin.Media and
// Plugin.ExternalMaps (and the namespaces of Plugin.DeviceInfo and Plugin.PushNotification, imported but unused):
// the device of the console phone. Permissions are granted; the dialer, share sheet and
// maps app write what was asked to the console; the camera returns the photo the phone was given (`photo PATH`).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.DeviceInfo
{
    // Marks the namespace, which the apps import without using a type from it.
    internal static class NamespaceMarker { }
}

namespace Plugin.DeviceInfo.Abstractions
{
    // Marks the namespace, which the apps import without using a type from it.
    internal static class NamespaceMarker { }
}

namespace Plugin.PushNotification
{
    // Marks the namespace, which the apps import without using a type from it.
    internal static class NamespaceMarker { }
}

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Location, Camera, Storage }

    public enum PermissionStatus { Unknown, Granted }
}

namespace Plugin.Permissions
{
    using Plugin.Permissions.Abstractions;

    public static class CrossPermissions
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();
    }

    // The phone grants every permission.
    public class PermissionsImplementation
    {
        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            return Task.FromResult(PermissionStatus.Granted);
        }

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            return Task.FromResult(false);
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            return Task.FromResult(permissions.Distinct().ToDictionary(p => p, p => PermissionStatus.Granted));
        }
    }
}

namespace Plugin.Messaging
{
    public static class CrossMessaging
    {
        public static MessagingImplementation Current { get; } = new MessagingImplementation();
    }

    public class MessagingImplementation
    {
        public PhoneDialer PhoneDialer { get; } = new PhoneDialer();
    }

    public class PhoneDialer
    {
        public bool CanMakePhoneCall => true;

        public void MakePhoneCall(string number)
        {
            Console.WriteLine("[phone] call " + number);
        }
    }
}

namespace Plugin.Share.Abstractions
{
    public class ShareMessage
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
    }

    public class ShareOptions
    {
        public string ChooserTitle { get; set; }
    }
}

namespace Plugin.Share
{
    using Plugin.Share.Abstractions;

    public static class CrossShare
    {
        public static bool IsSupported => true;

        public static ShareImplementation Current { get; } = new ShareImplementation();
    }

    public class ShareImplementation
    {
        public Task<bool> Share(ShareMessage message, ShareOptions options)
        {
            Console.WriteLine("[share] " + message.Title + ": " + message.Text + " " + message.Url);
            return Task.FromResult(true);
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Medium }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
        public PhotoSize PhotoSize { get; set; }
        public bool SaveToAlbum { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path) { Path = path; }

        public string Path { get; }

        public Stream GetStream()
        {
            return File.OpenRead(Path);
        }
    }
}

namespace Plugin.Media
{
    using Plugin.Media.Abstractions;

    public static class CrossMedia
    {
        // Set by the phone stand-in (`photo PATH`): the next TakePhotoAsync returns this file, once.
        // When none is pending the user cancels the camera (null).
        public static string NextPhoto;

        public static MediaImplementation Current { get; } = new MediaImplementation();
    }

    public class MediaImplementation
    {
        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            var path = Interlocked.Exchange(ref CrossMedia.NextPhoto, null);
            Console.WriteLine(path == null ? "[camera] cancelled" : "[camera] photo " + path);
            return Task.FromResult(path == null ? null : new MediaFile(path));
        }
    }
}

namespace Plugin.ExternalMaps.Abstractions
{
    public enum NavigationType { Default }
}

namespace Plugin.ExternalMaps
{
    using Plugin.ExternalMaps.Abstractions;

    public static class CrossExternalMaps
    {
        public static ExternalMapsImplementation Current { get; } = new ExternalMapsImplementation();
    }

    public class ExternalMapsImplementation
    {
        public Task<bool> NavigateTo(string name, double latitude, double longitude, NavigationType navigationType)
        {
            Console.WriteLine("[maps] navigate to " + name + " (" + latitude + "," + longitude + ")");
            return Task.FromResult(true);
        }
    }
}
