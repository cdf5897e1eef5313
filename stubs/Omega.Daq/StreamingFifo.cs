// Stand-in for the vendor's Omega.Daq SDK, written from this program's callers.
using System;
using System.Collections.Generic;

namespace Omega.Daq
{
    // Scans streamed from an armed device, oldest first; each scan holds one
    // value per scan-group channel. The device fills it on its own thread
    // while the program drains it on another.
    public sealed class StreamingFifo
    {
        private readonly Queue<double[]> _scans = new Queue<double[]>();

        internal StreamingFifo()
        {
        }

        public int Count
        {
            get
            {
                lock (_scans)
                {
                    return _scans.Count;
                }
            }
        }

        public double[] Dequeue()
        {
            lock (_scans)
            {
                if (_scans.Count == 0)
                {
                    throw new InvalidOperationException("The FIFO holds no scans.");
                }
                return _scans.Dequeue();
            }
        }

        internal void Enqueue(double[] scan)
        {
            lock (_scans)
            {
                _scans.Enqueue(scan);
            }
        }
    }
}
