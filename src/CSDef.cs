using System;
using System.Runtime.InteropServices;

namespace CSMap
{
    /// <summary>
    /// Contains a CS-MAP coordinate system definition. This definition uniquely defines one style of map projection
    /// and defines one geodetic datum to which it is fit. It also defines all other parameters for the map projection.
    /// </summary>
    public class CSDef : IDisposable
    {
        private IntPtr _pointer;
        private cs_Csdef _internalDef;

        public CSDef(IntPtr pointer)
        {
            // A zero handle is rejected, so every instance owns a native definition that CS_free
            // must release.
            if (pointer == IntPtr.Zero)
            {
                throw new ArgumentNullException(nameof(pointer));
            }

            _pointer = pointer;
            _internalDef = Marshal.PtrToStructure<cs_Csdef>(_pointer);
        }

        #region Properties 

        /// <summary>
        /// Coordinate system group
        /// </summary>
        public string Group => _internalDef.group;

        #endregion

        #region IDisposable implementation

        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Freed whether or not disposing is true, because the memory is unmanaged;
                // disposedValue limits this to one call.
                CSMapExports.CS_free(_pointer);

                disposedValue = true;
            }
        }

        ~CSDef()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(true);
            // Skips the finalizer, since the native memory has already been freed.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
