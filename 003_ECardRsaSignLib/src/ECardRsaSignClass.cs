/*
 * Declares the creatable COM class through which managed code reaches an external RSA signing
 * component. Each extern method has no managed body, so the runtime forwards the call to the COM
 * object and converts every string argument and result to and from a BSTR. The class carries the
 * same eight members, with the same dispatch numbers, as the _DECardRsaSign interface. It names
 * _DECardRsaSignEvents as its event source.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ECardRsaSignLib
{
	[ComImport]
	[ComSourceInterfaces("ECardRsaSignLib._DECardRsaSignEvents\0\0")]
	[TypeLibType(TypeLibTypeFlags.FControl | TypeLibTypeFlags.FCanCreate)]
	[Guid("384AABB3-F0E5-47DB-B2D0-E308D88BCE27")]
	[ClassInterface(ClassInterfaceType.None)]
	public class ECardRsaSignClass : _DECardRsaSign, ECardRsaSign, _DECardRsaSignEvents_Event
	{
		/// <summary>
		/// These dispatch numbers must match the ones in _DECardRsaSign, because late-bound calls
		/// are resolved by number and not by name.
		/// </summary>
		[DispId(1)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern string LoadPrivateKey([MarshalAs(UnmanagedType.BStr)] string filename);

		[DispId(2)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern string LoadPublicKey([MarshalAs(UnmanagedType.BStr)] string filename);

		[DispId(3)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern string signOrder([MarshalAs(UnmanagedType.BStr)] string MerId, [MarshalAs(UnmanagedType.BStr)] string OrdId, [MarshalAs(UnmanagedType.BStr)] string TransAmt, [MarshalAs(UnmanagedType.BStr)] string CuryId, [MarshalAs(UnmanagedType.BStr)] string TransDate, [MarshalAs(UnmanagedType.BStr)] string TransType);

		[DispId(4)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern string verifyOrder([MarshalAs(UnmanagedType.BStr)] string MerId, [MarshalAs(UnmanagedType.BStr)] string OrdId, [MarshalAs(UnmanagedType.BStr)] string TransAmt, [MarshalAs(UnmanagedType.BStr)] string CuryId, [MarshalAs(UnmanagedType.BStr)] string TransDate, [MarshalAs(UnmanagedType.BStr)] string TransType, [MarshalAs(UnmanagedType.BStr)] string signedDoc);

		/// <summary>
		/// Arguments are positional: the eight reply fields are the six signOrder fields followed
		/// by status and payType.
		/// </summary>
		[DispId(5)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern string signReply([MarshalAs(UnmanagedType.BStr)] string MerId, [MarshalAs(UnmanagedType.BStr)] string OrdId, [MarshalAs(UnmanagedType.BStr)] string TransAmt, [MarshalAs(UnmanagedType.BStr)] string CuryId, [MarshalAs(UnmanagedType.BStr)] string TransDate, [MarshalAs(UnmanagedType.BStr)] string TransType, [MarshalAs(UnmanagedType.BStr)] string status, [MarshalAs(UnmanagedType.BStr)] string payType);

		/// <summary>
		/// Unlike verifyOrder, where signedDoc comes last, here signedDoc sits between status and
		/// payType. A caller reusing the signReply argument order must therefore insert it eighth
		/// rather than append it.
		/// </summary>
		[DispId(6)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern string verifyReply([MarshalAs(UnmanagedType.BStr)] string MerId, [MarshalAs(UnmanagedType.BStr)] string OrdId, [MarshalAs(UnmanagedType.BStr)] string TransAmt, [MarshalAs(UnmanagedType.BStr)] string CuryId, [MarshalAs(UnmanagedType.BStr)] string TransDate, [MarshalAs(UnmanagedType.BStr)] string TransType, [MarshalAs(UnmanagedType.BStr)] string status, [MarshalAs(UnmanagedType.BStr)] string signedDoc, [MarshalAs(UnmanagedType.BStr)] string payType);

		/// <summary>
		/// Arguments are positional, with the private key file name first and the public key file
		/// name second.
		/// </summary>
		[DispId(7)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern string Gd_RsA_Generate_Key_Save([MarshalAs(UnmanagedType.BStr)] string KeyPriFileName, [MarshalAs(UnmanagedType.BStr)] string KeyPubFileName);

		/// <summary>
		/// Takes no arguments but, like the other members, returns its result as a BSTR-marshalled
		/// string.
		/// </summary>
		[DispId(8)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string RSAVerify_FreeRsaKey();
	}
}
