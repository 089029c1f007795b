// The rest of _DECardRsaSignEvents_EventProvider (the interop event provider), not in the files: the cleanup that Dispose calls as Finalize().
using System.Runtime.InteropServices;

namespace ECardRsaSignLib
{
    sealed internal partial class _DECardRsaSignEvents_EventProvider
    {
        /// <summary>
        /// Unadvises every event sink from the connection point and releases it.
        /// </summary>
#pragma warning disable 465
        public void Finalize()
#pragma warning restore 465
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    return;
                if (m_aEventSinkHelpers != null)
                {
                    foreach (_DECardRsaSignEvents_SinkHelper sink in m_aEventSinkHelpers)
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                    m_aEventSinkHelpers.Clear();
                }
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
            }
        }
    }
}
