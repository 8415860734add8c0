/*
 * Keeps a read-only value current by repeatedly calling a supplied reader function. The
 * constructor reads once at once, and each read schedules the next through ThreadingHandler with
 * the poll interval, so polling keeps rescheduling itself. Listeners are called only when a read
 * differs from the stored value.
 */
using CalbeVio.Singleton;
using CalbeVio.Threading;
using System;
using System.Collections.Generic;

namespace CalbeVio.UI.DataBinding
{
    public class ObservingDataBinding<T> : IDataBinding<T>
    {
        public event Action<T> OnDataChangedAdvanced
        {
            add => onDataChangedAdvanced += value;
            remove => onDataChangedAdvanced -= value;
        }
        private Action<T> onDataChangedAdvanced;

        public event Action OnDataChanged
        {
            add => onDataChanged += value;
            remove => onDataChanged -= value;
        }
        private Action onDataChanged;

        private int PollIntervalInSeconds;
        private Func<T> ReadDataValue;

        public ObservingDataBinding(Func<T> readDataValue, int pollIntervalInSeconds = 5)
        {
            ReadDataValue = readDataValue;
            PollIntervalInSeconds = pollIntervalInSeconds;
            Poll();
        }

        private T dataValue;
        public T DataValue
        {
            get => dataValue;
            protected set
            {
                // The comparison uses EqualityComparer<T>.Default. As a result, a first read equal
                // to default(T), such as 0, false or null, raises no events.
                if (!EqualityComparer<T>.Default.Equals(value, dataValue))
                {
                    dataValue = value;
                    if (onDataChangedAdvanced != null)
                    {
                        // The typed listeners run before the parameterless ones, and both see the
                        // value already stored.
                        onDataChangedAdvanced(dataValue);
                    }
                    if (onDataChanged != null)
                    {
                        onDataChanged();
                    }
                }
            }
        }

        private void PollInternal()
        {
            DataValue = ReadDataValue();
        }

        private void Poll()
        {
            PollInternal();
            ThreadingHandler.Instance.QueueOnMainThread(Poll, PollIntervalInSeconds);
        }

        /// <summary>
        /// Reads immediately without scheduling another poll, so the regular polling cycle is
        /// unaffected.
        /// </summary>
        public void UpdateNow()
        {
            PollInternal();
        }

        /// <summary>
        /// Always returns false; AsWritable throws, so callers should check IsWritable first.
        /// </summary>
        public bool IsWritable()
        {
            return false;
        }

        public IWritableDataBinding<T> AsWritable()
        {
            throw new Exception($"An ObservingDataBinding is not writable");
        }
    }   
}
