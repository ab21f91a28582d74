// Stand-in for NAudio's Core Audio API, which is COM and can't run under Mono; the endpoints are a
// device this machine lacks. It keeps one active render and one active capture endpoint in memory
// for the process, shared by every enumerator. Only the members that the client calls are here.
using System.Collections.Generic;
using System.Linq;
using NAudio.CoreAudioApi.Interfaces;

namespace NAudio.CoreAudioApi
{
    public enum DataFlow
    {
        Render,
        Capture,
        All
    }

    [System.Flags]
    public enum DeviceState
    {
        Active = 1,
        Disabled = 2,
        NotPresent = 4,
        Unplugged = 8,
        All = 15
    }

    public enum Role
    {
        Console,
        Multimedia,
        Communications
    }

    public struct PropertyKey
    {
    }

    public class AudioEndpointVolume
    {
        private float level = 0.5f;

        /// <summary>The endpoint's volume, 0 to 1; a value set is kept and read back.</summary>
        public float MasterVolumeLevelScalar
        {
            get { lock (this) return level; }
            set { lock (this) level = System.Math.Max(0f, System.Math.Min(1f, value)); }
        }
    }

    public class MMDevice
    {
        internal MMDevice(DataFlow flow)
        {
            DataFlow = flow;
        }

        internal DataFlow DataFlow { get; }

        public AudioEndpointVolume AudioEndpointVolume { get; } = new AudioEndpointVolume();
    }

    public class MMDeviceEnumerator
    {
        private static readonly MMDevice[] Devices =
        {
            new MMDevice(DataFlow.Render),
            new MMDevice(DataFlow.Capture)
        };

        private static readonly List<IMMNotificationClient> Clients = new List<IMMNotificationClient>();

        public IEnumerable<MMDevice> EnumerateAudioEndPoints(DataFlow dataFlow, DeviceState dwStateMask)
        {
            // Both endpoints are active.
            return Devices.Where(d => (dataFlow == DataFlow.All || d.DataFlow == dataFlow)
                                      && (dwStateMask & DeviceState.Active) != 0).ToList();
        }

        public int RegisterEndpointNotificationCallback(IMMNotificationClient client)
        {
            lock (Clients) Clients.Add(client);
            return 0;
        }

        public int UnregisterEndpointNotificationCallback(IMMNotificationClient client)
        {
            lock (Clients) return Clients.Remove(client) ? 0 : 1;
        }
    }
}

namespace NAudio.CoreAudioApi.Interfaces
{
    public interface IMMNotificationClient
    {
        void OnDeviceStateChanged(string deviceId, DeviceState newState);

        void OnDeviceAdded(string pwstrDeviceId);

        void OnDeviceRemoved(string deviceId);

        void OnDefaultDeviceChanged(DataFlow flow, Role role, string defaultDeviceId);

        void OnPropertyValueChanged(string pwstrDeviceId, PropertyKey key);
    }
}
