namespace ECardRsaSignLib
{
    sealed internal partial class _DECardRsaSignEvents_EventProvider : _DECardRsaSignEvents_Event, System.IDisposable
    {
        /// <summary>
        /// Set once by the constructor; Init queries it for the connection point of the event
        /// interface.
        /// </summary>
        System.Runtime.InteropServices.ComTypes.IConnectionPointContainer
                                                    m_ConnectionPointContainer;
        System.Collections.ArrayList                m_aEventSinkHelpers;
        System.Runtime.InteropServices.ComTypes.IConnectionPoint
                                                    m_ConnectionPoint;

        /// <summary>
        /// The constructor does not call Init, so the connection point and helper list stay null
        /// until Init has run; running it again replaces both, and the new list starts empty.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tmp = null;
            // The event interface IID is built from its 16 raw bytes so it can be passed by
            // reference to FindConnectionPoint.
            System.Guid IID__DECardRsaSignEvents = new System.Guid(new System.Byte[] { 
        0x37, 0xb0, 0x93, 0xab, 0x9b, 0x87, 0xbb, 0x47, 0xae, 0xef, 0x7a, 0x2e, 0x96, 0x52, 0xcf, 0x37});

            /* If this fails, then the host's IConnectionPointContainer isn't
               supported.  This should always succeed. */
            m_ConnectionPointContainer.FindConnectionPoint(
                    ref IID__DECardRsaSignEvents, out tmp);

            m_ConnectionPoint =
                    (System.Runtime.InteropServices.ComTypes.IConnectionPoint)
                                                                          tmp;
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        public _DECardRsaSignEvents_EventProvider(System.Object container)
        {
            // A container that does not implement IConnectionPointContainer makes this cast throw
            // InvalidCastException.
            m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;
        }

        #region IDisposable Members

        public void Dispose()
        {
            Finalize();
            // Once Finalize has done the cleanup, suppressing finalization stops the garbage
            // collector from running it a second time.
            System.GC.SuppressFinalize(this);
        }

        #endregion
    }
}
