/*
 * Shared base for the serial and USB links. It holds the connected flag and the transmit and
 * receive counters, raises PropertyChanged on each counter write so bound views refresh, and
 * delivers received bytes through RcvDataEvent.
 */
using System;
using System.ComponentModel;

namespace TelviLix
{
    public class CPortInterface : INotifyPropertyChanged
    {
        protected bool bConnect;
        private ushort _txCount;
        private ushort _rxCount;

        public ushort TxCount
        {
            get => _txCount;
            set
            {
                _txCount = value;
                OnPropertyChange("TxCount");
            }
        }

        public ushort RxCount
        {
            get => _rxCount;
            set
            {
                _rxCount = value;
                OnPropertyChange("RxCount");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event RcvDataHandler RcvDataEvent;

        public void OnPropertyChange(string name)
        {
            this.PropertyChanged?.Invoke(this,new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// The counter wraps past 65535 in the default unchecked context. Handlers get a new array
        /// holding only the length bytes from offset, never the caller's buffer.
        /// </summary>
        protected void ShowReceiveData(byte[] data, int offset, int length)
        {
            RxCount += (ushort)length;
            var array = new byte[length];
            Array.Copy(data, offset, array, 0, length);
            this.RcvDataEvent?.Invoke(array);
        }
    }
}
