/*
 * Wraps a native cs_Dtdef pointer. The constructor copies the structure into managed memory once,
 * and the properties read that copy. Dispose, or else the finalizer, passes the pointer to
 * CSMapExports.CS_free once.
 */
using System;
using System.Runtime.InteropServices;

namespace CSMap
{
    public class DtDef : IDisposable
    {
        private IntPtr _pointer;
        private cs_Dtdef _internalDef;

        #region Object Lifetime and Disposal

        public DtDef(IntPtr pointer)
        {
            if (pointer == IntPtr.Zero)
                throw new ArgumentNullException(nameof(pointer));

            _pointer = pointer;

            // The copy is a snapshot, so later changes to the native memory never show in Name or
            // Group.
            _internalDef = Marshal.PtrToStructure<cs_Dtdef>(_pointer);
        }

        #endregion

        #region Public Properties

        public string Name { get { return _internalDef.name; } }
        public string Group { get { return _internalDef.group; } }

        #endregion

        #region Object IDisposable
        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            // This flag stops CS_free from running twice on repeated Dispose calls.
            if (!disposedValue)
            {
                CSMapExports.CS_free(_pointer);

                disposedValue = true;
            }
        }

        ~DtDef()
        {
            Dispose(disposing: false);
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion

    }
}
