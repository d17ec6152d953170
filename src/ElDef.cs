/*
 * Holds a native cs_Eldef pointer without reading it, and passes it to CSMapExports.CS_free once,
 * from Dispose or else from the finalizer.
 */
using System;

namespace CSMap
{
    public class ElDef : IDisposable
    {
        private IntPtr _pointer;
        private cs_Eldef _internalDef;

        #region Object Lifetime and Disposal

        public ElDef(IntPtr pointer)
        {
            // Rejecting zero here means CS_free is never handed a zero pointer.
            if (pointer == IntPtr.Zero)
                throw new ArgumentNullException(nameof(pointer));

            _pointer = pointer;
        }

        #endregion

        #region Object IDisposable
        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                CSMapExports.CS_free(_pointer);

                disposedValue = true;
            }
        }

        ~ElDef()
        {
            Dispose(disposing: false);
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            // Suppressing finalization keeps the finalizer from repeating the cleanup.
            GC.SuppressFinalize(this);
        }
        #endregion

    }


}
