// Stand-in for the MultiOne communication layer (CommLayerInterface, CommLayer): a simulated bus
// whose devices live in the device file that the selected port names. The file is read anew at
// each look and changed values are written back to it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommLayerInterface;
using DeviceLayerInterface;
using FeaturesHandler;

namespace CommLayerInterface
{
    public enum CommType
    {
        None,
        Dali,
        NFC,
        DALI_D4i_FT
    }
}

namespace CommLayer
{
    public interface ICommunicationManager
    {
        CommType CommunicationType { get; }

        bool IsOpen { get; }

        void Open();

        void Close();

        /// <summary>
        /// The devices on the bus now.
        /// </summary>
        List<IDevice> FindDevices();

        /// <summary>
        /// The device as the bus holds it now, or null when it has left.
        /// </summary>
        IDevice ReadDevice(IDevice device);

        void WriteFeatureItem(IDevice device, FeatureItem item);

        void ResetToFactoryNew(IDevice device);

        void ResetShortAddress(IDevice device);
    }

    public class CommunicationManager : ICommunicationManager
    {
        private const string DEVICE_BLOCK = "[Device]";
        private readonly string _deviceFile;

        public CommunicationManager(CommType communicationType, string selectedInterface, string selectedPort)
        {
            CommunicationType = communicationType;
            _deviceFile = selectedPort;
        }

        public CommType CommunicationType { get; }

        public bool IsOpen { get; private set; }

        /// <summary>
        /// Opens the port: the device file must exist.
        /// </summary>
        public void Open()
        {
            if (!File.Exists(_deviceFile))
            {
                throw new IOException($"The port '{_deviceFile}' cannot be opened.");
            }

            IsOpen = true;
        }

        public void Close()
        {
            IsOpen = false;
        }

        public List<IDevice> FindDevices()
        {
            return ReadBus().Cast<IDevice>().ToList();
        }

        public IDevice ReadDevice(IDevice device)
        {
            return Find(ReadBus(), device);
        }

        public void WriteFeatureItem(IDevice device, FeatureItem item)
        {
            Change(device, d => d.Set(item.Key, item.Value, item.Unit));
        }

        public void ResetToFactoryNew(IDevice device)
        {
            Change(device, d => d.Set("FactoryNew", "true", null));
        }

        public void ResetShortAddress(IDevice device)
        {
            Change(device, d => d.Set("ShortAddress", "255", null));
        }

        private void Change(IDevice device, Action<Device> change)
        {
            List<Device> bus = ReadBus();
            Device onBus = Find(bus, device);
            if (onBus == null)
            {
                throw new IOException($"The device '{device.UniqueId}' does not answer.");
            }

            change(onBus);
            File.WriteAllLines(_deviceFile, bus.SelectMany(d => new[] { DEVICE_BLOCK }.Concat(d.Lines.Select(l => $"{l.Key} = {l.Value}"))));
        }

        /// <summary>
        /// The device with that unique ID, else the one device on the bus in its place (a driver
        /// put in place of the last one answers at its address); null when none or two answer.
        /// </summary>
        private static Device Find(List<Device> bus, IDevice device)
        {
            return bus.FirstOrDefault(d => d.UniqueId == device.UniqueId) ?? (bus.Count == 1 ? bus[0] : null);
        }

        private List<Device> ReadBus()
        {
            if (!IsOpen)
            {
                throw new InvalidOperationException("The communication is not open.");
            }

            var bus = new List<Device>();
            foreach (string line in File.ReadAllLines(_deviceFile).Select(l => l.Trim()))
            {
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }

                if (line == DEVICE_BLOCK)
                {
                    bus.Add(new Device());
                    continue;
                }

                int divider = line.IndexOf('=');
                if (divider <= 0 || bus.Count == 0)
                {
                    throw new IOException($"The device file '{_deviceFile}' has an invalid line: '{line}'.");
                }

                bus.Last().Lines.Add(new KeyValuePair<string, string>(line.Substring(0, divider).Trim(), line.Substring(divider + 1).Trim()));
            }

            return bus;
        }
    }
}
