/*
 * Receives Windows Core Audio device notifications through NAudio's IMMNotificationClient and
 * re-raises each one as a .NET event after logging it. The constructor refuses to run on systems
 * older than Windows Vista. Each callback first checks for subscribers, then raises its event with
 * a null sender. Callbacks with several values pack them into a small nested struct, while added
 * and removed devices pass only the device id string.
 */
using NAudio.CoreAudioApi.Interfaces;
using NAudio.CoreAudioApi;
using System;
using Obderel.Utils;

namespace Obderel.WELRATIA.Handlers
{
    public class NotificationClientImplementation : IMMNotificationClient
    {
        public event EventHandler<DefaultDeviceChangeArgs> DefaultDeviceChanged;

        public event EventHandler<string> DeviceAdded;

        public event EventHandler<string> DeviceRemoved;

        public event EventHandler<DeviceStateChangedArgs> DeviceStateChanged;

        public event EventHandler<PropertyValueChangedArgs> PropertyValueChanged;

        public NotificationClientImplementation()
        {
            // Major version 6 or higher passes. For version 5.1, the error is logged and
            // NotSupportedException is thrown, so no instance is created.
            if (Environment.OSVersion.Version.Major < 6)
            {//如果低于Vista系统（即大版本号小于6）
                Log.Error("不支持在Win7以下系统运行");
                throw new NotSupportedException("不支持在Win7以下系统运行");
            }
        }

        #region Nested type: DefaultDeviceChangeArgs

        /// <summary>
        /// Event-argument structs are value types, so each handler receives a copy, and changes it
        /// makes are not seen by other handlers.
        /// </summary>
        public struct DefaultDeviceChangeArgs
        {
            public DataFlow Flow { get; set; }

            public Role Role { get; set; }

            public string DefaultDeviceId { get; set; }
        }

        #endregion

        #region Nested type: DeviceStateChangedArgs

        public struct DeviceStateChangedArgs
        {
            public string DeviceId { get; set; }

            public DeviceState NewState { get; set; }
        }

        #endregion

        #region Nested type: PropertyValueChangedArgs

        public struct PropertyValueChangedArgs
        {
            public string PwstrDeviceId { get; set; }

            public PropertyKey Key { get; set; }
        }

        #endregion

        public void OnDefaultDeviceChanged(DataFlow flow, Role role, string defaultDeviceId)
        {
            Log.Info("默认设备变化");
            // The null check avoids invoking an event that has no subscribers. The sender is null,
            // so handlers cannot tell which instance raised the event.
            if (DefaultDeviceChanged != null)
            {
                DefaultDeviceChanged(null, new DefaultDeviceChangeArgs
                {
                    Flow = flow,
                    Role = role,
                    DefaultDeviceId = defaultDeviceId
                });
            }
        }

        public void OnDeviceAdded(string pwstrDeviceId)
        {
            Log.Info("新增设备");
            // The raw device id string is passed on unchanged as the event argument.
            if (DeviceAdded != null) DeviceAdded(null, pwstrDeviceId);
        }

        public void OnDeviceRemoved(string deviceId)
        {
            Log.Info("移除设备");
            if (DeviceRemoved != null) DeviceRemoved(null, deviceId);
        }

        public void OnDeviceStateChanged(string deviceId, DeviceState newState)
        {
            Log.Info("设备状态变化");
            if (DeviceStateChanged != null)
            {
                // The struct is built with an object initializer, so DeviceId and NewState are set
                // before any handler sees it.
                DeviceStateChanged(null, new DeviceStateChangedArgs
                {
                    DeviceId = deviceId,
                    NewState = newState
                });
            }
        }

        public void OnPropertyValueChanged(string pwstrDeviceId, PropertyKey key)
        {
            Log.Info("设备属性值变化");
            if (PropertyValueChanged != null)
            {
                // Key names the property that changed; the new value itself is not included and
                // must be read from the device.
                PropertyValueChanged(null, new PropertyValueChangedArgs
                {
                    Key = key,
                    PwstrDeviceId = pwstrDeviceId
                });
            }
        }
    }
}
