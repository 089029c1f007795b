// The interop interfaces that ECardRsaSignClass and the event helpers name and that were not in the files: the coclass interface and the (empty) event interfaces.
using System.Runtime.InteropServices;

namespace ECardRsaSignLib
{
	/// <summary>
	/// The coclass interface: the dispatch methods of _DECardRsaSign plus its events.
	/// </summary>
	[ComImport]
	[Guid("F2E51FE9-D100-4DF3-912E-2E8D24C333ED")]
	[CoClass(typeof(ECardRsaSignClass))]
	public interface ECardRsaSign : _DECardRsaSign, _DECardRsaSignEvents_Event
	{
	}

	/// <summary>
	/// The source (event) dispinterface; the component declares no events.
	/// </summary>
	[ComImport]
	[Guid("AB93B037-879B-47BB-AEEF-7A2E9652CF37")]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface _DECardRsaSignEvents
	{
	}

	/// <summary>
	/// The .NET event interface for _DECardRsaSignEvents, raised through _DECardRsaSignEvents_EventProvider.
	/// </summary>
	[ComVisible(false)]
	[ComEventInterface(typeof(_DECardRsaSignEvents), typeof(_DECardRsaSignEvents_EventProvider))]
	public interface _DECardRsaSignEvents_Event
	{
	}
}
