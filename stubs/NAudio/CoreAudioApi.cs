// Stand-in for NAudio's Core Audio API, which is COM and can't run under Mono; the endpoints are a
// device this machine lacks. It keeps one active render and one active capture endpoint in memory
// for the process, shared by every enumerator, each the default of its flow; Plug and Unplug (the
// stand-in's own) add and take away endpoints as a user plugging in a device would. Only the members
// that the client calls are here.
using System;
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

        /// <summary>The endpoint's mute switch, apart from its volume.</summary>
        public bool Mute { get; set; }
    }

    public class MMDevice : IDisposable
    {
        internal MMDevice(DataFlow flow)
        {
            DataFlow = flow;
        }

        internal DataFlow DataFlow { get; }

        internal string ID { get; } = Guid.NewGuid().ToString();

        public AudioEndpointVolume AudioEndpointVolume { get; } = new AudioEndpointVolume();

        /// <summary>There is no COM object behind the stand-in, so nothing is released.</summary>
        public void Dispose()
        {
        }
    }

    public class MMDeviceEnumerator : IDisposable
    {
        private static readonly List<MMDevice> Devices = new List<MMDevice>
        {
            new MMDevice(DataFlow.Render),
            new MMDevice(DataFlow.Capture)
        };

        /// <summary>The default endpoint of each flow, the same for every role.</summary>
        private static readonly Dictionary<DataFlow, MMDevice> Defaults = Devices.ToDictionary(d => d.DataFlow);

        private static readonly List<IMMNotificationClient> Clients = new List<IMMNotificationClient>();

        public IEnumerable<MMDevice> EnumerateAudioEndPoints(DataFlow dataFlow, DeviceState dwStateMask)
        {
            // Every endpoint is active.
            lock (Devices)
            {
                return Devices.Where(d => (dataFlow == DataFlow.All || d.DataFlow == dataFlow)
                                          && (dwStateMask & DeviceState.Active) != 0).ToList();
            }
        }

        public bool HasDefaultAudioEndpoint(DataFlow dataFlow, Role role)
        {
            lock (Devices) return Defaults.ContainsKey(dataFlow);
        }

        public MMDevice GetDefaultAudioEndpoint(DataFlow dataFlow, Role role)
        {
            lock (Devices) return Defaults[dataFlow];
        }

        /// <summary>
        /// The stand-in's own: an endpoint is plugged in, listed after the others, and becomes the
        /// default of its flow; the registered clients are told so.
        /// </summary>
        public static MMDevice Plug(DataFlow dataFlow)
        {
            var device = new MMDevice(dataFlow);
            lock (Devices)
            {
                Devices.Add(device);
                Defaults[dataFlow] = device;
            }
            Notify(client =>
            {
                client.OnDeviceAdded(device.ID);
                client.OnDefaultDeviceChanged(dataFlow, Role.Multimedia, device.ID);
            });
            return device;
        }

        /// <summary>
        /// The stand-in's own: an endpoint is taken away; the first one left of its flow becomes the
        /// default, and the registered clients are told so.
        /// </summary>
        public static void Unplug(MMDevice device)
        {
            MMDevice next;
            lock (Devices)
            {
                Devices.Remove(device);
                next = Devices.FirstOrDefault(d => d.DataFlow == device.DataFlow);
                Defaults.Remove(device.DataFlow);
                if (next != null)
                {
                    Defaults[device.DataFlow] = next;
                }
            }
            Notify(client =>
            {
                client.OnDeviceRemoved(device.ID);
                client.OnDefaultDeviceChanged(device.DataFlow, Role.Multimedia, next?.ID);
            });
        }

        private static void Notify(Action<IMMNotificationClient> notify)
        {
            IMMNotificationClient[] clients;
            lock (Clients) clients = Clients.ToArray();
            foreach (var client in clients)
            {
                notify(client);
            }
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

        /// <summary>There is no COM object behind the stand-in, so nothing is released.</summary>
        public void Dispose()
        {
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
