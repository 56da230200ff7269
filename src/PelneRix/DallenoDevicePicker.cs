/*
 * Lists the devices a UDP scanner reports and keeps the list fresh while the picker is open. The
 * scanner's DeviceFound event adds devices to DallenoDevices, and a one-second timer copies that
 * list into Items, clears it and sends a new search. Each refresh therefore shows the devices that
 * answered since the previous tick. Closing stops the timer and detaches from the scanner.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Threading;

namespace PelneRix
{
    public class DallenoDevicePicker : Picker
    {
        #region Fields

        public readonly List<DallenoDeviceInfo> DallenoDevices = new List<DallenoDeviceInfo>();
        private DispatcherTimer _Timer;
        private readonly MsUdpScanner MsUdpScanner;
        private int _ShutDownCounter = 0;

        #endregion

        #region Constructor

        public DallenoDevicePicker(MsUdpScanner msUdpScanner, int Width = 500) : base(Width)
        {
            MsUdpScanner = msUdpScanner;
            MsUdpScanner.DeviceFound += UpdateDisplay;

            _Timer = new DispatcherTimer
            {
                Interval = new TimeSpan(0, 0, 0, 1)
            };
            _Timer.Tick += TimerElapsed;

            StartProcess();

            Closing += OnClosing;
        }

        private async void StartProcess() 
        {
            _ = System.Threading.Tasks.Task.Run(() => MsUdpScanner.SendOutSearch());

            // Gives early replies time to arrive, so the first fill has devices to show.
            await System.Threading.Tasks.Task.Delay(250);
            UpdateUI();
            _Timer.Start();
        }

        private void TimerElapsed(object sender, EventArgs e)
        {
            if (MsUdpScanner != null)
            {
                UpdateUI();
                // Clearing after the copy means a device that stops answering drops out on the
                // next refresh.
                DallenoDevices.Clear();
                _ = System.Threading.Tasks.Task.Run(() => MsUdpScanner.SendOutSearch());
                _ShutDownCounter++;
                // At one tick per second, the picker closes itself on the 301st tick, about five
                // minutes after opening.
                if (_ShutDownCounter > 300)
                {
                    Close();
                }

            }
        }

        private void UpdateUI()
        {
            Items.Clear();

            foreach (var Device in DallenoDevices)
            {
                Items.Add(new PickerItem(Device.DisplayString, Device, this.MinWidth));
            }
        }



        #endregion

        #region Methods

        public void UpdateDisplay(DallenoDeviceInfo Device)
        {
            bool addIT = true;

            for (int i = 0; i < DallenoDevices.Count; i++)
            {
                // Devices are treated as duplicates when their DisplayString matches.
                if (Device.DisplayString.Equals(DallenoDevices[i].DisplayString))
                {
                    addIT = false;
                }
            }

            if (addIT)
                DallenoDevices.Add(Device);
        }

        #endregion

        #region Events 

        private void OnClosing(object sender, CancelEventArgs e)
        {
            _Timer.Stop();
            _Timer = null;
            // Detaching stops the scanner from adding devices to this picker after it closes.
            MsUdpScanner.DeviceFound -= UpdateDisplay;
        }

        #endregion




    }

}
