/*
 * Hidden event-sink object for _DECardRsaSignEvents; its m_dwCookie field starts at zero when
 * constructed.
 */
using System.Runtime.InteropServices;

namespace ECardRsaSignLib
{
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class _DECardRsaSignEvents_SinkHelper : _DECardRsaSignEvents
	{
		public int m_dwCookie;

		internal _DECardRsaSignEvents_SinkHelper()
		{
			m_dwCookie = 0;
		}
	}
}
